using Lorlemex.Verity.Controls.Enumerations;

namespace Lorlemex.Verity.Controls.Models
{
    /// <summary>
    /// Cell that holds only a grid position and no well data.
    /// </summary>
    public class TransparentWellModel : PlateCellModel
    {
        public TransparentWellModel(int gridRow, int gridColumn) : base()
        {
            GridRow = gridRow;
            GridColumn = gridColumn;
        }
    }

    public class PlateDataWellModel : PlateCellModel
    {
        public bool HasWarning { get; set; }
        public bool IsFailed { get; set; }
        public string Value { get; set; }
        public string SampleType { get; set; }
        public double ColorDeterminingValue { get; set; }
        public List<string> ToolTipTextRows { get; set; }

        public PlateDataWellModel(int gridRow, int gridColumn, bool hasWarning, bool isFailed, string value, string sampleType, 
            double colorDeterminingValue,List<string>? toolTipTextRows = null) : base()
        {
            GridRow = gridRow;
            GridColumn = gridColumn;
            // A failed well never also shows a warning; failure takes precedence.
            HasWarning = hasWarning && !isFailed;
            IsFailed = isFailed;
            Value = value;
            SampleType = sampleType;
            ColorDeterminingValue = colorDeterminingValue;
            // A null list of tooltip rows becomes an empty list, so the rows can be enumerated
            // without a null check.
            ToolTipTextRows = toolTipTextRows ?? new List<string>();
        }
    }
}
