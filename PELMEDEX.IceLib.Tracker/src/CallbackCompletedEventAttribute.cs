using System;

namespace PELMEDEX.IceLib.Tracker
{
    /// <summary>
    /// Names the completed-event arguments that an asynchronous method hands to its callback.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    internal sealed class CallbackCompletedEventAttribute : Attribute
    {
        private readonly string _EventArgsTypeName;

        public CallbackCompletedEventAttribute(string eventArgsTypeName)
        {
            _EventArgsTypeName = eventArgsTypeName;
        }
    }
}
