/*
 * Wraps a barcode string that must be one ASCII letter followed by exactly four digits. The
 * constructor throws PreProcessingException for any other text, while TryParse and
 * TryGetBarcodeFromFilename return false instead. Equality, the operators and hashing all compare
 * only the wrapped string, and the comparison is case-sensitive.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using Lorlemex.NpxMap.PreProcessing;

// ReSharper disable once UseRawString - generated regex uses non raw strings
public readonly partial struct UltimaBarcodeId : IEquatable<UltimaBarcodeId>
{
    [GeneratedRegex("^[A-Za-z][0-9]{4}$")]
    private static partial Regex Regex();
    public string Value { get; }

    public UltimaBarcodeId(string barcode)
    {
        if (!Regex().Match(barcode).Success) throw new PreProcessingException($"Invalid ultima barcode: {barcode}");
        Value = barcode;
    }

    public static bool TryParse(string barcode, [NotNullWhen(true)] out UltimaBarcodeId? barcodeId)
    {
        barcodeId = null;
        if (!Regex().Match(barcode).Success) return false;
        // The pattern has just matched, so this constructor call will not throw.
        barcodeId = new UltimaBarcodeId(barcode);
        return true;
    }

    public static bool TryGetBarcodeFromFilename(string filename, [NotNullWhen(true)] out UltimaBarcodeId? barcode)
    {
        var result = filename.Split('-');
        // Only the text before the first hyphen is tested, so "A1234-run.txt" yields "A1234". A
        // name with no hyphen is tested whole.
        return TryParse(result[0], out barcode);
    }

    public override string ToString()
    {
        return Value;
    }

    public bool Equals(UltimaBarcodeId other)
    {
        return Value == other.Value;
    }

    public override bool Equals(object? obj)
    {
        return obj is UltimaBarcodeId other && Equals(other);
    }

    public static bool operator ==(UltimaBarcodeId left, UltimaBarcodeId right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(UltimaBarcodeId left, UltimaBarcodeId right)
    {
        return !left.Equals(right);
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }
}
