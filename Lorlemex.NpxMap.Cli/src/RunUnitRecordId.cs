/*
 * Identifies a record by a DarId paired with a PlateId, giving value equality and a matching hash
 * over both parts so two instances with the same pair compare equal.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public readonly struct RunUnitRecordId
{
    public DarId DarId { get; init; }
    public PlateId PlateId { get; init; }

    public RunUnitRecordId(DarId darId, PlateId plateId)
    {
        DarId = darId;
        PlateId = plateId;
    }

    public bool Equals(RunUnitRecordId other)
    {
        return DarId.Equals(other.DarId) && PlateId.Equals(other.PlateId);
    }

    public override bool Equals(object? obj)
    {
        return obj is RunUnitRecordId other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Combines both parts, so values that are equal under Equals always hash alike.
        return HashCode.Combine(DarId, PlateId);
    }

    public static bool operator ==(RunUnitRecordId left, RunUnitRecordId right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(RunUnitRecordId left, RunUnitRecordId right)
    {
        // Defined through == so the two operators can never disagree.
        return !(left == right);
    }

}
