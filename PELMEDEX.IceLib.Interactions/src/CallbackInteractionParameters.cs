using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// Contains callback parameters including the phone number to call, the associated queue to perform the callback,
	/// the message to present to the user, and any additional attributes.
	/// </summary>
	/// <remarks>
	/// <para><see cref="CallbackInteractionParameters"/> is not an immutable because <see cref="CallbackPhone"/> and <see cref="CallbackMessage"/> could be
	/// changed after constructing the class. However, all of the additional string key/value pairs are immutable.</para>
	/// </remarks>
	public class CallbackInteractionParameters
	{
		#region Fields

		/// <summary>
		/// This is the only state not kept in the attribute dictionary. It is set once at
		/// construction and has no setter.
		/// </summary>
		internal string _ScopedQueueName;
		/// <summary>
		/// Keys are compared case-insensitively. Two keys that differ only in case, such as
		/// "eic_callbackphone" and "Eic_CallbackPhone", count as one entry here.
		/// </summary>
		internal Dictionary<string, string> _AdditionalAttributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

		#endregion

		/// <summary>
		/// This constructor copies every pair into this instance's own dictionary. A null
		/// dictionary throws when enumerated. If the source compares keys case-sensitively and
		/// holds two keys differing only in case, Add throws ArgumentException.
		/// </summary>
		private CallbackInteractionParameters(string scopedQueueName, Dictionary<string, string> additionalAttributes)
		{
			_ScopedQueueName = scopedQueueName;

			foreach (KeyValuePair<string, string> attribute in additionalAttributes)
			{
				// Entries are copied, so changes to the caller's dictionary after construction are
				// not seen here.
				_AdditionalAttributes.Add(attribute.Key, attribute.Value);
			}
		}

		/// <summary>
		/// Initializes a new instance of <see cref="CallbackInteractionParameters"/>
		/// </summary>
		/// <param name="scopedQueueName">Scoped queue name of a queue to associate with the callback.</param>
		/// <param name="callbackPhone">The callback phone number.</param>
		/// <param name="callbackMessage">The message to be displayed to the user about the callback.</param>
		/// <param name="additionalAttributes">A collection of additional attribute key/value pairs.</param>
		public CallbackInteractionParameters(string scopedQueueName, string callbackPhone, string callbackMessage,
			Dictionary<string, string> additionalAttributes)
			: this(scopedQueueName, additionalAttributes)
		{
			_ScopedQueueName = scopedQueueName;

			foreach (KeyValuePair<string, string> attribute in additionalAttributes)
			{
				// Keys already taken are skipped rather than added again, because Dictionary.Add
				// throws on a duplicate key.
				if (_AdditionalAttributes.ContainsKey(attribute.Key))
				{
					continue;
				}

				_AdditionalAttributes.Add(attribute.Key, attribute.Value);
			}

			// Do not repeat entries in the additional attributes!
			if (!String.IsNullOrEmpty(callbackPhone))
			{
				// A null or empty phone leaves any CallbackPhone entry from additionalAttributes
				// in place. If there is no such entry, reading CallbackPhone later throws
				// KeyNotFoundException.
				CallbackPhone = callbackPhone;
			}
			if (!String.IsNullOrEmpty(callbackMessage))
			{
				// Like the phone, the message is stored as an ordinary dictionary entry, so it
				// also appears in AdditionalAttributes and overrides any entry supplied there.
				CallbackMessage = callbackMessage;
			}
		}

		/// <summary>
		/// Gets the scoped queue name of a queue to associate with the callback if no other queue has been
		/// specified. If the callback is associated with a workgroup queue, this queue will be used;
		/// otherwise it will be the personal queue of the calling user.
		/// </summary>
		public string ScopedQueueName
		{
			get
			{
				return _ScopedQueueName;
			}
		}

		/// <summary>
		/// Gets the additional attributes.
		/// </summary>
		public Dictionary<string, string> AdditionalAttributes
		{
			get
			{
				// This returns the live dictionary, not a copy. Callers can add or remove entries,
				// including the phone and message entries that back the properties.
				return _AdditionalAttributes;
			}
		}

		/// <summary>
		/// Gets or sets the callback phone number.
		/// </summary>
		public string CallbackPhone
		{
			get
			{
				// The property has no field of its own; it reads the dictionary. If the entry is
				// missing, this throws KeyNotFoundException instead of returning null.
				return _AdditionalAttributes[CallbackInteractionAttributeName.CallbackPhone];
			}
			set
			{
				if (_AdditionalAttributes.ContainsKey(CallbackInteractionAttributeName.CallbackPhone))
				{
					_AdditionalAttributes.Remove(CallbackInteractionAttributeName.CallbackPhone);
				}
				// The old entry is removed before Add, so setting the value replaces it instead of
				// throwing on a duplicate key. Because of the comparer, any casing of the key is
				// replaced.
				_AdditionalAttributes.Add(CallbackInteractionAttributeName.CallbackPhone, value);
			}
		}

		/// <summary>
		/// Gets or sets the callback message.
		/// </summary>
		public string CallbackMessage
		{
			get
			{
				return _AdditionalAttributes[CallbackInteractionAttributeName.CallbackMessage];
			}
			set
			{
				if (_AdditionalAttributes.ContainsKey(CallbackInteractionAttributeName.CallbackMessage))
				{
					_AdditionalAttributes.Remove(CallbackInteractionAttributeName.CallbackMessage);
				}
				// The value is replaced the same way as CallbackPhone. The key is the Subject
				// attribute name, not a callback-specific one.
				_AdditionalAttributes.Add(CallbackInteractionAttributeName.CallbackMessage, value);
			}
		}

		/// <summary>
		/// Gets the string representation of current instance.
		/// </summary>
		public override string ToString()
		{
			// Only the keys are traced here, not the values, so phone numbers and messages do not
			// appear in this output.
			return String.Format("ScopedQueueName={0},{1}", _ScopedQueueName,
				StreamHelpers.TraceCollection("additional attributes=", _AdditionalAttributes.Keys, ", "));
		}

		/// <summary>
		/// This overload includes values, and leaves their handling to AttributeKey.ToTraceValues
		/// with the given sensitivity context.
		/// </summary>
		internal string ToString(SensitiveAttributeDataContext sensitiveAttributeDataContext)
		{
			return String.Format("ScopedQueueName={0},{1}", _ScopedQueueName,
				AttributeKey.ToTraceValues(sensitiveAttributeDataContext, "additional attributes=[", "]",
				AdditionalAttributes, ", "));
		}

		/// <summary>
		/// Create a clone of the callback interactions object.
		/// </summary>
		internal CallbackInteractionParameters Clone()
		{
			// The clone gets its own dictionary, so later property sets or dictionary edits on one
			// instance do not affect the other.
			return new CallbackInteractionParameters(_ScopedQueueName, _AdditionalAttributes);
		}
	}
}
