/*
 * Serves as the common base of the other exception types here, and derives directly from
 * System.Exception.
 */
namespace Lorlemex.NpxMap.Common
{
    public class ExploreException : System.Exception
    {
        public ExploreException() { }

        public ExploreException(string message) : base(message) { }

        public ExploreException(string message, System.Exception inner) : base (message, inner) { }
    }
}
