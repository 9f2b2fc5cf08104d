using Avalonia.Media;

namespace Lorlemex.Verity.Controls.Models
{
    /// <summary>
    /// Legend entry pairing a fixed brush with its label text.
    /// </summary>
    public class LegendItem
    {
        public SolidColorBrush Color { get; set; }
        public string Value { get; set; }

        public LegendItem(SolidColorBrush color, string value)
        {
            Color = color;
            Value = value;
        }
    }
}
