using Lorlemex.Verity.Controls.Enumerations;

namespace Lorlemex.Verity.Controls.Models
{
    public class HeaderColumnModel : PlateCellModel
    {
        public string Header { get; set; }
        public PlateType PlateType { get; set; }

        public HeaderColumnModel(string header, int gridRow, int gridColumn, PlateType plateType) : base()
        {
            Header = header;
            GridRow = gridRow;
            GridColumn = gridColumn;
            PlateType = plateType;
        }

        /// <summary>
        /// Yields labels "1" to "12" in grid row 0, columns 1 to 12, leaving column 0 for the row
        /// headers.
        /// </summary>
        public static IEnumerable<HeaderColumnModel> GetColumnHeaders(PlateType plateType)
        {
            var columns = Enumerable.Range(1, 12);
            var column = 1;

            foreach (var col in columns)
                yield return new HeaderColumnModel(col.ToString(), 0, column++, plateType);
        }
    }
}
