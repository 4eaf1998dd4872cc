using System;

#nullable enable

namespace PELMEDEX.IceLib.UnifiedMessaging 
{
	/// <summary>
	/// Contains all the notification information pertaining to a fax.
	/// </summary>
	public class FaxDeliveryNotification : ICloneable 
	{
		private bool _NotifyOnSuccess;
		private bool _NotifyOnFailure;
		private string _NotifyEmail = String.Empty;
		private string _FailureEmail = String.Empty;

		/// <summary>
		/// Constructs an instance of the FaxDeliveryNotification class. 
		/// </summary>
		public FaxDeliveryNotification()
		{}

		/// <summary>
		/// Returns a string that represents the current FaxDeliveryNotification object.
		/// </summary>
		public override string ToString()
		{
			return String.Format("FaxDeliveryNotification {{ NotifyOnSuccess={0}, NotifyOnFailure={1}, NotifyEmail={2}, FailureEmail={3} }}",
				this._NotifyOnSuccess,this._NotifyOnFailure,this._NotifyEmail,this._FailureEmail);
		}

		/// <summary>
		/// Gets/sets whether notification is enabled when a fax is sent succesfully.
		/// </summary>
		public bool NotifyOnSuccess
		{
			get { return _NotifyOnSuccess; }
			set { _NotifyOnSuccess = value; }
		}

		/// <summary>
		/// Gets/sets the email address where notifications will be sent when a fax
		/// is sent successfully.
		/// </summary>
		public string NotifyEmail
		{
			get { return _NotifyEmail; }
			set { _NotifyEmail = value; }
		}

		/// <summary>
		/// Gets/sets whether notification is enabled when a fax fails to be sent.
		/// </summary>
		public bool NotifyOnFailure
		{
			get { return _NotifyOnFailure; }
			set { _NotifyOnFailure = value; }
		}

		/// <summary>
		/// Gets/sets the email address where notifications will be sent when a fax
		/// fails to be sent.
		/// </summary>
		public string FailureEmail
		{
			get { return _FailureEmail; }
			set { _FailureEmail = value; }
		}

		/// <summary>
		/// Clones the FaxDeliveryNotification object.
		/// </summary>
		protected FaxDeliveryNotification(FaxDeliveryNotification notification)
		{
			PELMEDEX.Guard.ArgumentNotNull(notification, "notification");
			_NotifyOnSuccess = notification.NotifyOnSuccess;
			_NotifyEmail = notification.NotifyEmail;
			_NotifyOnFailure = notification.NotifyOnFailure;
			_FailureEmail = notification.FailureEmail;
		}

		/// <summary>
		/// Clone the FaxDeliveryNotification.
		/// <remarks>
		/// The ICloneable methods receive all the attribute changes made
		/// to the FaxDeliveryNotification object.
		/// </remarks>
		/// </summary>
		public object Clone()
		{
			return new FaxDeliveryNotification(this);	
		}
	}
}
