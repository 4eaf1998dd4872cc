using System;
using System.Collections.Generic;

using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.Diagnostics;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Interactions
{
	/// <summary>
	/// This class defines the ConsultTransferParameters class, and member properties and methods
	/// </summary>
	public class ConsultTransferParameters
	{
		#region Constant Defaults
		/// <summary>
		/// Same value as the field default and the two-argument constructors, which pass Completed
		/// as well.
		/// </summary>
		private const CallMadeStage initialCallMadeStage = CallMadeStage.Completed;
		#endregion

		#region Properties
		// Member Variables
		private string _target;
		private InteractionId _callerInteractionId;
        private CallMadeStage _callMadeStage = CallMadeStage.Completed;
		
		///  <param name="target">Id of the queue or Dial string for the target of the Create Consult call.</param>
		///  <param name="callerInteractionId">InteractionId for the queue consult is being created for.</param>
		///  <param name="callMadeStage">
		///  CallMadeStage that the new interaction is expected to have when the call is made or blind transfer is
		///  performed. Required to filter out criteria and filter criteria based on CallMadeStage.
		///  </param>
		public ConsultTransferParameters(string target, InteractionId callerInteractionId, CallMadeStage callMadeStage)
		{
			// Attribute names are matched ignoring case, so "Foo" and "foo" address one entry;
			// later additions must not expect two keys that differ only by case.
			AdditionalAttributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // The constructors store the target without VerifyTarget, so null or "" is accepted
            // here; only the Target setter enforces the non-empty rule.
            _target = target;
            _callerInteractionId = callerInteractionId;
			_callMadeStage = callMadeStage;
		}
		
		///  <param name="target">Id of the queue or Dial string for the target of the Create Consult call.</param>
		///  <param name="callerInteractionId">InteractionId for the queue consult is being created for.</param>
		///  <param name="callMadeStage">
		///  CallMadeStage that the new interaction is expected to have when the call is made or blind transfer is
		///  performed. Required to filter out criteria and filter criteria based on CallMadeStage.
		///  </param>
		public ConsultTransferParameters(QueueId target, InteractionId callerInteractionId, CallMadeStage callMadeStage)
		    : this(target.ScopedName, callerInteractionId, callMadeStage)
		{
		}

		///  <param name="target">Id of the queue or Dial string for the target of the Create Consult call.</param>
		///  <param name="callerInteractionId">InteractionId for the caller that the consult is being created for.</param>
		public ConsultTransferParameters(string target, InteractionId callerInteractionId)
		    : this(target, callerInteractionId, CallMadeStage.Completed)
		{
		}
		
		///  <param name="target">Id of the queue or Dial string for the target of the Create Consult call.</param>
		///  <param name="callerInteractionId">InteractionId for the queue consult is being created for.</param>
		public ConsultTransferParameters(QueueId target, InteractionId callerInteractionId)
		    : this(target.ScopedName, callerInteractionId, CallMadeStage.Completed)
		{
		}

		/// <summary>
		/// Gets and sets the Target Id of the Queue or Dial string for the consult or transfer call.  Non-null.
		/// </summary>
		public string Target 
		{ 
		    get { return _target; }
			set 
			{
				// Exceptions are traced and then rethrown unchanged, so callers still see the
				// ArgumentNullException or ArgumentException from VerifyTarget.
				try
				{
				    VerifyTarget(value);
				    // Assigned only after verification passes, so a rejected value leaves the
				    // previous target in place.
				    _target = value;
				}
				catch (Exception e) 
				{
					TraceTopics.Interactions.exception(e);
					throw;
				}
			}
		}
		
		/// <summary>
		/// Rejects null (through Guard) and the zero-length string; whitespace-only targets pass.
		/// </summary>
		private static void VerifyTarget(string target)
		{
		    Guard.ArgumentNotNull(target,"target");
		    if (target.Length == 0)
		    {
		        throw new ArgumentException(Localization.LoadStringWithThreadCulture("EMPTY_STRING_ERROR"), "target");
		    }
		}

		/// <summary>
		/// Gets or sets the CallMadeStage that the new interaction is expected to have when the call is made or blind transfer is
		/// performed. Required to filter out criteria and filter criteria based on CallMadeStage.
		/// </summary>
		public CallMadeStage CallMadeStage
		{
			get
			{
				return _callMadeStage;
			}
			set
			{
				_callMadeStage = value;
			}
		}

		/// <summary>
		/// Gets the InteractionId of the Caller Interaction (i.e. first call) for the Create Consult.
		/// </summary>
		public InteractionId CallerInteractionId
		{
			get { return _callerInteractionId; }
		}

        /// <summary>
        /// Gets dictionary of additional attribute name/value pairs.  
        /// </summary>
        public IDictionary<string, string> AdditionalAttributes { get; internal set; }

		/// <summary>
		/// Override the ToString method.
		/// </summary>
		/// <returns>A string representation of the interaction consult parameters.</returns>
		public override string ToString()
		{
		    // Only the attribute names are written, not their values, so this form can go to
		    // general output.
		    return string.Format("[Target={0}, CallMadeStage={1}, CallerInteractionId={2}, {3}]",
		                         _target,
		                         _callMadeStage,
		                         _callerInteractionId,
		                         StreamHelpers.TraceCollection("additional attributes=", AdditionalAttributes.Keys, ", "));
		}
		#endregion

		#region From User or Interactions
		/// <summary>
		/// Unlike ToString, this includes attribute values, rendered through AttributeKey with the
		/// given sensitivity context deciding what is shown.
		/// </summary>
		internal string ToTraceValue(SensitiveAttributeDataContext sensitiveAttributeDataContext)
		{
			return String.Format("[Target={0}, CallMadeStage={1}, CallerInteractionId={2}, {3}]",
				_target,
				_callMadeStage,
				_callerInteractionId,
				AttributeKey.ToTraceValues(sensitiveAttributeDataContext, "additional attributes=[", "]", AdditionalAttributes, ", "));
		}
		#endregion
	}
}
