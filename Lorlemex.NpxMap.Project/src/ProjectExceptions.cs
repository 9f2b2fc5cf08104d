/*
 * Project errors for an unset file path, and for a run unit whose data or counts are missing,
 * named by its id.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

public class ProjectFilePathException() : ProjectException("Project file path has not been set");

public class RunUnitNotFoundException(RunUnitId id) : ProjectException($"Data for run unit with id {id} is missing");

public class CountsNotFoundException(RunUnitId id) : ProjectException($"Counts for run unit with id {id} is missing");
