using System;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	
	/// <summary>
	/// Arguments passed to the the FaxMonitorUpdate EventHandler.
	/// </summary>
    public class FaxMonitorUpdateEventArgs : EventArgs
    {
		/// <summary>
		/// Constructs FaxMonitorUpdateEventArgs
		/// </summary>
		/// <param name="faxStatus">The FaxStatus being passed to the event.</param>
		public FaxMonitorUpdateEventArgs ( FaxStatus faxStatus )
		{
			// A null status is rejected here, so handlers can read FaxStatus without a null check.
			Guard.ArgumentNotNull ( faxStatus, "faxStatus" );
			_FaxStatus = faxStatus;
		}

		/// <summary>
		/// The FaxStatus that is being passed to the event.
		/// </summary>
        public FaxStatus FaxStatus
        {
            get
            {
                return _FaxStatus;
            }
        }
		private readonly	FaxStatus	_FaxStatus;
	}
}
