/*
 * Defines an ExploreException subtype, so a catch on ExploreException or System.Exception also
 * catches instances of it.
 */
namespace Lorlemex.NpxMap.Common
{
    public class NgsRunParseException : ExploreException
    {
        public NgsRunParseException() { }

        public NgsRunParseException(string message) : base(message) { }

        public NgsRunParseException(string message, System.Exception inner) : base (message, inner) { }
    }
}
