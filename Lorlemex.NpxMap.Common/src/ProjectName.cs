using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Wrapper for creating valid project name
/// </summary>
public readonly partial struct ProjectName : IStringType
{
    /// <summary>
    /// The suffix is 6 characters, so Clone keeps at most 44 of the original characters.
    /// </summary>
    const string Suffix = "_CLONE";

    /// <summary>
    /// Max length (inclusive) of the project name, is because of windows path length limit
    /// </summary>
    public const int MaxLength = 50;

    /// <summary>
    /// Min length (inclusive) of the project name
    /// </summary>
    public const int MinLength = 3;

    /// <summary>
    /// The pattern allows an empty string, so length limits are enforced by the separate checks in
    /// IsInvalid, not by the regex.
    /// </summary>
    [GeneratedRegex(@"^[a-zA-Z0-9\-_]*$")]
    private static partial Regex IsProjectNameRegex();

    /// <summary>
    /// The project name
    /// </summary>
    public string Value { get; }

    /// <summary>
    /// Wraps and validates a project name so that it can be used in a strongly typed manner
    /// </summary>
    /// <exception cref="ExploreValidationException">When the string is invalid</exception>
    public ProjectName(string projectName)
    {
        if (IsInvalid(projectName, out var reason))
        {
            throw new ExploreValidationException(reason);
        }

        Value = projectName;
    }

    /// <summary>
    /// Adds suffix _CLONE and truncates the name if it is too long
    /// </summary>
    /// <returns>the cloned version of this instance of ProjectName</returns>
    /// <exception cref="ExploreValidationException"></exception>
    public ProjectName Clone()
    {
        // Truncating to MaxLength minus the suffix length keeps the result at 50 or fewer; for
        // example a 50-character name becomes its first 44 characters plus "_CLONE". The result is
        // validated again by the constructor.
        return new ProjectName($"{Value.Truncate(MaxLength - Suffix.Length)}{Suffix}");
    }

    ///<inheritdoc cref="Object.ToString"/>
    public override string ToString()
    {
        return Value;
    }

    /// <summary>
    /// Default name
    /// </summary>
    /// <returns></returns>
    public static ProjectName CreateDefault()
    {
        // "New_Project" is 11 characters and uses only allowed characters, so it always passes
        // validation.
        return new ProjectName("New_Project");
    }

    /// <summary>
    /// Return true and a failure reason if the project name is invalid
    /// </summary>
    /// <param name="projectName">The object to test</param>
    /// <param name="reason">The string reason</param>
    /// <returns>true if project name is invalid</returns>
    public static bool IsInvalid(string projectName, [NotNullWhen(true)] out string? reason)
    {
        reason = null;
        // Checks run in order and stop at the first failure: empty, longer than 50, shorter than
        // 3, then characters outside letters, digits, '-' and '_'.
        if (string.IsNullOrWhiteSpace(projectName))
        {
            reason = "Project name cannot be empty";
        }
        else if (projectName.Length > MaxLength)
        {
            reason = $"Project name cannot be longer than {MaxLength} characters";
        }
        else if (projectName.Length < MinLength)
        {
            reason = $"Project name cannot be shorter than {MinLength} characters";
        }
        else if (!IsProjectNameRegex().Match(projectName).Success)
        {
            reason =
                "Project name can only contain english alphanumeric characters and special characters - and _";
        }
        else
        {
            return false;
        }

        return true;
    }
}
