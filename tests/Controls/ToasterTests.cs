/*
 * Tests of the toast queue in ToasterViewModel and of the Toaster control that feeds it. Messages
 * arrive through Receive or the default weak-reference messenger. The queue keeps at most
 * MaximumNumberOfToasts by dropping the oldest. Toasts expire after ToasterDuration unless marked
 * as pointer-over, and values set on Toaster's styled properties must reach its view model. Each
 * test disposes the view model it created.
 */
using Avalonia.Headless.XUnit;
using CommunityToolkit.Mvvm.Messaging;
using Lorlemex.Verity.Controls;
using Lorlemex.Verity.Controls.ViewModels;

namespace Lorlemex.NpxMap.Tests.Controls;

public class ToasterTests
{
    [AvaloniaFact]
    public void QueueDropsTheOldestBeyondTheLimit()
    {
        var toaster = new ToasterViewModel { MaximumNumberOfToasts = 3 };

        foreach (var body in new[] { "1", "2", "3", "4", "5" })
        {
            toaster.Receive(new ToastMessage(body, AlertType.Neutral));
        }

        // With a limit of 3, the five messages leave only the last three, in arrival order.
        Assert.Equal(["3", "4", "5"], toaster.ToastMessages.Select(t => t.Body));

        // Remove is called on the toast itself and still takes it out of the view model's list.
        toaster.ToastMessages[0].Remove();
        Assert.Equal(["4", "5"], toaster.ToastMessages.Select(t => t.Body));
        toaster.Dispose();
    }

    [AvaloniaFact]
    public void MessengerDeliversToasts()
    {
        var toaster = new ToasterViewModel();

        // Nothing links this send to the new view model except its own registration with the
        // default messenger.
        WeakReferenceMessenger.Default.Send(new ToastMessage("Saved", AlertType.Success));

        Assert.Contains(toaster.ToastMessages, t => t.Body == "Saved");
        toaster.Dispose();
    }

    [AvaloniaFact]
    public async Task ToastsExpireUnlessThePointerIsOverThem()
    {
        var toaster = new ToasterViewModel { ToasterDuration = 100 };
        var hovered = new ToastMessage("hovered", AlertType.Warning);
        toaster.Receive(hovered);
        toaster.Receive(new ToastMessage("left alone", AlertType.Warning));
        // The hovered toast must outlive its 100 ms duration, while the other one expires within
        // the 1.5 second wait.
        toaster.SetPointerover(hovered.Id);

        await Task.Delay(1500);
        Assert.Equal([hovered], toaster.ToastMessages);

        // Leaving the toast does not remove it at once; it expires only after a later wait.
        toaster.SetPointerExited(hovered.Id);
        Assert.Single(toaster.ToastMessages);
        await Task.Delay(1500);
        Assert.Empty(toaster.ToastMessages);
        toaster.Dispose();
    }

    [AvaloniaFact]
    public void ToasterHandsItsPropertiesToItsViewModel()
    {
        // XAML attributes, bindings and styles set the property, not the CLR setter
        var toaster = new Toaster();
        toaster.SetValue(Toaster.MaximumNumberOfToastsProperty, 3);
        toaster.SetValue(Toaster.ToasterDurationProperty, 30000);

        // The view model is found as the control's DataContext, and both values must have reached
        // it.
        var viewModel = Assert.IsType<ToasterViewModel>(toaster.DataContext);
        Assert.Equal((3, 30000), (viewModel.MaximumNumberOfToasts, viewModel.ToasterDuration));
        viewModel.Dispose();
    }

    [Theory]
    [InlineData(AlertType.Neutral, null, "Info")]
    [InlineData(AlertType.Success, "Done", "Done")]
    public void TitleFallsBackToTheSeverity(AlertType type, string? title, string expected)
    {
        // The null-forgiving operator lets null pass; a null title falls back to the severity's
        // label, Info for Neutral, while a given title is kept.
        Assert.Equal(expected, new ToastMessage("body", type, title!).Title);
    }
}
