/*
 * Plain data record for a filter: column, filter type and values.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public record FilterDto(string Column, FilterType FilterType, List<string> Values);
