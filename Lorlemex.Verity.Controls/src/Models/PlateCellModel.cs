namespace Lorlemex.Verity.Controls.Models
{
    /// <summary>
    /// Grid position of one plate cell; both spans default to one cell.
    /// </summary>
    public class PlateCellModel
    {
        public int GridRow { get; set; }
        public int GridColumn { get; set; }
        public int GridRowSpan { get; set; } = 1;
        public int GridColumnSpan { get; set; } = 1;            
    }
}
