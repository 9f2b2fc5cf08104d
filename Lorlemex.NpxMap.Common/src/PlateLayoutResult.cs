namespace Lorlemex.NpxMap.Common;

/// <summary>
/// A parsed plate layout together with the status its validation returned.
/// </summary>
public record PlateLayoutResult(PlateLayout PlateLayout, PlateLayoutStatus Status);
