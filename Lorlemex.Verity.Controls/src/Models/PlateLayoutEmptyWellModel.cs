/*
 * Holds a plate-layout grid cell for an empty well: its row, its column, an optional sample ID and
 * tooltip QC status lines. The constructor turns a null list into an empty one.
 */
using System.Collections.Generic;

namespace Lorlemex.Verity.Controls.Models;

public class PlateLayoutEmptyWellModel : PlateCellModel
{
    public string? SampleId { get; set; }
    public List<string> ToolTipQcStatusText { get; set; } = new List<string>();

    public PlateLayoutEmptyWellModel(int gridRow, int gridColumn, string? sampleId, List<string>? toolTipQcStatusText = null)
    {
        GridRow = gridRow;
        GridColumn = gridColumn;
        SampleId = sampleId;
        ToolTipQcStatusText = toolTipQcStatusText ?? new List<string>();
    }
}
