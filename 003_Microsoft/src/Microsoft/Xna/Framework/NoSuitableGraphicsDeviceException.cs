/*
 * An exception type whose only constructor passes a message and an inner exception directly to
 * Exception.
 */
using System;

namespace Microsoft.Xna.Framework
{
    public class NoSuitableGraphicsDeviceException : Exception
    {
        public NoSuitableGraphicsDeviceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
