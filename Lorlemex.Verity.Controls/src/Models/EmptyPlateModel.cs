using Lorlemex.Verity.Controls.Enumerations;

namespace Lorlemex.Verity.Controls.Models
{
    public class EmptyPlateModel : PlateCellModel
    {     
        public string TitleText { get; set; }
        public List<string> RowsText { get; set; } // Text to display over the plate

        public PlateType PlateType { get; set; }

        public EmptyPlateModel(string titleText, List<string> rowsText, PlateType plateType) : base()
        {
            // Covers the whole 12 by 8 well area from row 1, column 1, because row 0 and column 0
            // hold the headers.
            GridColumn = 1;
            GridRow = 1;
            GridColumnSpan = 12;
            GridRowSpan = 8;
            TitleText = titleText;
            RowsText = rowsText;
            PlateType = plateType;
        }
    }
}
