/*
 * Represents a well on a 96-well plate of 8 rows (A to H) by 12 columns as a 1-based row-major
 * number from 1 to 96. It can be built from that number or from an id such as B3, and converted
 * back to the id. It also gives zero-based positions for row-major and column-major orderings, and
 * orders wells by their number.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Lorlemex.NpxMap.Common;

public readonly partial struct WellIndex : IIntegerType, IEquatable<WellIndex>, IComparable<WellIndex>
{
    internal static readonly List<string> HEADERS = ["A", "B", "C", "D", "E", "F", "G", "H"];

    public int Value { get; }

    /// <summary>
    /// Accepts rows A to H in either case and columns 1 to 12 only, so A0, A01 and A13 are
    /// rejected.
    /// </summary>
    [GeneratedRegex(@"^[A-Ha-h]([1-9]|(1[012]))$")]
    private static partial Regex Regex();

    public WellIndex(int wellIndex)
    {
        if (wellIndex is < 1 or > 96)
            throw new ExploreValidationException($"Value {wellIndex} is out of range [1; 96]");

        Value = wellIndex;
    }

    public WellIndex(string wellId)
    {
        if (!Regex().IsMatch(wellId))
            throw new ExploreValidationException($"Invalid format for well id: {wellId}");

        var row = char.ToUpper(wellId[0], CultureInfo.InvariantCulture) - 'A';
        var column = int.Parse(wellId.AsSpan(1), CultureInfo.InvariantCulture);
        // Row-major: B3 gives row 1 and column 3, so 1 * 12 + 3 = 15; H12 gives 7 * 12 + 12 = 96.
        Value = row * 12 + column;
    }

    public string WellId => GetWellId();

    public int SortedRowIndex()
    {
        // Zero-based position when wells are ordered row by row.
        return Value - 1;
    }

    public int SortedColumnIndex()
    {
        // Zero-based position when wells are ordered column by column: 15 (B3) gives 2 * 8 + 1 =
        // 17, after the 16 wells of columns 1 and 2 and then A3.
        return (Value - 1) % 12 * 8 + (Value - 1) / 12;
    }

    /// <summary>
    /// Provides the well id representation in the A1 to H12 plate format
    /// </summary>
    /// <returns> A1 to H12 </returns>
    private string GetWellId()
    {
        var rowLength = 12;
        var column = (Value - 1) % rowLength + 1; // col value from 1 to 12
        // Zero-based row used to index HEADERS; 15 gives row 1, so B3.
        var row = (Value - 1) / 12;
        var rowId = HEADERS[row];
        return $"{rowId}{column}";
    }

    public bool Equals(WellIndex other) => Value.Equals(other.Value);

    public override bool Equals([NotNullWhen(true)] object? obj) => obj is WellIndex them && Value.Equals(them.Value);

    public static bool operator ==(WellIndex o1, WellIndex o2) => o1.Value.Equals(o2.Value);
    public static bool operator !=(WellIndex o1, WellIndex o2) => !o1.Value.Equals(o2.Value);

    public int CompareTo(WellIndex other) => Value.CompareTo(other.Value);
    public override int GetHashCode() => Value.GetHashCode();
    /// <summary>
    /// Prints the number, not the A1-style id, which WellId gives.
    /// </summary>
    public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

    public static bool operator <(WellIndex left, WellIndex right) => left.CompareTo(right) < 0;
    public static bool operator <=(WellIndex left, WellIndex right) => left.CompareTo(right) <= 0;
    public static bool operator >(WellIndex left, WellIndex right) => left.CompareTo(right) > 0;
    public static bool operator >=(WellIndex left, WellIndex right) => left.CompareTo(right) >= 0;
}
