namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Registered with the JSON converters; no member of it is read or written by this program.
/// </summary>
public enum AgreementInfo
{
}
