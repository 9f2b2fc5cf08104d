/*
 * Defines an error type derived from ExploreException, so handlers that catch that base class also
 * receive it.
 */
namespace Lorlemex.NpxMap.Common
{

    public class CountsException : ExploreException
    {
        public CountsException() { }

        public CountsException(string message) : base(message) { }

        public CountsException(string message, System.Exception inner) : base (message, inner) { }
    }
}
