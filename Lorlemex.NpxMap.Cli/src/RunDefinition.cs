/*
 * Describes one sequencing run: its folder path, an optional expected Illumina library ID and its
 * run units. ResolveRelativePath rewrites the path against a root, and VerifyIlluminaLibraryId
 * compares the expected ID with the one the run folder reports, raising a CommandException when
 * they differ.
 */
using CliFx.Exceptions;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public class RunDefinition
{
    public RunDefinition(string path, string illuminaLibraryId, List<RunUnitDefinition> runUnits)
    {
        Path = path;
        IlluminaLibraryId = illuminaLibraryId;
        RunUnits = runUnits;
    }
    
    public string Path { get; private set; }
    public string IlluminaLibraryId { get; set; }
    public List<RunUnitDefinition> RunUnits { get; }
    
    public void ResolveRelativePath(string root)
    {
        Path = Path.ResolveRelativePath(root);
    }

    public void VerifyIlluminaLibraryId(INgsRunFolder runFolder, ILogger logger)
    {
        var specifiedLibraryId = IlluminaLibraryId;
        var actualLibraryId = runFolder.IlluminaLibraryId;
        if (string.IsNullOrEmpty(specifiedLibraryId))
        {
            return;
        }

        // A non-empty expected ID must equal the folder's; when it does not, an Illumina
        // instrument gives a mismatch error and any other or unknown instrument type gives a
        // not-Illumina error. An equal ID passes whatever the instrument.
        if (specifiedLibraryId != actualLibraryId)
        {
            if (runFolder.InstrumentType is { } type && type.IsIlluminaInstrument())
            {
                throw new CommandException(
                    $"Specified Illumina library ID: {specifiedLibraryId} did not match actual: {actualLibraryId} for run: {Path}");
            }

            throw new CommandException(
                $"Illumina library ID was specified for run {Path} but was not run with an Illumina instrument");
        }

        logger.LogInformation("Illumina library ID: {Specified} was verified for run: {Run}", specifiedLibraryId, Path);
    }
}
