/*
 * A ProjectException subtype whose constructors are internal, so code outside this assembly can
 * catch it but never create it.
 */
using System;
namespace Lorlemex.NpxMap.Project;

public class CheckSumValidationException : ProjectException
{
    internal CheckSumValidationException() {}
    
    internal CheckSumValidationException(string message) 
        : base(message)
    {
    }
    
    internal CheckSumValidationException(string message, Exception inner) 
        : base(message, inner)
    {
    }
}
