// Stand-in for the CliFx library, written for this project (CliFx is not served here).
using System.Text;

namespace CliFx.Infrastructure;

/// <summary>
/// The console a command writes to.
/// </summary>
public interface IConsole
{
    StreamWriter Output { get; }

    StreamWriter Error { get; }

    /// <summary>
    /// Returns a token that is cancelled on the first Ctrl+C; a second Ctrl+C ends the process.
    /// </summary>
    CancellationToken RegisterCancellationHandler();
}

/// <summary>
/// The process console: UTF-8 (no BOM) writers over stdout and stderr that flush on every write
/// and stay usable after a command disposes them.
/// </summary>
internal sealed class SystemConsole : IConsole
{
    private CancellationTokenSource? _cancellation;

    public StreamWriter Output { get; } = Open(Console.OpenStandardOutput());

    public StreamWriter Error { get; } = Open(Console.OpenStandardError());

    public CancellationToken RegisterCancellationHandler()
    {
        if (_cancellation == null)
        {
            CancellationTokenSource cancellation = _cancellation = new CancellationTokenSource();
            Console.CancelKeyPress += (_, e) =>
            {
                if (cancellation.IsCancellationRequested)
                    return;
                e.Cancel = true;
                cancellation.Cancel();
            };
        }

        return _cancellation.Token;
    }

    private static StreamWriter Open(Stream stream) => new KeepOpenWriter(stream) { AutoFlush = true };

    /// <summary>
    /// Flushes instead of closing on Dispose, so the writer stays usable for the writes that
    /// follow a command that disposed it.
    /// </summary>
    private sealed class KeepOpenWriter(Stream stream) : StreamWriter(stream, new UTF8Encoding(false))
    {
        protected override void Dispose(bool disposing) => Flush();
    }
}
