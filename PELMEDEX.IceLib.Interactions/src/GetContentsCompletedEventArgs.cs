namespace PELMEDEX.IceLib.Interactions
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using PELMEDEX.IceLib.Interactions.Internal;

	/// <summary>
	/// Event arguments for the GetContentsAsync call.
	/// </summary>
	public class GetContentsCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly Interaction[] _Interactions;
		/// <summary>
		/// Gets the array of interactions.
		/// </summary>
		/// <value>The interactions.</value>
		public ReadOnlyCollection<Interaction> Interactions
		{
			get
			{
				RaiseExceptionIfNecessary();
				// A new read-only wrapper is created on every read. It shares the stored array and
				// does not copy it.
				return Array.AsReadOnly(_Interactions);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GetContentsCompletedEventArgs"/> class.
		/// </summary>
		/// <param name="interactions">The interactions.</param>
		/// <param name="error">The error.</param>
		/// <param name="cancelled">if set to <c>true</c> the operation was cancelled.</param>
		/// <param name="userState">State of the user.</param>
		public GetContentsCompletedEventArgs(Interaction[] interactions, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			// A null array is allowed only when the call failed or was cancelled. In that case the
			// getter throws before the null can be used.
			if (!(cancelled || error != null))
			{
				Guard.ArgumentNotNull(interactions, "interactions");
			}

			_Interactions = interactions;
		}
	}
}
