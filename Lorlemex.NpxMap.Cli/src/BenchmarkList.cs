/*
 * Maps each Benchmark value to a benchmark built lazily, so only the ones whose Value is read are
 * constructed. Each call returns a new dictionary whose benchmarks share the given factory, panel
 * service and logger.
 */
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Project;

namespace Lorlemex.NpxMap.Cli;

public static class BenchmarkList
{
    public static Dictionary<Benchmark, Lazy<IBenchmark>> Benchmarks(ProjectFactory projectFactory, PanelService panelService, ILogger logger) =>
        new()
        {
            { Benchmark.SaveLargeProject, new Lazy<IBenchmark>(() => new SaveLargeProject(projectFactory, panelService)) },
            { Benchmark.LoadLargeProject,  new Lazy<IBenchmark>(() => new LoadLargeProject(projectFactory)) },
            { Benchmark.ExportFiles,  new Lazy<IBenchmark>(() => new ExportFiles(projectFactory, panelService, logger)) },
        };
}
