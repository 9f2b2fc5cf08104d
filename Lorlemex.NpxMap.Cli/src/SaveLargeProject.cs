/*
 * Benchmark that generates a large synthetic Explore3072 project and saves it under
 * ./Benchmark/SaveLargeProject, the folder that LoadLargeProject and ExportFiles read. It creates
 * 64 plates of 96 wells each. For every plate it imports one run per selected lot, using eight
 * lots with one per panel. Each run gets counts of 1000 for every assay and control in every block
 * and sample index. Every run also gets fresh metadata with a new Guid run id. The project is
 * saved once, after all imports.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

namespace Lorlemex.NpxMap.Cli;

public class SaveLargeProject : IBenchmark
{
    private ProjectFactory _projectFactory;
    private PanelService _panelService;

    public SaveLargeProject(ProjectFactory projectFactory, PanelService panelService)
    {
        _projectFactory = projectFactory;
        _panelService = panelService;
    }

    private List<Lot> AvailableLots()
    {
        // Takes the first listed lot for each of eight panels.
        var availableLots = _panelService.AvailableLots(ProductType.Explore3072);
        List<Lot> selectedLots =
        [
            availableLots[Panel.Cardiometabolic][0],
            availableLots[Panel.Cardiometabolic_II][0],
            availableLots[Panel.Inflammation_II][0],
            availableLots[Panel.Neurology_II][0],
            availableLots[Panel.Oncology][0],
            availableLots[Panel.Inflammation][0],
            availableLots[Panel.Neurology][0],
            availableLots[Panel.Oncology_II][0]
        ];
        return selectedLots;
    }

    private static readonly string _path = "./Benchmark/SaveLargeProject";
    public void Run()
    {
        // CreateDirectory does nothing if the folder already exists.
        Directory.CreateDirectory(_path);

        var project = _projectFactory.Create(ProductType.Explore3072, _path);
        
        // 64 plates times 8 lots gives 512 imported runs.
        foreach (var plateIndex in Enumerable.Range(1, 64))
        {
            var plateLayout = CreatePlateLayout(plateIndex);
            // The layout is imported before its runs, which refer to it by a Plate{n} id built the
            // same way as in CreatePlateLayout.
            project.ImportPlateLayout(plateLayout);
            var plateId = new PlateId($"Plate{plateIndex}");
            
            // AvailableLots is evaluated again for every plate, so the panel lookups run 64 times.
            foreach (var lot in AvailableLots())
            {
                var runUnitMetadata = CreateRunUnitMetadata();
                var countsData = CreateCountsData(lot);
                project.ImportRun(plateId, lot.DarId, runUnitMetadata, countsData);
            }
        }
        project.Save();
    }

    /// <summary>
    /// For each distinct block of the lot and each sample index i2001 to i2096, adds one row per
    /// non-control assay. It also adds one row each for the block's amplification, incubation and
    /// extension controls, every row with count 1000. A block with N non-control assays therefore
    /// gives 96 × (N + 3) rows.
    /// </summary>
    private static CountsData CreateCountsData(Lot lot)
    {
        CountsData countsData = new();
        foreach (var block in lot.DistinctBlocks())
        {
            foreach (var index in Enumerable.Range(1, 96))
            {
                foreach (var assay in lot.NonControlAssays(block))
                {
                    countsData.Add(new CountsRow
                    {
                        SampleIndex = new SampleIndex($"i2{index:D3}"),
                        ForwardBarcode = assay.ForwardBarcode.Value,
                        Count = 1000
                    });
                }
                countsData.Add(new CountsRow
                {
                    SampleIndex = new SampleIndex($"i2{index:D3}"),
                    ForwardBarcode = lot.AmplificationControl(block).ForwardBarcode.Value,
                    Count = 1000
                });
                countsData.Add(new CountsRow
                {
                    SampleIndex = new SampleIndex($"i2{index:D3}"),
                    ForwardBarcode = lot.IncubationControl(block).ForwardBarcode.Value,
                    Count = 1000
                });
                countsData.Add(new CountsRow
                {
                    SampleIndex = new SampleIndex($"i2{index:D3}"),
                    ForwardBarcode = lot.ExtensionControl(block).ForwardBarcode.Value,
                    Count = 1000
                });
            }
        }
        return countsData;
    }

    private static RunUnitMetadata CreateRunUnitMetadata()
    {
        // The same Guid string is used as both RunId and RunIdentifier. The read and matched
        // counts are fixed at 100,000,000.
        var runId = Guid.NewGuid().ToString();
        return new RunUnitMetadata
        {
            Id = new RunUnitId(),
            ExperimentName = "ExperimentName",
            InstrumentType = InstrumentType.NovaSeqX,
            PreProcessingRunTimestamp = DateTime.UtcNow,
            LibraryNumber = 1,
            IndexPlate = new IndexPlate(IndexPlateName.IndexPlate2, new IndexListVersion(1)),
            EstimatedPanel = new EstimatedPanel("ExploreHT"),
            RunId = runId,
            RunIdentifier = runId,
            InstrumentId = "A12345",
            MatchedCounts = 100000000,
            Reads = 100000000,
            IlluminaMetadata = new IlluminaMetadata
            {
                FlowcellSide = "A",
                FlowcellType = "S4",
                SequencingRecipeName = "Lorlemex recipe",
                ReadsPassedFilter = 100000000,
            },
        };
    }

    private static PlateLayout CreatePlateLayout(int plateIndex)
    {
        var plateId = new PlateId($"Plate{plateIndex}");
        List<Well> wells = CreateWells(plateIndex);

        return new PlateLayout(plateId, wells);
    }

    private static List<Well> CreateWells(int plateIndex)
    {
        List<Well> wells = new();
        // Wells are numbered 1 to 96.
        foreach (var wellIndex in Enumerable.Range(1, 96))
        {
            wells.Add(CreateWell(plateIndex, wellIndex));
        }
        return wells;
    }

    private static Well CreateWell(int plateIndex, int wellIndex)
    {
        // Well 95 becomes the sample control and well 60 the plate control. Every other well from
        // CreateWells is a sample; for example, plate 3 well 7 gets id S_3_7.
        var (sampleId, sampleType) = wellIndex switch
        {
            95 => (new SampleId($"SC_{plateIndex}_{wellIndex}"), SampleType.SampleControl),
            60 => (new SampleId($"PC_{plateIndex}_{wellIndex}"), SampleType.PlateControl),
            124 => (new SampleId($"NC_{plateIndex}_{wellIndex}"), SampleType.NegativeControl),
            _ => (new SampleId($"S_{plateIndex}_{wellIndex}"), SampleType.Sample),
        };
        
        var wellMetadata = new Well
        {
            WellIndex = new WellIndex(wellIndex),
            SampleId = sampleId,
            SampleType = sampleType,
        };

        return wellMetadata;
    }
}
