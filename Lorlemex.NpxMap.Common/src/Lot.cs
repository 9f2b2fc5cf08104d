/*
 * Holds the assay definitions of one lot: control assays kept in three lists by stage, ordinary
 * assays in another, and sets of assay names grouped by the check they belong to. AllAssays yields
 * all controls first, in extension, incubation, amplification order, and then the ordinary assays,
 * lazily.
 */
namespace Lorlemex.NpxMap.Common;

public class Lot
{
    public required ProductType ProductType { get; init; }

    public required Panel Panel { get; init; }

    public required DarId DarId { get; init; }

    public required HashSet<AssayName> CorrelationAssays { get; init; }
    public required HashSet<AssayName> BimodalAssays { get; init; }
    public required HashSet<AssayName> CVAssays { get; init; }

    public required List<ControlAssay> ExtensionControls { get; init; }

    public required List<ControlAssay> IncubationControls { get; init; }

    public required List<ControlAssay> AmplificationControls { get; init; }

    public required List<Assay> Assays { get; init; }

    public required System.Version Version { get; init; }

    public IEnumerable<Assay> AllAssays()
    {
        // Concat<Assay> widens the ControlAssay sequence so controls and ordinary assays share one
        // element type.
        return ControlAssays().Concat<Assay>(Assays);
    }

    public IEnumerable<Assay> NonControlAssays()
    {
        return Assays;
    }

    public IEnumerable<ControlAssay> ControlAssays()
    {
        return ExtensionControls.Concat(IncubationControls).Concat(AmplificationControls);
    }
}
