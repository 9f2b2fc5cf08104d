namespace Lorlemex.Verity.Controls.Models;

/// <summary>
/// Three-point bar legend: each color value places min, middle or max on the color scale, and each
/// string is the label shown there.
/// </summary>
public class BarLegendValuesModel
{
    public double MinColorValue { get; set; }
    public double MiddleColorValue { get; set; }
    public double MaxColorValue { get; set; }
    public string MinValue { get; set; }
    public string MiddleValue { get; set; }
    public string MaxValue { get; set; }

    public BarLegendValuesModel(double minColorValue, double middleColorValue, double maxColorValue, 
        string minValue, string middleValue, 
        string maxValue)
    { 
        MinColorValue = minColorValue;
        MiddleColorValue = middleColorValue;
        MaxColorValue = maxColorValue; 
        MinValue = minValue;
        MiddleValue = middleValue;
        MaxValue = maxValue;
    }
}
