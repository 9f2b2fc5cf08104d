/*
 * Wraps a sample matrix name that is checked when it is built. The constructor runs IsInvalid and
 * throws ExploreValidationException with its reason, so a built instance always holds non-blank
 * text of at most 100 characters.
 */
using System.Diagnostics.CodeAnalysis;
using Google.Protobuf.WellKnownTypes;

namespace Lorlemex.NpxMap.Common;

public readonly struct SampleMatrix : IStringType
{
    #region Constants

    public const int MaxLength = 100;

    #endregion

    public string Value { get; }

    #region Constructor and methods

    public SampleMatrix(string sampleMatrix)
    {
        if (IsInvalid(sampleMatrix, out var reason)) throw new ExploreValidationException(reason);

        Value = sampleMatrix;
    }

    public override string ToString()
    {
        return Value;
    }

    /// <summary>
    /// Lets callers test text without catching an exception. Blank text is rejected before the
    /// length check, exactly 100 characters passes, and reason is set whenever true is returned.
    /// </summary>
    public static bool IsInvalid(string sampleMatrix, [NotNullWhen(true)] out string? reason)
    {
        reason = null;
        if (string.IsNullOrWhiteSpace(sampleMatrix))
        {
            reason = "Sample matrix cannot be empty";
        }
        else if (sampleMatrix.Length > MaxLength)
        {
            reason = $"Sample Matrix cannot be longer than {MaxLength} characters";
        }
        else
        {
            return false;
        }

        return true;
    }

    #endregion
}
