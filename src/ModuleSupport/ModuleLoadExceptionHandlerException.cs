using System;
using System.Runtime.Serialization;
using System.Security;

namespace ModuleSupport
{
    /// <summary>
    /// An internal exception class that indicates that a failure occurred while
    /// attempting to handle a <see cref="ModuleLoadException" />.
    /// </summary>
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Placeholders are {0} type, {1} message, {2} primary (inner) exception and {3} nested
        /// exception. Their order must match the args array built in ToString.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private Exception nestedException;

        /// <summary>
        /// Gets or sets the nested exception that was thrown while trying to handle a <see cref="ModuleLoadException" />.
        /// </summary>
        public Exception NestedException
        {
            get
            {
                return this.nestedException;
            }

            set
            {
                this.nestedException = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleLoadExceptionHandlerException" /> class.
        /// </summary>
        /// <param name="message">The failure message.</param>
        /// <param name="innerException">The exception that caused the failure while trying to load a C++ module.</param>
        /// <param name="nestedException">The exception that occurred while trying to handle the <paramref name="innerException" />.</param>
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException): base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleLoadExceptionHandlerException" /> class from serialized data.
        /// </summary>
        /// <param name="info">The serialization information holding the serialized instance.</param>
        /// <param name="context">The streaming context of the serialized instance.</param>
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The key must match the name written in GetObjectData. SerializationInfo.GetValue
            // throws if the name is missing.
            this.NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));

            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Gets a string that represents the values of the current instance.
        /// </summary>
        /// <returns>
        /// Returns a string that represents <see cref="ModuleLoadExceptionHandlerException" />.
        /// </returns>
        public override string ToString()
        {
            string innerExceptionString;

            // A missing inner or nested exception becomes an empty string, so both marker pairs
            // always print. With no nested exception, that section reads "--- Start of nested
            // exception ---\n\n--- End of nested exception ---".
            if (base.InnerException != null)
            {
                innerExceptionString = base.InnerException.ToString();
            }
            else
            {
                innerExceptionString = string.Empty;
            }

            string nestedExceptionString;

            if (this.NestedException != null)
            {
                nestedExceptionString = this.NestedException.ToString();
            }
            else
            {
                nestedExceptionString = string.Empty;
            }

            // A null Message is replaced with an empty string, so string.Format never receives a
            // null argument.
            object[] args = new object[]
                                {
                                    this.GetType(),
                                    (this.Message == null) ? string.Empty : this.Message,
                                    (innerExceptionString == null) ? string.Empty : innerExceptionString,
                                    (nestedExceptionString == null) ? string.Empty : nestedExceptionString
                                };

            string retStr = string.Format(formatString, args);

            GC.KeepAlive(this);

            return retStr;
        }

        /// <summary>
        /// Gets serialization information with all of the data that is needed to
        /// reinstantiate this instance of <see cref="ModuleLoadExceptionHandlerException" />.
        /// </summary>
        /// <param name="info">The serialization information to fill.</param>
        /// <param name="context">The streaming context of the serialization.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call stores Message, InnerException and the other Exception fields. The
            // nested exception is added separately because the base class does not know about it.
            base.GetObjectData(info, context);

            info.AddValue("NestedException", this.NestedException, typeof(Exception));

            GC.KeepAlive(this);

            return;
        }
    }
}
