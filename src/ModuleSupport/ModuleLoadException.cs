using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ModuleSupport
{
    /// <summary>
    /// An internal exception class that indicates that a failure occurred while
    /// loading a C++ module in the runtime.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        /// <summary>
        /// Indicates that a nested exception occurred after the primary exception
        /// that caused the C++ module to fail to load.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        /// <summary>
        /// Instantiates a new instance of the <see cref="ModuleLoadException" /> exception class from serialized data.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> holding the serialized instance.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext" /> of the serialized instance.</param>
        protected ModuleLoadException(SerializationInfo info, StreamingContext context): base(info, context)
        {
        }

        /// <summary>
        /// Instantiates a new instance of the <see cref="ModuleLoadException" /> exception class.
        /// </summary>
        /// <param name="message">The message describing the cause of the failure while trying to load a C++ module.</param>
        /// <param name="innerException">The exception that caused the failure while trying to load a C++ module.</param>
        public ModuleLoadException(string message, Exception innerException): base(message, innerException)
        {
        }

        /// <summary>
        /// Instantiates a new instance of the <see cref="ModuleLoadException" /> exception class.
        /// </summary>
        /// <param name="message">The message describing the cause of the failure while trying to load a C++ module.</param>
        public ModuleLoadException(string message): base(message)
        {
        }
    }
}
