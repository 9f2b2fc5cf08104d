/*
 * Holds spot-check data: assay counts by category for each block, bimodal assay names grouped by
 * panel, and single expected values that are tested against assays by the runtime type of the
 * value.
 */
using System;
using System.Collections.Generic;
using Lorlemex.NpxMap.Common;
                                                                            
namespace Lorlemex.NpxMap.Cli;

public record SpotCheckData
{
    public required List<SpotCheckBlockData> Blocks { get; init; }

    // Keys cannot be IDs because we generate random IDs for assays that
    // do not have the Lorlemex experiment control assay ID.
    public required Dictionary<Panel, List<AssayName>> BimodalAssays { get; init; }

    public required List<SpotCheckEntry> SpotChecks { get; init; }
}


/// <summary>
/// Counts of assays in categories 0, 1 and 2 for one block of a panel.
/// </summary>
public record SpotCheckBlockData(
    Panel Panel,
    DarId DarId,
    Block Block,
    int Category0Assays,
    int Category1Assays,
    int Category2Assays);


public record SpotCheckEntry(LorlemexId LorlemexId, DarId DarId, object Value)
{
    /// <summary>
    /// Only the one property picked by Value's exact runtime type is compared. LowerLimit and
    /// UpperLimit entries cast the candidate to ControlAssay, so any other Assay throws
    /// InvalidCastException. Unlisted value types throw InvalidOperationException.
    /// </summary>
    public bool Matches(Assay candidate) =>
        Value.GetType() switch
        {
            var x when x == typeof(UniprotId) => candidate.UniprotId.Equals(Value),
            var x when x == typeof(Block) => candidate.Block.Equals(Value),
            var x when x == typeof(ForwardBarcode) => candidate.ForwardBarcode.Equals(Value),
            var x when x == typeof(AssayName) => candidate.AssayName.Equals(Value),
            var x when x == typeof(LowerLimit) => ((ControlAssay)(object)candidate).LowerLimit.Equals(Value),
            var x when x == typeof(UpperLimit) => ((ControlAssay)(object)candidate).UpperLimit.Equals(Value),
            var x when x == typeof(PlateControlLotFactor) => candidate.PlateControlLotFactor.Equals(Value),
            var x => throw new InvalidOperationException($"Unsupported spot check type {x}"),
        };
}
