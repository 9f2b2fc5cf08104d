namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// The names that "benchmark run" accepts.
/// </summary>
public enum Benchmark
{
    SaveLargeProject,
    LoadLargeProject,
    ExportFiles
}

/// <summary>
/// A benchmark that BenchmarkRunCommand runs.
/// </summary>
public interface IBenchmark
{
    void Run();
}
