using Lorlemex.Verity.Controls.Enumerations;

namespace Lorlemex.Verity.Controls.Models;

/// <summary>
/// Well with a value and sample type but no color-determining value.
/// </summary>
public class PlateDataEmptyWellModel : PlateCellModel
{
    public bool HasWarning { get; set; }
    public bool IsFailed { get; set; }
    public string Value { get; set; }

    public string SampleType { get; set; }
        
    public List<string> ToolTipTextRows { get; set; }

    public PlateDataEmptyWellModel(int gridRow, int gridColumn, bool hasWarning, bool isFailed, string value, string sampleType, List<string>? toolTipTextRows = null)
        : base()
    {
        GridRow = gridRow;
        GridColumn = gridColumn;
        // Unlike PlateDataWellModel, warning and failure are stored as given, so both can be true.
        HasWarning = hasWarning;
        IsFailed = isFailed;
        Value = value;
        SampleType = sampleType;
        ToolTipTextRows = toolTipTextRows ?? new List<string>();
    }
}
