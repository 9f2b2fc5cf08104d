using CommunityToolkit.Mvvm.ComponentModel;

namespace Lorlemex.Verity.Controls.ViewModels;

public partial class DashboardViewModel : ObservableObject
{
    /// <summary>
    /// Null until set; the generator adds change notification to DisplayedItems.
    /// </summary>
    [ObservableProperty]
    private string? _displayedItems;
}
