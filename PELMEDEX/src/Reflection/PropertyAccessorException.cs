/*
 * An exception type named for property-accessor errors; it adds no members and offers the usual
 * constructors: empty, message, message with inner exception, and the protected one used for
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace PELMEDEX.Reflection
{
    [Serializable]
    public class PropertyAccessorException : Exception
    {
        public PropertyAccessorException()
            : base()
        {
        }

        public PropertyAccessorException(String message)
            : base(message)
        {
        }

        public PropertyAccessorException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Together with [Serializable], lets formatter-based serialization rebuild the exception
        /// from stored data.
        /// </summary>
        protected PropertyAccessorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
