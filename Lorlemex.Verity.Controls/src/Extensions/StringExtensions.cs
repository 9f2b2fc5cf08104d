/*
 * Opens a URL with the operating system's default handler by choosing a launcher per platform: the
 * Windows shell, xdg-open on Linux, open on macOS. On any other platform the call does nothing.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Lorlemex.Verity.Controls.Extensions;

public static class StringExtensions
{
    public static void OpenUrl(this string url)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // UseShellExecute lets the shell resolve the URL to its registered handler instead of
            // trying to run it as an executable.
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            return;
        }
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            Process.Start("xdg-open", url);
            return;
        }
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            Process.Start("open", url);
        }
    }
}
