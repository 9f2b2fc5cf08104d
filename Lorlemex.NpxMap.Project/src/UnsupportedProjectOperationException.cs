/*
 * A ProjectException subtype with public constructors, so any code can raise it; each forwards its
 * message and inner exception to the base.
 */
using System;
namespace Lorlemex.NpxMap.Project;

public class UnsupportedProjectOperationException : ProjectException
{
    public UnsupportedProjectOperationException() :base()
    {
        
    }
    
    public UnsupportedProjectOperationException(string message) 
        : base(message)
    {
    }
    
    public UnsupportedProjectOperationException(string message, Exception inner) 
        : base(message, inner)
    {
    }
}
