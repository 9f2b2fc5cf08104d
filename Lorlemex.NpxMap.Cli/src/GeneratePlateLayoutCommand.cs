/*
 * Writes a 96-well plate layout to the console, either a fixed template for the chosen index plate
 * or a randomized plate. In random mode, each fixed sample type that is not excluded gets a seeded
 * random number of wells. The remaining wells are filled with Sample, or with Empty when Sample is
 * excluded, and the plate is then shuffled. Well indices and sample ids both come from the shared
 * _currentWellIndex counter, which starts at the resolved start index. The seed is echoed to
 * standard error so that a run can be repeated with --seed.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

[Command("generate plate-layout", Description = "Generates a plate layout with passing QC")]
public class GeneratePlateLayoutCommand : ICommand
{
    /// <summary>
    /// Per-type upper bounds for randomized well counts. Empty and NotUsed use the larger
    /// limit.
    /// </summary>
    private const int MaxNumberOfSamples = 10;
    private const int MaxNumberOfNotUsedOrEmpty = 20;
    [CommandOption("randomize", Description = "Randomizes the plate. Both layout and number of samples will be randomized.")]
    public bool Randomize { get; init; }

    /// <summary>
    /// Without --seed, the default comes from an unseeded Random, so each run produces a different
    /// plate.
    /// </summary>
    [CommandOption("seed", 's', Description = "Set the generation seed.")]
    public int Seed { get; init; } = new Random().Next();

    [CommandOption("exclude-sample-type", Description = "Sample types to exclude from generation. Only has effect if randomize is set to true.")]
    public List<string> ExcludedSampleTypes { get; init; } = [];
    
    /// <summary>
    /// When null, ResolveStartIndex falls back to the start index of the index plate.
    /// </summary>
    [CommandOption("start-index", Description = "The start index of samples in the generated template, will default to the start index defined by the index plate if not set otherwise it will be 1.")]
    public int? StartIndex { get; set; }
    
    /// <summary>
    /// Matched case-insensitively. The same value picks both the template type and the index plate
    /// used for the start index.
    /// </summary>
    [CommandOption("index-plate", Description = "The index plate to generate (1, 2, 3, 4, A, B, Reveal). Default is A")]
    public string IndexPlate { get; set; } = "A";

    private int _currentWellIndex = 1;

    private readonly string _sampleIdSuffix = "_Qc1";
    
    /// <summary>
    /// NegativeControl always gets at least three wells. Every other type gets at least one.
    /// </summary>
    private int GetMinNumberOfSamples(SampleType sampleType) => sampleType switch
    {
        SampleType.NegativeControl => 3,
        _ => 1
    };

    private int GetMaxNumberOfSamples(SampleType sampleType) =>
        sampleType is SampleType.Empty or SampleType.NotUsed
            ? MaxNumberOfNotUsedOrEmpty
            : MaxNumberOfSamples;

    public ValueTask ExecuteAsync(IConsole console)
    {
        console.Error.WriteLine($"Generating plate layout using seed {Seed} ");
        // All counts and the final shuffle draw from this one Random, so the same seed and the
        // same exclusions reproduce the same plate.
        var random = new Random(Seed);
        // _currentWellIndex starts at the resolved start index and feeds sample ids, so ids are
        // numbered from the plate's start.
        _currentWellIndex = ResolveStartIndex();
        
        if (!Randomize)
        {
            // Template mode ignores ExcludedSampleTypes and writes the fixed layout, numbering ids
            // from _currentWellIndex.
            new PlateLayoutTemplate(GetTemplateType(IndexPlate), _currentWellIndex, _sampleIdSuffix).WriteTemplate(console.Output);
            return default;
        }

        var excluded = ExcludedSampleTypes.Select(x => x.ParseSampleType()).ToList();

        var wells = new List<Well>();
        var fixElements = new[]
        {
            SampleType.Empty,
            SampleType.NegativeControl,
            SampleType.SampleControl,
            SampleType.PlateControl,
            SampleType.NotUsed
        };

        // Each type draws its count in this fixed order, so reordering fixElements changes the
        // plate produced for a given seed.
        foreach (var el in fixElements)
        {
            if (!excluded.Contains(el))
                wells.AddRange(RandomizeWells(random, el));
        }

        // When Sample is excluded, leftover wells become empty instead.
        var sampleTypeToFillWith = excluded.Contains(SampleType.Sample) ? SampleType.Empty : SampleType.Sample;
        // Fills the remainder up to 96 wells. The worst case of 20+10+10+10+20 = 70 leaves room,
        // so the amount stays non-negative.
        wells.AddRange(FillWithSampleType(96 - wells.Count, sampleTypeToFillWith));
        
        var plateLayout = new PlateLayout(new PlateId("PlateLayout"), wells);

        // Well positions are assigned in order first, then shuffled with the same seeded Random,
        // so the seed fixes both counts and placement.
        plateLayout.RandomizePlate(random).Write(console.Output);
        
        return default;
    }

    /// <summary>
    /// Lazy iterator: _currentWellIndex only advances when it is enumerated, so the AddRange calls
    /// must run in order.
    /// </summary>
    private IEnumerable<Well> RandomizeWells(Random random, SampleType sampleType)
    {
        // The upper bound of Next is exclusive, hence +1, e.g. NegativeControl draws 3..10.
        var amount = random.Next(GetMinNumberOfSamples(sampleType), GetMaxNumberOfSamples(sampleType) + 1);
        foreach (var _ in Enumerable.Range(1, amount))
        {
            // The well index is rebased to 1. For example, with a start index of 49, the first
            // well has index 49 - 49 + 1 = 1 and sample id Random_Sample_49_Qc1.
            yield return new Well
            {
                WellIndex = new WellIndex(_currentWellIndex - ResolveStartIndex() + 1),
                SampleId = new SampleId($"Random_Sample_{_currentWellIndex}{_sampleIdSuffix}"),
                SampleType = sampleType,
            };
            _currentWellIndex++;
        }
    }

    private IEnumerable<Well> FillWithSampleType(int amount, SampleType sampleType)
    {
        // If amount is negative, Enumerable.Range throws. The caller keeps it non-negative because
        // the fixed types leave room on the 96-well plate.
        foreach (var _ in Enumerable.Range(1, amount))
        {
            yield return new Well
            {
                WellIndex = new WellIndex(_currentWellIndex - ResolveStartIndex() + 1),
                SampleId = new SampleId($"Random_Sample_{_currentWellIndex}{_sampleIdSuffix}"),
                SampleType = sampleType,
            };
            _currentWellIndex++;
        }
    }
    
    /// <summary>
    /// This is evaluated again for every well. An unknown index plate name throws CommandException
    /// here as well.
    /// </summary>
    private int ResolveStartIndex() => StartIndex ?? GetIndexPlate(IndexPlate).StartSampleIndex();

    public PlateLayoutTemplateType GetTemplateType(string indexPlate)
    {
        // Plates 1 to 4 all share the Explore3072 template. Only the plate name, not its number,
        // separates the other templates.
        return indexPlate.ToLower() switch
        {
            "1" or "2" or "3" or "4" => PlateLayoutTemplateType.Explore3072,
            "a" => PlateLayoutTemplateType.ExploreHTIndexPlateA,
            "b" => PlateLayoutTemplateType.ExploreHTIndexPlateB,
            "reveal" => PlateLayoutTemplateType.Reveal,
            _ => throw new CommandException("Unknown index plate " + indexPlate),
        };
    }
    
    public IndexPlateName GetIndexPlate(string indexPlate)
    {
        // "reveal" maps to IndexPlateA, so a Reveal layout uses plate A's start index while still
        // writing the Reveal template.
        return indexPlate.ToLower() switch
        {
            "1" => IndexPlateName.IndexPlate1,
            "2" => IndexPlateName.IndexPlate2,
            "3" => IndexPlateName.IndexPlate3,
            "4" => IndexPlateName.IndexPlate4,
            "a" => IndexPlateName.IndexPlateA,
            "b" => IndexPlateName.IndexPlateB,
            "reveal" => IndexPlateName.IndexPlateA,
            _ => throw new CommandException("Unknown index plate " + indexPlate),
        };
    }
}
