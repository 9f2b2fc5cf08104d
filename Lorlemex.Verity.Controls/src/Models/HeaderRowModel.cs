using Lorlemex.Verity.Controls.Enumerations;

namespace Lorlemex.Verity.Controls.Models
{
    public class HeaderRowModel : PlateCellModel
    {
        public string Header { get; set; }
        public PlateType PlateType { get; set; }

        public HeaderRowModel(string header, int gridRow, int gridColumn, PlateType plateType) : base()
        {
            Header = header;
            GridRow = gridRow;
            GridColumn = gridColumn;
            PlateType = plateType;
        }

        /// <summary>
        /// Yields labels A to H in grid column 0, rows 1 to 8, one for each of the eight plate
        /// rows.
        /// </summary>
        public static IEnumerable<HeaderRowModel> GetRowHeaders(PlateType plateType)
        {
            var rows = new List<string>() { "A", "B", "C", "D", "E", "F", "G", "H" };
            var row = 1;

            foreach (var r in rows)
                yield return new HeaderRowModel(r, row++, 0, plateType);
        }
    }
}
