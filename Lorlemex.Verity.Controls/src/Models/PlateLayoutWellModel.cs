using Avalonia.Media;

namespace Lorlemex.Verity.Controls.Models
{
    /// <summary>
    /// Well in the layout view showing sample id and sample type, with a short form of the type and
    /// an optional second line.
    /// </summary>
    public class PlateLayoutWellModel : PlateCellModel
    {
        public string SampleId { get; set; }
        public string SampleTypeLine1 { get; set; }
        public string? SampleTypeLine2 { get; set; }
        public string SampleTypeShort { get; set; }
        public Enumerations.VerityColor BackgroundColor { get; set; }
        public bool TextColorIsWhite { get; set; }
        public List<string> ToolTipQcStatusText { get; set; }

        public PlateLayoutWellModel(int gridRow, int gridColumn, string sampleId, string sampleTypeLine1, string? sampleTypeLine2,
            string sampleTypeShort, Enumerations.VerityColor backgroundColor, bool textColorIsWhite = false, List<string>? toolTipQcStatusText = null) : base()
        {
            GridRow = gridRow;
            GridColumn = gridColumn;
            SampleId = sampleId;
            SampleTypeLine1 = sampleTypeLine1;
            SampleTypeLine2 = sampleTypeLine2;
            SampleTypeShort = sampleTypeShort;
            BackgroundColor = backgroundColor;
            // TextColorIsWhite is false unless given, and tooltip rows become an empty list when
            // none are passed.
            TextColorIsWhite = textColorIsWhite;
            ToolTipQcStatusText = toolTipQcStatusText ?? new List<string>();
        }
    }
}
