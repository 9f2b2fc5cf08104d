using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Json.More;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// This is a manual discriminated union
/// We create a temporary class that will use strong serialization to determine the type of what we're serializing
/// We keep the raw json in a field that will then be parsed once we figure out which type we're actually transforming
/// </summary>
public class OperationDto
{
    /// <summary>
    /// Deserialized first to pick which DTO type Data is parsed into.
    /// </summary>
    public required OperationType Type { get; set; }

    /// <summary>
    /// Raw operation payload, parsed later once Type is known.
    /// </summary>
    public required JsonNode Data { get; set; }
}
