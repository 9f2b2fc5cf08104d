/*
 * Defines an ExploreException subtype separate from PlateLayoutException, so callers can catch
 * either one without also catching the other.
 */
namespace Lorlemex.NpxMap.Common
{
    public class PlateLayoutImportException : ExploreException
    {
        public PlateLayoutImportException() { }

        public PlateLayoutImportException(string message) : base(message) { }

        public PlateLayoutImportException(string message, System.Exception inner) : base (message, inner) { }
    }
}
