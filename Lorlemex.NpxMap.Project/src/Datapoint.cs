/*
 * Value key pairing a SampleId with a DarId, so two datapoints are equal only when both parts
 * match.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Project;

internal struct Datapoint
{
    public SampleId SampleId { get; set; }
    public DarId DarId { get; set; }

    public override bool Equals(object? obj)
    {
        if (obj is Datapoint o)
        {
            return this.SampleId == o.SampleId && this.DarId == o.DarId;
        }
        else
        {
            return false;
        }
    }

    public override int GetHashCode()
    {
        // Hashes the same two fields that Equals compares, so equal datapoints land together in
        // dictionaries and sets.
        return HashCode.Combine(this.SampleId, this.DarId);
    }
}
