using System;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing;

/// <summary>
/// Exception that is thrown when an error occurs in the Lorlemex.NpxMap.PreProcessing library that cannot be directly corrected by the user.
/// </summary>
public class PreProcessingException : ExploreException
{
    /// <summary>
    /// Default constructor.
    /// </summary>
    public PreProcessingException() : base()
    {
    }

    /// <summary>
    /// Constructor that takes a message.
    /// </summary>
    /// <param name="message">Describes the exception</param>
    public PreProcessingException(string message) : base(message)
    {
    }

    /// <summary>
    /// Constructor that takes both a message and an exceptions that was wrapped by this exception.
    /// </summary>
    /// <param name="message">Describes the exception</param>
    /// <param name="inner">The original exception that this exception was created from.</param>
    public PreProcessingException(string message, Exception inner) : base(message, inner)
    {
    }
}
