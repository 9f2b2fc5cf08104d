/*
 * Collects Parquet key/value metadata and renders it as a DuckDB KV_METADATA clause made of
 * single-quoted literals.
 */
using System.Text;

namespace Lorlemex.NpxMap.Exports;

public class ParquetMetadata : Dictionary<string, string>
{
    public string ToKvMetadataString()
    {
        var sb = new StringBuilder("KV_METADATA {");

        foreach (var (key, value) in this)
        {
            sb.Append($"{QuoteLiteral(key)}: {QuoteLiteral(value)},");
        }

        sb.Append("}");
        return sb.ToString();
    }

    /// <summary>
    /// Doubling single quotes keeps text intact, e.g. key Note with value it's renders as 'Note':
    /// 'it''s',.
    /// </summary>
    private static string QuoteLiteral(string text) => "'" + text.Replace("'", "''") + "'";
}
