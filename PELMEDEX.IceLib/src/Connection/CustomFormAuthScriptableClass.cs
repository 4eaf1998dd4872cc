namespace PELMEDEX.IceLib.Connection
{
    using System;
    using System.Runtime.InteropServices;

    using PELMEDEX.IceLib.Connection.Internal;

    /// <summary>
    /// Class to encapsulate scripting from the web-based auth customization.
    /// </summary>
    [ComVisible(true)]
    public class CustomFormAuthScriptableClass
    {
        /// <summary>
        /// This is invoked once for each completion the script reports; nothing here stops it from
        /// being called more than once.
        /// </summary>
        private readonly Action<SingleSignOnCompleteData> _Callback;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomFormAuthScriptableClass"/> class.
        /// </summary>
        /// <param name="callback">Callback to handle the completion of single sign on.</param>
        internal CustomFormAuthScriptableClass(Action<SingleSignOnCompleteData> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            _Callback = callback;
        }

        /// <summary>
        /// Indicates to .NET that the client side login credentials have been acquired.
        /// </summary>
        /// <param name="singleSignOnCompleteJson">A JSON-serialized SingleSignOnCompleteData object.</param>
        public void SingleSignOnComplete(string singleSignOnCompleteJson)
        {
            SingleSignOnCompleteData singleSignOnCompleteData;
            try
            {
                singleSignOnCompleteData = SingleSignOnCompleteData.Deserialize(singleSignOnCompleteJson);
            }
            catch (Exception e)
            {
                // A payload that cannot be parsed still reaches the callback, carrying the
                // exception message as ErrorMessage, so the caller always hears back.
                singleSignOnCompleteData = new SingleSignOnCompleteData { ErrorMessage = e.Message };
            }

            SingleSignOnCompleteImpl(singleSignOnCompleteData);
        }

        internal void SingleSignOnCompleteImpl(SingleSignOnCompleteData singleSignOnCompleteData)
        {
            // The callback runs before the close request, so its data is handled while the browser
            // is still open. If the callback throws, the close request is never raised.
            this._Callback(singleSignOnCompleteData);
            this.RequestBrowserClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Represents a method that handles the requesting of the browser to close.
        /// </summary>
        public event EventHandler RequestBrowserClose;
    }
}
