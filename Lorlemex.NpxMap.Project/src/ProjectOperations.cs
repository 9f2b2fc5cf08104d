/*
 * Defines project edits as command objects. Each operation captures its argument when it is
 * constructed and changes a given IExploreProject only when Apply is called. The base class stamps
 * every operation with a new Guid, a UTC creation time and a description built from the argument.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Project
{
    public abstract class ProjectOperationBase : IProjectOperation
    {
        public Guid Id { get; } = Guid.NewGuid();
        /// <summary>
        /// Set when the operation object is created, not when Apply runs, so an operation applied
        /// later still carries its creation time.
        /// </summary>
        public DateTime Timestamp { get; } = DateTime.UtcNow;
        public string Description { get; }

        /// <summary>
        /// Internal, so only code in this assembly can derive new operations.
        /// </summary>
        internal ProjectOperationBase(string description)
        {
            Description = description;
        }

        /// <summary>
        /// Each override changes the project passed in and keeps no reference to it, so one
        /// operation can be applied to several projects.
        /// </summary>
        public abstract void Apply(IExploreProject project);
    }

    public class SelectDarIdOperation : ProjectOperationBase
    {
        private readonly DarId _darId;

        public SelectDarIdOperation(DarId darId)
            : base($"Selected Data Analysis Reference ID {darId}")
        {
            _darId = darId;
        }

        public override void Apply(IExploreProject project)
        {
            project.SelectDarId(_darId);
        }
    }

    public class SetNormalizationTypeOperation : ProjectOperationBase
    {
        private readonly NormalizationType _normalizationType;

        public SetNormalizationTypeOperation(NormalizationType normalizationType)
            : base($"Changed project normalization type to {normalizationType}")
        {
            _normalizationType = normalizationType;
        }

        public override void Apply(IExploreProject project)
        {
            project.ProjectInformation.NormalizationType = _normalizationType;
        }
    }

    public class RemoveAnnotationsOperation : ProjectOperationBase
    {
        private readonly string _key;

        public RemoveAnnotationsOperation(string key)
            : base($"Removed {key} from project annotations")
        {
            _key = key;
        }

        public override void Apply(IExploreProject project)
        {
            project.ProjectInformation.Annotations.Remove(_key);
        }
    }

    public class RecalculateRunUnitOperation : ProjectOperationBase
    {
        private readonly RunUnitId _id;
        /// <summary>
        /// Stays null unless the plate-specific constructor was used; Apply chooses the
        /// recalculation overload by checking it.
        /// </summary>
        private readonly PlateId? _plateId;

        public RecalculateRunUnitOperation(RunUnit runUnit)
            : base($"Recalculated {runUnit}")
        {
            _id = runUnit.Id;
        }

        /// <summary>
        /// Builds the same description as the other constructor, so the plate does not appear in
        /// it.
        /// </summary>
        public RecalculateRunUnitOperation(RunUnit runUnit, PlateId plateId)
            : base($"Recalculated {runUnit}")
        {
            _id = runUnit.Id;
            _plateId = plateId;
        }

        public override void Apply(IExploreProject project)
        {
            if (_plateId.HasValue)
                project.RecalculateRunUnit(_id, _plateId ?? throw new InvalidOperationException("PlateId should not be null here"));
            else
                project.RecalculateRunUnit(_id);
        }
    }
}
