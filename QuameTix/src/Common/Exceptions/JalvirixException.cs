using System;

namespace QuameTix.Common.Exceptions
{
    /// <summary>
    /// An error of the program itself, optionally wrapping the exception that caused it.
    /// </summary>
    public class JalvirixException : Exception
    {
        public JalvirixException(string message) : base(message)
        {
        }

        public JalvirixException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
