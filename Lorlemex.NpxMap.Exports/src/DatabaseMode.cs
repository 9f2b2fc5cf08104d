/*
 * Chooses an in-memory or file-backed database, written in JSON by member name.
 */
using System.Text.Json.Serialization;
using DuckDB.NET.Data;

namespace Lorlemex.NpxMap.Exports;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum DatabaseMode
{
    Memory,
    File
}
