using System;

namespace PELMEDEX.IceLib.Interactions.Internal.Attributes
{
    /// <summary>
    /// Names the service method that a typed request or event stands for, with its call settings
    /// (timeouts in milliseconds, the lowest stream version that has the method).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class ICWSMethodAttribute : Attribute
    {
        private readonly string _MethodName;

        public ICWSMethodAttribute(string methodName)
        {
            _MethodName = methodName;
        }

        public string MethodName
        {
            get { return _MethodName; }
        }

        /// <summary>True if the timeout may be changed by configuration.</summary>
        public bool ConfigurableTimeout { get; set; }

        public int DefaultTimeout { get; set; }

        public int DefaultBatchItemTimeout { get; set; }

        /// <summary>True if the message carries only data and expects no response.</summary>
        public bool DataOnly { get; set; }

        public bool IsEvent { get; set; }

        public int MinimumSupportedStreamVersion { get; set; }
    }

    /// <summary>
    /// Ties a typed response to the service method (see <see cref="ICWSMethodAttribute"/>) that it answers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class ICWSResponseAttribute : Attribute
    {
        private readonly string _MethodName;

        public ICWSResponseAttribute(string methodName)
        {
            _MethodName = methodName;
        }

        public string MethodName
        {
            get { return _MethodName; }
        }
    }
}
