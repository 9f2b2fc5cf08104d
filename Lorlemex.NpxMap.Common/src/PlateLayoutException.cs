/*
 * Defines another ExploreException subtype; its parameterless constructor leaves the message to
 * the default that System.Exception supplies.
 */
namespace Lorlemex.NpxMap.Common
{
    public class PlateLayoutException : ExploreException
    {
        public PlateLayoutException() { }

        public PlateLayoutException(string message) : base(message) { }

        public PlateLayoutException(string message, System.Exception inner) : base (message, inner) { }
    }
}
