/*
 * Builds a fake panel data archive from command-line options and writes it to one file.
 * ValidateOptions runs first, then three product configurations are built and handed together to
 * FileOperations.WritePanelDataArchive. Only the first configuration holds generated content:
 * eight Explore HT lots, each with the number of assays given for its block plus three control
 * assays. The Reveal and Explore 3072 configurations contain lots whose assay and control lists
 * are all empty. The only state the builders share is the option properties, and every
 * configuration gets the same CurrentVersion and MinimumVersion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.DataGenerator;

/// <summary>
/// CliFx binds the options below from the command line before it calls ExecuteAsync.
/// </summary>
[Command("generate fake-panel-data-archive", Description = "Creates a fake panel data archive file for HT with defined number of assays in each block")]
public class CreateFakePanelDataArchiveCommand : ICommand
{
    /// <summary>
    /// Only FullName is used, both for the extension check and as the path that is written. The
    /// code does not check whether the file already exists.
    /// </summary>
    [CommandOption("output", 'o', IsRequired = true, Description = "Name of the generated panel data archive file")]
    public required FileInfo Output { get; init; }
    
    /// <summary>
    /// The attribute marks this option as optional, but ValidateOptions rejects a missing value, so
    /// in practice it must be given. Entry i sets the assay count for Block_(i+1).
    /// </summary>
    [CommandOption("num-assays", 'n', IsRequired = false, Description = "List number of assays in each block")]
    public List<int> NumberOfAssaysPerBlock { get; init; }
    
    /// <summary>
    /// This value is not validated. If it is omitted, null is passed on as Version to all three
    /// configurations and to every lot.
    /// </summary>
    [CommandOption("current-version", 'v', IsRequired = false, Description = "The version of the generated panel data archive")]
    public Version CurrentVersion { get; init; }
    /// <summary>
    /// This value is copied only to each configuration's MinimumVersion and never to lots. Nothing
    /// compares it with CurrentVersion.
    /// </summary>
    [CommandOption("minimum-version", 'm', IsRequired = false, Description = "Minimum supported NPX Map version for this panel data archive")]
    public Version MinimumVersion { get; init; }

    /// <summary>
    /// All work is synchronous, so the method returns an already completed task. Validation throws
    /// before the write starts, so an invalid option produces no archive.
    /// </summary>
    public ValueTask ExecuteAsync(IConsole console)
    {
        ValidateOptions();
        
        // The configurations are passed in this order: Explore HT, then Reveal, then Explore 3072.
        FileOperations.WritePanelDataArchive(Output.FullName, [
            BuildFakeMaximumsProductConfiguration(),
            BuildEmptyRevealProductConfiguration(),
            BuildEmptyExplore3072ProductConfiguration()
        ]);
        
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// The count check runs before the extension check, and the first failure ends the command with
    /// a CommandException.
    /// </summary>
    private void ValidateOptions()
    {
        // The list is null when the option is omitted, since it is not required. Null is rejected
        // here together with a wrong count and values below 21.
        if (NumberOfAssaysPerBlock is null || NumberOfAssaysPerBlock.Count != 8 || NumberOfAssaysPerBlock.Any(x => x < 21))
        {
            throw new CommandException("Command num-assays has to contain one number for each block (8) and has to be at least 21.");
        }

        // GetExtension includes the dot, and the comparison is exact and case-sensitive. For
        // example, "out.DAT" gives ".DAT" and is rejected, and a name with no extension gives an
        // empty string and is rejected too.
        if (Path.GetExtension(Output.FullName) != ".dat")
        {
            throw new CommandException($"Archive file has to have the extension \".dat\"");
        }
    }

    /// <summary>
    /// Makes one lot per block, keyed by its DarId, and every lot's Assays list holds exactly that
    /// block's count. With counts 21,22,…,28 the archive holds 196 generated assays in total,
    /// numbered 4 to 199.
    /// </summary>
    private ProductConfiguration BuildFakeMaximumsProductConfiguration()
    {
        // The two lists run in parallel: index i picks the block and the panel with the same
        // number, so lot i gets Block_(i+1) and Panel.Block_(i+1).
        var blocks = new List<Block> {Block.Block_1, Block.Block_2, Block.Block_3, Block.Block_4, Block.Block_5, Block.Block_6, Block.Block_7, Block.Block_8};
        var panels = new List<Panel> {Panel.Block_1, Panel.Block_2, Panel.Block_3, Panel.Block_4, Panel.Block_5, Panel.Block_6, Panel.Block_7, Panel.Block_8};
        // Add throws on a duplicate key, but the eight DarIds built below differ only in their
        // block digit, so every key is distinct.
        var lots = new Dictionary<DarId, Lot>();

        // Starts at 3 and is incremented before use, so the first generated assay is number 4.
        // Numbers 1 to 3 are taken by the control assays' LorlemexIds OID0001 to OID0003. The
        // counter runs across all blocks, so names, barcodes and ids stay unique over the archive.
        // For counts 2,3,… block 1 gets Assay4 and Assay5, and block 2 gets Assay6 to Assay8.
        int assayId = 3;
        // The range of 8 matches the count that ValidateOptions enforces, so indexing
        // NumberOfAssaysPerBlock[i] cannot go out of range.
        foreach (var i in Enumerable.Range(0, 8))
        {
            var assays = new List<Assay>();
            
            for (var j = 0; j < NumberOfAssaysPerBlock[i]; j++)
            {
                assayId++;
                // The D4 format pads only the barcodes and LorlemexId to four digits, so assay 4
                // gets "FB0004", "RB0004" and "OID0004". Above 9999 the number simply grows wider,
                // because D4 sets a minimum width. Names and UniprotIds are not padded, giving
                // "Assay4" and "U4".
                assays.Add(new Assay
                {
                    AssayCategory = AssayCategory.Included,
                    AssayName = new AssayName($"Assay{assayId}"),
                    AssayType = AssayType.Assay,
                    Block = blocks[i],
                    ForwardBarcode = new ForwardBarcode($"FB{assayId:D4}"),
                    ReverseBarcode = new ReverseBarcode($"RB{assayId:D4}"),
                    LorlemexId = new LorlemexId($"OID{assayId:D4}"),
                    PlateControlLotFactor = new PlateControlLotFactor(0.0),
                    UniprotId = new UniprotId($"U{assayId}")
                });
            }
            
            // The block number fills the first digit after "D", so i = 0 gives "D10000X" and i = 7
            // gives "D80000X". The same value is used both as the dictionary key and as the lot's
            // DarId.
            var darId = new DarId($"D{i + 1}0000X");
            // Every block must have at least 21 assays, because CVAssays takes the first 21 with
            // GetRange, which throws ArgumentException on a shorter list. ValidateOptions
            // rejects counts below 21, so every list here is long enough.
            var lot = new Lot()
            {
                Version = CurrentVersion,
                BimodalAssays = [],
                CorrelationAssays = [],
                CVAssays = assays.GetRange(0, 21).Select(a => a.AssayName).ToHashSet(),
                Panel = panels[i],
                ProductType = ProductType.ExploreHT,
                DarId = darId,
                AmplificationControls = [
                    new ControlAssay
                    {
                        // The three control assays are identical in every lot except for Block.
                        // They share names, barcodes and LorlemexIds across all eight blocks.
                        AssayCategory = AssayCategory.Included,
                        AssayName = new AssayName("Amplification Control 1"),
                        AssayType = AssayType.AmplificationControl,
                        Block = blocks[i],
                        ForwardBarcode = new ForwardBarcode("FB1IC039"),
                        LowerLimit = new LowerLimit(-4.97),
                        LorlemexId = new LorlemexId("OID0001"),
                        PlateControlLotFactor = new PlateControlLotFactor(0.0),
                        ReverseBarcode = new ReverseBarcode("RB1IC039"),
                        UniprotId = new UniprotId("AMP1"),
                        UpperLimit = new UpperLimit(-2.97)
                    }
                ],
                ExtensionControls = [
                    new ControlAssay
                    {
                        // As with the other two controls, the lower and upper limits here lie
                        // exactly 2.0 apart, from -5.62 to -3.62.
                        AssayCategory = AssayCategory.Included,
                        AssayName = new AssayName("Extension Control 1"),
                        AssayType = AssayType.ExtensionControl,
                        Block = blocks[i],
                        ForwardBarcode = new ForwardBarcode("FB1IC041"),
                        LowerLimit = new LowerLimit(-5.62),
                        LorlemexId = new LorlemexId("OID0002"),
                        PlateControlLotFactor = new PlateControlLotFactor(0.0),
                        ReverseBarcode = new ReverseBarcode("RB1IC041"),
                        UniprotId = new UniprotId("EXT1"),
                        UpperLimit = new UpperLimit(-3.62)
                    }
                ],
                IncubationControls = [
                    new ControlAssay
                    {
                        // These limits, -5.78 to -3.78, are the lowest pair of the three control
                        // assays.
                        AssayCategory = AssayCategory.Included,
                        AssayName = new AssayName("Incubation Control 1"),
                        AssayType = AssayType.IncubationControl,
                        Block = blocks[i],
                        ForwardBarcode = new ForwardBarcode("FB1IC018"),
                        LowerLimit = new LowerLimit(-5.78),
                        LorlemexId = new LorlemexId("OID0003"),
                        PlateControlLotFactor = new PlateControlLotFactor(0.0),
                        ReverseBarcode = new ReverseBarcode("RB1IC018"),
                        UniprotId = new UniprotId("INC1"),
                        UpperLimit = new UpperLimit(-3.78)
                    }
                ],
                Assays = assays
            };
            // The lot goes into the dictionary only after the control lists and the assays list
            // are complete.
            lots.Add(darId, lot);
        }

        // MinimumVersion is set on the configuration, while its lots carry only the current
        // Version.
        return new ProductConfiguration
        {
            MinimumVersion = MinimumVersion,
            Version = CurrentVersion,
            Lots = lots
        };
    }

    /// <summary>
    /// Produces a configuration with a single Reveal lot. Its dictionary key and its DarId are both
    /// "revealX", and all of its assay, control and CV lists are empty.
    /// </summary>
    private ProductConfiguration BuildEmptyRevealProductConfiguration()
    {
        return new ProductConfiguration
        {
            MinimumVersion = MinimumVersion,
            Version = CurrentVersion,
            Lots = new Dictionary<DarId, Lot>
            {
                {
                    new DarId("revealX"), new Lot
                    {
                        AmplificationControls = [],
                        Assays = [],
                        BimodalAssays = [],
                        CorrelationAssays = [],
                        CVAssays = [],
                        DarId = new DarId("revealX"),
                        ProductType = ProductType.Reveal,
                        ExtensionControls = [],
                        IncubationControls = [],
                        Panel = Panel.Reveal,
                        Version = CurrentVersion
                    }
                }
            }
        };
    }

    /// <summary>
    /// Produces eight Explore 3072 lots, one for each panel: Cardiometabolic, Inflammation,
    /// Neurology and Oncology, plus their _II variants. Each lot has empty lists. Each dictionary
    /// key repeats its lot's DarId. Because the collection initializer calls Add, a repeated key
    /// here would throw ArgumentException at run time and would not be caught at compile time.
    /// </summary>
    private ProductConfiguration BuildEmptyExplore3072ProductConfiguration()
    {
        return new ProductConfiguration
        {
            MinimumVersion = MinimumVersion,
            Version = CurrentVersion,
            Lots = new Dictionary<DarId, Lot> {
                {
                    new DarId("cardioX"), new Lot
                    {
                        AmplificationControls = [],
                        Assays = [],
                        BimodalAssays = [],
                        CorrelationAssays = [],
                        CVAssays = [],
                        DarId = new DarId("cardioX"),
                        ProductType = ProductType.Explore3072,
                        ExtensionControls = [],
                        IncubationControls = [],
                        Panel = Panel.Cardiometabolic,
                        Version = CurrentVersion
                    }
                },
                {
                    new DarId("infX"), new Lot
                    {
                        AmplificationControls = [],
                        Assays = [],
                        BimodalAssays = [],
                        CorrelationAssays = [],
                        CVAssays = [],
                        DarId = new DarId("infX"),
                        ProductType = ProductType.Explore3072,
                        ExtensionControls = [],
                        IncubationControls = [],
                        Panel = Panel.Inflammation,
                        Version = CurrentVersion
                    }
                },
                {
                    new DarId("neuX"), new Lot
                    {
                        AmplificationControls = [],
                        Assays = [],
                        BimodalAssays = [],
                        CorrelationAssays = [],
                        CVAssays = [],
                        DarId = new DarId("neuX"),
                        ProductType = ProductType.Explore3072,
                        ExtensionControls = [],
                        IncubationControls = [],
                        Panel = Panel.Neurology,
                        Version = CurrentVersion
                    }
                },
                {
                    new DarId("oncX"), new Lot
                    {
                        AmplificationControls = [],
                        Assays = [],
                        BimodalAssays = [],
                        CorrelationAssays = [],
                        CVAssays = [],
                        DarId = new DarId("oncX"),
                        ProductType = ProductType.Explore3072,
                        ExtensionControls = [],
                        IncubationControls = [],
                        Panel = Panel.Oncology,
                        Version = CurrentVersion
                    }
                },
                {
                    new DarId("cardioIIX"), new Lot
                    {
                        AmplificationControls = [],
                        Assays = [],
                        BimodalAssays = [],
                        CorrelationAssays = [],
                        CVAssays = [],
                        DarId = new DarId("cardioIIX"),
                        ProductType = ProductType.Explore3072,
                        ExtensionControls = [],
                        IncubationControls = [],
                        Panel = Panel.Cardiometabolic_II,
                        Version = CurrentVersion
                    }
                },
                {
                    new DarId("infIIX"), new Lot
                    {
                        AmplificationControls = [],
                        Assays = [],
                        BimodalAssays = [],
                        CorrelationAssays = [],
                        CVAssays = [],
                        DarId = new DarId("infIIX"),
                        ProductType = ProductType.Explore3072,
                        ExtensionControls = [],
                        IncubationControls = [],
                        Panel = Panel.Inflammation_II,
                        Version = CurrentVersion
                    }
                },
                {
                    new DarId("neuIIX"), new Lot
                    {
                        AmplificationControls = [],
                        Assays = [],
                        BimodalAssays = [],
                        CorrelationAssays = [],
                        CVAssays = [],
                        DarId = new DarId("neuIIX"),
                        ProductType = ProductType.Explore3072,
                        ExtensionControls = [],
                        IncubationControls = [],
                        Panel = Panel.Neurology_II,
                        Version = CurrentVersion
                    }
                },
                {
                    new DarId("oncIIX"), new Lot
                    {
                        AmplificationControls = [],
                        Assays = [],
                        BimodalAssays = [],
                        CorrelationAssays = [],
                        CVAssays = [],
                        DarId = new DarId("oncIIX"),
                        ProductType = ProductType.Explore3072,
                        ExtensionControls = [],
                        IncubationControls = [],
                        Panel = Panel.Oncology_II,
                        Version = CurrentVersion
                    }
                }
            }
        };
    }
}
