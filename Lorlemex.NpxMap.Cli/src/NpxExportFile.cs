namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// The export file the runs command writes.
/// </summary>
public enum NpxExportFile
{
    NPX,
    ExtendedNPX,
    CLIDataExport
}
