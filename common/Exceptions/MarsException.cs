/*
 * An exception type for Mars code that carries only a message.
 */
using System;

namespace Mars.Common.Exceptions
{
    public class MarsException : Exception
    {
        public MarsException(string message) : base(message) { }
    }
}
