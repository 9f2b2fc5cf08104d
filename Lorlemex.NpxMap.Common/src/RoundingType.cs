namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Rounding rule of a rounding operation: half away from zero (ROUND) or half to even (ROUND_EVEN).
/// </summary>
public enum RoundingType
{
    Common,
    BankersRounding
}
