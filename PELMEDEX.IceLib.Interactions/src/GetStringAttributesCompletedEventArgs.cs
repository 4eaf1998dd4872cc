namespace PELMEDEX.IceLib.Interactions
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using PELMEDEX.IceLib.Internal;
	using PELMEDEX.IceLib.Interactions.Internal;

	/// <summary>
	/// Provides data for the GetStringAttributesAsync methods.
	/// </summary>
	public class GetStringAttributesCompletedEventArgs : AsyncCompletedEventArgs
	{
		private readonly IDictionary<string, string> _Attributes;
		/// <summary>
		/// Gets the attributes.
		/// </summary>
		/// <value>The attributes.</value>
		public IDictionary<string, string> Attributes
		{
			get
			{
				RaiseExceptionIfNecessary();
				return _Attributes;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GetStringAttributesCompletedEventArgs"/> class.
		/// </summary>
		/// <param name="attributes">The attributes.</param>
		/// <param name="error">The error.</param>
		/// <param name="cancelled">if set to <c>true</c> the operation was cancelled.</param>
		/// <param name="userState">State of the user.</param>
		/// <exception cref="ArgumentException">If Least one attribute was not requested</exception>
		public GetStringAttributesCompletedEventArgs(IDictionary<string, string> attributes, Exception error,
		                                             bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			if (!(cancelled || error != null))
			{
				Guard.ArgumentNotNull(attributes, "attributes");
				// A successful result must contain at least one attribute. An empty dictionary
				// counts as an invalid argument.
				if (attributes.Count == 0)
				{
					throw new ArgumentException("attributes");
				}
				// The caller's dictionary is wrapped, not copied. Consumers cannot modify it, but
				// later changes to the source dictionary still show through.
				_Attributes = new ReadOnlyDictionary<string, string>(attributes);
			}
		}
	}
}
