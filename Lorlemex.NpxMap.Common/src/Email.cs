using System.Diagnostics.CodeAnalysis;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Represents the email of a certain user.
/// Format is validated by <see cref="System.Net.Mail.MailAddress.TryCreate(string?,out System.Net.Mail.MailAddress?)"/> and maximum length
/// is <see cref="MaxLength"/> chars.
/// </summary>
public readonly struct Email : IStringType
{
    /// <summary>
    /// Max length (inclusive)
    /// </summary>
    const int MaxLength = 254;

    /// <summary>
    /// The email
    /// </summary>
    public string Value { get; }

    /// <summary>
    /// Wraps and validates an email string so that it can be used in a strongly typed manner
    /// </summary>
    /// <exception cref="ExploreValidationException">When the string is invalid</exception>
    public Email(string email)
    {
        if (IsInvalid(email, out var reason))
        {
            throw new ExploreValidationException(reason);
        }

        Value = email;
    }

    /// <summary>
    /// Returns the email.
    /// </summary>
    public override string ToString()
    {
        return Value;
    }

    /// <summary>
    /// Return true and a failure reason if the email is invalid
    /// </summary>
    /// <param name="email">The object to test</param>
    /// <param name="reason">The string reason</param>
    /// <returns>true if email is invalid</returns>
    public static bool IsInvalid(string email, [NotNullWhen(true)] out string? reason)
    {
        reason = null;
        // Empty or whitespace input is rejected before MailAddress.TryCreate is called, and an
        // empty reason is never produced.
        if (string.IsNullOrWhiteSpace(email))
        {
            reason = $"{nameof(Email)} cannot be empty";
        }
        else if (email.Length > MaxLength)
        {
            // The length limit is checked before parsing, so an overlong address is reported as
            // too long even if it would parse.
            reason = $"The email address cannot be longer than {MaxLength} characters";
        }
        else if (!System.Net.Mail.MailAddress.TryCreate(email, out _))
        {
            reason = "Invalid email address";
        }
        else
        {
            return false;
        }

        return true;
    }
}
