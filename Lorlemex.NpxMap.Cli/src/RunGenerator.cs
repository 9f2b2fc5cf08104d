/*
 * Assembles a run from plate layouts and lots: it draws a flowcell id, creates a per-run folder
 * named after it when a base folder is given, and builds one CountFile for every plate layout and
 * lot pair. These CountFiles feed GenRunMetadata. WriteRunMetaDataFile then serializes that
 * metadata into the run folder.
 */
using System.Text.Json;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public class RunGenerator
{
    public string FlowcellId { get; }
    public List<GenPlateLayout> PlateLayouts { get; }
    public List<CountFile> CountFiles { get; }
    public GenRunMetadata RunMetadata { get; }
    public string? Folder { get; }

    public static string GenerateFlowcellId(Random random)
    {
        const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        // Eight draws from the alphabet follow the "H" prefix, so ids are nine characters, for
        // example "H" plus eight letters.
        return "H" + new string(Enumerable.Repeat(chars, 8).Select(s => s[random.Next(s.Length)]).ToArray());
    }

    public RunGenerator(List<GenPlateLayout> plateLayouts, List<Lot> lots, Random random, string? folder)
    {
        FlowcellId = GenerateFlowcellId(random);
        PlateLayouts = plateLayouts;
        if (folder is not null)
        {
            // Each CountFile receives this nested path. With no base folder, Folder stays null and
            // the CountFiles get null.
            Folder = Path.Join(folder, FlowcellId);
            Directory.CreateDirectory(Folder);
        }
        CountFiles = [];
        foreach (var plateLayout in PlateLayouts)
        {
            CountFiles.AddRange(lots.Select(lot => new CountFile(plateLayout, lot, Folder)));
        }
        RunMetadata = new GenRunMetadata(CountFiles, FlowcellId);
    }

    public void WriteRunMetaDataFile()
    {
        // Works only when the constructor received a folder.
        if (Folder is null) throw new ExploreValidationException("Cannot write RunMetadata if input folder is null");
        var json = JsonSerializer.Serialize(RunMetadata.RunMetadataV2, Serializer.DefaultOptions(true));
        File.WriteAllText(Path.Combine(Folder, "run_metadata.json"), json);
    }
}
