using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

namespace Lorlemex.Verity.Controls.ViewModels;

public partial class ToasterViewModel : ObservableObject,
    IRecipient<ToastMessage>
{
    /// <summary>
    /// Assigns through the generated property, so ToastMessages is never null after construction.
    /// </summary>
    public ToasterViewModel()
    {
        ToastMessages = [];
        CloseButtonCommand = new RelayCommand<ToastMessage>(CloseToast);
    }

    public IRelayCommand CloseButtonCommand { get; }

    [ObservableProperty]
    private ObservableCollection<ToastMessage> _toastMessages;

    /// <summary>
    /// A null parameter, such as from a command invoked without one, is ignored.
    /// </summary>
    public static void CloseToast(ToastMessage toastToClose)
    {
        if (toastToClose != null)
        {
            toastToClose.ToastVisible = false;
            Task.Delay(300).ContinueWith(t => toastToClose.ToastVisible = false);
        }
    }

    /// <summary>
    /// Colours are set before the toast enters the collection, so any view bound to it sees them
    /// from the start.
    /// </summary>
    public void Receive(ToastMessage toast)
    {
        (var backgroundColor, var titleColor) = GetToastColors(toast.ToastType);

        toast.BackgroundColor = backgroundColor;
        toast.TitleColor = titleColor;

        ToastMessages.Add(toast);
    }

    private static (Color BackgroundColor, Color TitleColor) GetToastColors(ToastType toastType)
    {
        // Any other ToastType falls back to white for both background and title.
        return toastType switch
        {
            ToastType.Information => ((Color)Colors.InformationToastBackgroundColor,
                (Color)Colors.InformationToastTitleColor),
            ToastType.Success => ((Color)Colors.SuccessToastBackgroundColor,
                (Color)Colors.SuccessToastTitleColor),
            ToastType.Warning => ((Color)Colors.WarningToastBackgroundColor,
                (Color)Colors.WarningToastTitleColor),
            ToastType.Error => ((Color)Colors.ErrorToastBackgroundColor,
                (Color)Colors.ErrorToastTitleColor),
            _ => (Colors.White, Colors.White)
        };
    }
}
