/*
 * Holds the data a heatmap is drawn from: an intensity grid for cell colors, a parallel value grid
 * for tooltips, medians, axis labels, and per-well well, plate and sample QC identifiers. The
 * constructor sets everything once, and getter-only properties expose it.
 */
namespace Lorlemex.Verity.Controls.Plots;

public class HeatMapModel
{
    private bool signatureGrayscale;

    public HeatMapModel(double[,] intensities, double[,] values, double[] medians, string[] xAxis,
        string[] yAxis, string[] wellIds, string[] plateIds, string[]? sampleQcs = null, bool signatureGrayscale = false) {
        this.signatureGrayscale = signatureGrayscale;
        Intensities = intensities;
        Values = values;
        Medians = medians;
        XAxis = xAxis;
        YAxis = yAxis;
        WellIds = wellIds;
        PlateIds = plateIds;
        // When no sample QCs are given, an array of nulls the length of WellIds is used, so it
        // indexes like the other per-well arrays.
        SampleQcs = sampleQcs ?? new string[wellIds.Length];
    }

    public double[,] Intensities { get; } //For heatmap

    public double[,] Values { get; } //For tooltip
    public double[] Medians { get; }
    public string[] XAxis { get; }
    public string[] YAxis { get; }
    public string[] WellIds { get; }
    public string[] PlateIds { get; }
    public string[] SampleQcs { get; }

    //If signature heatmap set to true
    public bool SignatureGrayscale => signatureGrayscale;
}
