namespace PELMEDEX.IceLib.Interactions
{
	using System;
	using System.ComponentModel;
	using PELMEDEX.IceLib.Interactions.Internal;

	/// <summary>
	/// Provides data for the GetAttributeAsync methods.
	/// </summary>
	/// <typeparam name="TAttributeValue">The type of attribute desired to be returned from the server.</typeparam>
	public class GetAttributeCompletedEventArgs<TAttributeValue> : AsyncCompletedEventArgs
	{
		private readonly string _AttributeName;
		/// <summary>
		/// Gets the name of the attribute.
		/// </summary>
		/// <value>The name of the attribute.</value>
		public string AttributeName
		{
			get
			{
				// If the operation failed or was cancelled, reading this property rethrows the
				// error or throws for the cancellation.
				RaiseExceptionIfNecessary();
				return _AttributeName;
			}
		}

		private readonly TAttributeValue _AttributeValue;
		/// <summary>
		/// Gets the attribute value.
		/// </summary>
		/// <value>The attribute value.</value>
		public TAttributeValue AttributeValue
		{
			get
			{
				RaiseExceptionIfNecessary();
				return _AttributeValue;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GetAttributeCompletedEventArgs&lt;TAttributeValue&gt;"/> class.
		/// </summary>
		/// <param name="attributeName">The name of the attribute.</param>
		/// <param name="attributeValue">The attribute value.</param>
		/// <param name="error">The error.</param>
		/// <param name="cancelled">if set to <c>true</c> the operation was cancelled.</param>
		/// <param name="userState">State of the user.</param>
		public GetAttributeCompletedEventArgs(string attributeName, TAttributeValue attributeValue, Exception error, bool cancelled, object userState)
			: base(error, cancelled, userState)
		{
			Guard.ArgumentNotNull(attributeName, "attributeName");

			// The value is required and stored only when the call succeeded. After an error or
			// cancellation it stays at default(TAttributeValue), but the getter throws before that
			// value can be returned.
			if (!(cancelled || error != null))
			{
				Guard.ArgumentNotNull(attributeValue, "attributeValue");
				_AttributeValue = attributeValue;
			}

			// The attribute name is stored in every case, but the getter still throws when the
			// call did not succeed.
			_AttributeName = attributeName;
		}
	}
}
