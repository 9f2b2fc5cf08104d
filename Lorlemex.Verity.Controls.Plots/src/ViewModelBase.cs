/*
 * Common base that gives view models the toolkit's property-change notification through
 * ObservableObject.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Lorlemex.Verity.Controls.Plots;

public class ViewModelBase : ObservableObject
{
}
