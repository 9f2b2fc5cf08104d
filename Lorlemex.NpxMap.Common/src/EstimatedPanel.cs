namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Panel estimated from the npx csv file, enum <see cref="Panel"/>
/// </summary>
public struct EstimatedPanel : IStringType
{
    /// <summary>
    /// Can not estimate the panel
    /// </summary>
    public const string NA = "NA";

    /// <summary>
    /// The raw string value
    /// </summary>
    public string Value { get; private set; }

    /// <summary>
    /// Creates an instance with NA
    /// </summary>
    public EstimatedPanel()
    {
        // The parameterless constructor marks the panel as not available, so default instances
        // report NA instead of a null Value.
        Value = NA;
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="EstimatedPanel"/> struct.
    /// </summary>
    /// <param name="estimatedPanel">the run unit type</param>
    public EstimatedPanel(string estimatedPanel)
    {
        if (estimatedPanel.Length > 50)
        {
            throw new ExploreValidationException(
                $"Unexpectedly long estimated run unit type {estimatedPanel}");
        }

        if (estimatedPanel.Length < 1)
        {
            throw new ExploreValidationException($"Unexpectedly empty estimated run unit type {estimatedPanel}");
        }

        // Spaces become underscores so names can match Panel enum member names, for example
        // "Target 96" becomes "Target_96".
        Value = estimatedPanel.Replace(" ", "_");
    }

    /// <summary>
    /// Converts estimated panel to enum
    /// </summary>
    /// <returns>The estimated panel converted to the Panel enum</returns>
    /// <exception cref="ExploreException">When estimated panel is NA or incompattible with the Panel enum</exception>
    public Panel ToPanel()
    {
        // NA is tested first, so it always throws even if Panel has a member named NA.
        if (!IsNotAvailable() && Enum.TryParse<Panel>(Value, out var panel))
        {
            return panel;
        }
        throw new ExploreException($"Can not convert estimated panel type {Value}");
    }

    /// <summary>
    /// True if compound could not be estimated
    /// </summary>
    /// <returns></returns>
    public bool IsNotAvailable()
    {
        // The comparison is ordinal and case sensitive, so "na" is not treated as NA.
        return Value.Equals(NA);
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        return Value.ToString();
    }
}
