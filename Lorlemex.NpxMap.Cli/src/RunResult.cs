/*
 * Pairs one flowcell identifier with a list of DAR identifiers.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Json.Schema.Generation;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// Record equality compares DarIds by list reference, not by its contents.
/// </summary>
public record RunResult(string FlowcellId, List<string> DarIds);
