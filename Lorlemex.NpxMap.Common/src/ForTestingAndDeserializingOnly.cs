namespace Lorlemex.NpxMap.Common
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    ///     Attribute to mark constructors and methods which are explicitly meant for testing and serialization only, to avoid
    ///     ambiguity between different constructors.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method)]
    [SuppressMessage("Design", "CA1019:Define accessors for attribute arguments", Justification = "No need to re-expose the constructor arguments")]
    public class ForTestingAndDeserializingOnly
        : Attribute
    {
    }
}
