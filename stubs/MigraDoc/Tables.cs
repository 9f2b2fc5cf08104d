// Adapter for 005 (MigraDoc 6 is not served): the namespace MigraDoc.DocumentObjectModel.Tables.
// MigraDocCore's table types serve 005 as they are (imported by 005's project file), so nothing
// is handed on here; the namespace only has to exist for 005's using line.
namespace MigraDoc.DocumentObjectModel.Tables;

internal static class TablesNamespace
{
}
