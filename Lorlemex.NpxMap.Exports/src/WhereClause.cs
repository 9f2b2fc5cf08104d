using System.Globalization;
using System.Text.RegularExpressions;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// A WHERE condition of the form "left operator right", e.g. "NPX &lt; 0.0" or "NPX &gt; Count", written into SQL as it
/// stands. The right operand is a null, a number, a quoted literal or a column name.
/// </summary>
public readonly record struct WhereClause
{
    private static readonly Regex ClausePattern = new(
        @"^\s*(?<left>.+?)\s*(?<operator><=|>=|<>|!=|==|=|<|>|\s(?:IS\s+NOT|IS|NOT\s+LIKE|LIKE)\s)\s*(?<right>.+?)\s*$",
        RegexOptions.IgnoreCase | RegexOptions.Singleline);

    public string Value { get; }

    public string RightOperand { get; }

    public RightOperandType RightOperandType { get; }

    public WhereClause(string clause)
    {
        var match = ClausePattern.Match(clause);
        if (!match.Success)
        {
            throw new ExploreValidationException($"Unable to parse WHERE clause \"{clause}\", expected <column> <operator> <value>");
        }

        Value = clause;
        RightOperand = match.Groups["right"].Value;
        RightOperandType = RightOperand switch
        {
            _ when RightOperand.Equals("NULL", StringComparison.OrdinalIgnoreCase) => RightOperandType.Null,
            _ when double.TryParse(RightOperand, NumberStyles.Float, CultureInfo.InvariantCulture, out _) => RightOperandType.Number,
            _ when RightOperand.StartsWith('\'') => RightOperandType.Literal,
            _ => RightOperandType.Column
        };
    }

    /// <summary>
    /// True when the right operand names a column.
    /// </summary>
    public bool TryGetRightColumnName(out ColumnName column)
    {
        column = new ColumnName(RightOperand);
        return RightOperandType == RightOperandType.Column;
    }

    public override string ToString() => Value;
}
