/*
 * Defines another ExploreException subtype whose constructors pass any message and inner exception
 * unchanged to the base class.
 */
namespace Lorlemex.NpxMap.Common
{
    public class ExploreValidationException : ExploreException
    {
        public ExploreValidationException() { }

        public ExploreValidationException(string message) : base(message) { }

        public ExploreValidationException(string message, System.Exception inner) : base (message, inner) { }
    }
}
