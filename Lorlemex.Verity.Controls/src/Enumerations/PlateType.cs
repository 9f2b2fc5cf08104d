namespace Lorlemex.Verity.Controls.Enumerations;

/// <summary>
/// Which plate a Plate shows: the sample layout map or the data map; it names the header cells
/// ("PlateLayoutHeader" or "PlateDataHeader") and the EmptyPlateDynamic panel.
/// </summary>
public enum PlateType
{
    PlateLayoutMap,
    PlateDataMap,
}
