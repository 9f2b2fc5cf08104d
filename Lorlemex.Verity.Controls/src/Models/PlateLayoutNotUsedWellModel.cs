/*
 * Grid cell model for a plate well marked as not used, holding only its row and column.
 */
namespace Lorlemex.Verity.Controls.Models;

public class PlateLayoutNotUsedWellModel : PlateCellModel
{
    public PlateLayoutNotUsedWellModel(int gridRow, int gridColumn)
    {
        GridRow = gridRow;
        GridColumn = gridColumn;
    }
}
