namespace Lorlemex.Verity.Controls.Models;

/// <summary>
/// Legend entry whose color comes from a numeric value.
/// </summary>
public class LegendItemModel
{
    public double ColorDeterminingValue { get; set; }
    public string Value { get; set; }

    public LegendItemModel(double colorDeterminingValue, string value)
    {
        ColorDeterminingValue = colorDeterminingValue;
        Value = value;
    }
}
