using System;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

namespace Lorlemex.Verity.Controls.ViewModels;

public partial class ToasterViewModel : ObservableRecipient, IRecipient<ToastMessage>, IDisposable
{
    /// <summary>
    /// Gets or sets a value indicating the duration of the toaster in milliseconds. The default value is 5000 millisecond.
    /// </summary>
    public int ToasterDuration { get; set; } = 5000;
    /// <summary>
    /// Gets or sets a value indicating the maximum number of simultaneously shown toasters. The default value is 6.
    /// </summary>
    public int MaximumNumberOfToasts { get; set; } = 6;
    private readonly DispatcherTimer _disTimer = new DispatcherTimer();
    [ObservableProperty] private ObservableCollection<ToastMessage> _toastMessages = [];

    /// <summary>
    /// Constructor setting the IsActive property for the ObservableRecipient. Setting up the internal dispatcher timer for emptying the Toasters collection.
    /// </summary>
    public ToasterViewModel()
    {
        // Activating the recipient registers Receive with the messenger, so ToastMessages sent
        // there arrive without further setup.
        IsActive = true;

        // Expiry is checked once a second, so with the default 5000 ms a toast goes between about
        // 5 and 6 seconds after its DateTime.
        _disTimer.Interval = TimeSpan.FromSeconds(1);
        _disTimer.Tick += DispatcherTimer_Tick;
        _disTimer.Start();
    }
    /// <summary>
    /// Handles the message and posts it to the Toasters collection, removing the oldest toasts when the maximum number is reached.
    /// </summary>
    /// <param name="message">Message directed to the <see cref="IRecipient{TMessage}"/></param>
    public void Receive(ToastMessage message)
    {
        message.SetToaster(this);

        // The oldest toast sits at index 0, so trimming from the front makes room for the new one
        // and keeps the newest.
        while (ToastMessages.Count >= MaximumNumberOfToasts)
        {
            ToastMessages.RemoveAt(0);
        }

        ToastMessages.Add(message);
    }
    /// <summary>
    /// Removes the object of T from the Toasters collection.
    /// </summary>
    /// <param name="message"></param>
    public void Remove(ToastMessage message) => ToastMessages.Remove(message);

    public void SetPointerover(Guid id)
    {
        // Unknown ids are ignored, e.g. a toast the timer has already removed.
        var msg = ToastMessages.FirstOrDefault(msg => msg.Id == id);
        if (msg == null) return;

        msg.Pointerover = true;
    }

    public void SetPointerExited(Guid id)
    {
        var msg = ToastMessages.FirstOrDefault(msg => msg.Id == id);
        if (msg == null) return;

        msg.Pointerover = false;
        // Restarting the clock on exit gives a full duration after hovering, not whatever was
        // left.
        msg.DateTime = DateTime.Now;
    }

    /// <summary>
    /// Dispatcher for removing any toast with an approved datetime variable. Unless the Bool for pointer over is set to true (user is interacting with the toaster).
    /// </summary>
    void DispatcherTimer_Tick(object? sender, EventArgs e)
    {
        if (ToastMessages.Count == 0) return;

        // ToList takes a snapshot because Remove changes the collection being enumerated. Hovered
        // toasts stay however old they are.
        foreach (var msg in ToastMessages.Where(message => message.DateTime.AddMilliseconds(ToasterDuration) < System.DateTime.Now && !message.Pointerover).ToList())
        {
            Remove(msg);
        }
    }

    /// <summary>
    /// Disposer for unsubscribing events due to cleanup operation
    /// </summary>
    public void Dispose()
    {
        if (_disTimer != null)
        {
            // Detaches the tick handler so ticks no longer reach this instance.
            _disTimer.Tick -= DispatcherTimer_Tick;
        }
    }
}
