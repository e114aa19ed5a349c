using System;

namespace Utilities.ExceptionHelper
{
    /// <summary>
    /// Thrown where data that a part needs was not given (the name of the missing argument).
    /// </summary>
    public class DataEmptyException : ArgumentNullException
    {
        public DataEmptyException(string paramName) : base(paramName)
        {
        }
    }
}
