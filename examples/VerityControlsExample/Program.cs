using Avalonia;
using Avalonia.Headless;
using Avalonia.Threading;

namespace Lorlemex.Verity.Controls.Example;

/// <summary>
/// Shows every group of the Verity controls in one window. With "--screenshot file.png" it draws the
/// window once without a display and saves it.
/// </summary>
public static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        if (args is ["--screenshot", var path])
        {
            AppBuilder.Configure<App>()
                .UseSkia()
                .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false })
                .WithInterFont()
                .SetupWithoutStarting();
            var window = new MainWindow();
            window.Show();
            Dispatcher.UIThread.RunJobs();
            window.CaptureRenderedFrame()!.Save(path);
            return;
        }

        AppBuilder.Configure<App>().UsePlatformDetect().WithInterFont().StartWithClassicDesktopLifetime(args);
    }
}
