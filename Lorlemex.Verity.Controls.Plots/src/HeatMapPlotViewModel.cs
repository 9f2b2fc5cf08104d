/*
 * Backs a heatmap plot view: it carries the HeatMapModel to draw and string fields, each starting
 * as "-", that describe one cell to the user. The toolkit generates a notifying property for each
 * [ObservableProperty] field, so updates refresh bound views.
 */
#nullable enable
using CommunityToolkit.Mvvm.ComponentModel;

namespace Lorlemex.Verity.Controls.Plots;

public partial class HeatMapPlotViewModel : ViewModelBase
{
    [ObservableProperty] private string plateId;

    [ObservableProperty] private string assay;

    [ObservableProperty] private string sampleId;

    [ObservableProperty] private string wellId;

    [ObservableProperty] private string deviation;

    [ObservableProperty] private string value;
    
    [ObservableProperty] private string sampleQc;
    
    [ObservableProperty] private bool showSampleQc;

    /// <summary>
    /// A plain field rather than an observable property, so replacing it raises no change
    /// notification.
    /// </summary>
    public HeatMapModel? HeatmapData;

    public HeatMapPlotViewModel(HeatMapModel heatmapModel, bool showSampleQc = false) {
        plateId = "-";
        assay = "-";
        sampleId = "-";
        wellId = "-";
        deviation = "-";
        value = "-";
        sampleQc = "-";
        this.showSampleQc = showSampleQc;
        HeatmapData = heatmapModel;
    }
}
