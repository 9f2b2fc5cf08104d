/*
 * Reports sample IDs that collide across plates. It keeps the affected plate IDs for callers and
 * lists them in the message, one per line. The second constructor also names the run unit whose
 * import could not go on.
 */
using System.Collections.Generic;
using System.Linq;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project
{
    public class DuplicateSampleException : ProjectException
    {
        /// <summary>
        /// Holds the very set passed to the constructor, so later changes to that set show here.
        /// </summary>
        public HashSet<PlateId> AffectedPlateLayouts { get; }

        public DuplicateSampleException(HashSet<PlateId> affectedPlates)
            : base($"Duplicate sample IDs found between the following plates:\n\n{string.Join('\n', affectedPlates)}")
        {
            AffectedPlateLayouts = affectedPlates;
        }

        public DuplicateSampleException(HashSet<PlateId> affectedPlates, RunUnitId runUnitId) :
            base(
                $"Duplicate sample IDs found between the following plates:\n\n{string.Join('\n', affectedPlates)}\n\nUnable to proceed with import of run unit {runUnitId}"
            )
        {
            AffectedPlateLayouts = affectedPlates;
        }
    }
}
