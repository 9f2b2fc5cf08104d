namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// The filters of one filter operation; a row is kept only when it passes every filter.
/// </summary>
public class Filters : List<Filter>
{
    /// <summary>
    /// Condition matching the rows to delete, those failing any filter; with no filters it matches no row.
    /// </summary>
    public string ToQuery() =>
        Count == 0 ? "FALSE" : "NOT (" + string.Join(" AND ", this.Select(x => x.ToQuery())) + ")";
}
