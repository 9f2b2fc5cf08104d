/*
 * Groups one run's lookup tables, keyed by panel, plate or run unit; each property must be set in
 * the object initializer and cannot be reassigned later, though each dictionary's entries can
 * still change.
 */
using System.Collections.Generic;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Project;

internal class RunData
{
    public required Dictionary<Panel, DarId> SelectedDarIds { get; init; }
    public required Dictionary<PlateId, PlateLayout> PlateLayouts { get; init; }
    public required Dictionary<RunUnitId, RunUnit> RunUnits { get; init; }
    public required Dictionary<RunUnitId, string> RunUnitChecksums { get; init; }
    public required Dictionary<RunUnitId, string> CountsFileChecksums { get; init; }
    public required Dictionary<RunUnitId, RunLogAnnotation> RunLogAnnotations { get; init; }
}
