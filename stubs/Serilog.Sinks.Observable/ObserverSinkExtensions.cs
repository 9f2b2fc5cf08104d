// Stand-in for the Serilog.Sinks.Observable package (not served here), written for this project
// from its one caller: LoggerExtensions.ToObserver in 003 calls WriteTo.Observers and subscribes
// to the observable it is handed.
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Serilog;

public static class ObserverSinkExtensions
{
    /// <summary>
    /// Writes every log event to an observable; <paramref name="configure"/> receives it once, to
    /// subscribe to it.
    /// </summary>
    public static LoggerConfiguration Observers(this LoggerSinkConfiguration sinkConfiguration,
        Action<IObservable<LogEvent>> configure)
    {
        var sink = new ObservableSink();
        configure(sink);
        return sinkConfiguration.Sink(sink);
    }

    private sealed class ObservableSink : ILogEventSink, IObservable<LogEvent>
    {
        private readonly object _lock = new();
        private readonly List<IObserver<LogEvent>> _observers = [];

        public IDisposable Subscribe(IObserver<LogEvent> observer)
        {
            lock (_lock) _observers.Add(observer);
            return new Unsubscriber(this, observer);
        }

        public void Emit(LogEvent logEvent)
        {
            IObserver<LogEvent>[] observers;
            lock (_lock) observers = [.. _observers];
            foreach (var observer in observers) observer.OnNext(logEvent);
        }

        private sealed class Unsubscriber(ObservableSink sink, IObserver<LogEvent> observer) : IDisposable
        {
            public void Dispose()
            {
                lock (sink._lock) sink._observers.Remove(observer);
            }
        }
    }
}
