/*
 * Benchmark that loads the project SaveLargeProject writes and reads the data of every run unit
 * once, discarding the results.
 */
using Lorlemex.NpxMap.Project;

namespace Lorlemex.NpxMap.Cli;

public class LoadLargeProject : IBenchmark
{
    private ProjectFactory _projectFactory;
    public LoadLargeProject(ProjectFactory projectFactory)
    {
        _projectFactory = projectFactory;
    }

    private static readonly string _path = "./Benchmark/SaveLargeProject";
    public void Run()
    {
        var loadProject = _projectFactory.Load(_path);
        foreach (var id in loadProject.RunUnits().Select(x => x.Id))
        {
            // The result is unused. The call is made only to force the read.
            loadProject.GetRunUnitData(id);
        }
    }
}
