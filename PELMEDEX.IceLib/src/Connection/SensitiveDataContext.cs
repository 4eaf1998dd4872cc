using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection
{
	/// <summary>
	/// Contains functionality to determine how sensitive data is suppressed in traces.
	/// </summary>
	public class SensitiveDataContext
	{
		/// <summary>
		/// When a sensitive value is suppressed, it's replaced with this string in traces.
		/// </summary>
		public static readonly string SuppressedValueIndicator = "##Suppressed##";

		/// <summary>
		/// Suppression is on until a session settings update turns it off, so nothing sensitive is
		/// traced before settings arrive.
		/// </summary>
		private bool _ShouldSuppressSensitiveDataTracing = true;
		/// <summary>
		/// Starts empty, never null, so readers need no null check.
		/// </summary>
		private ReadOnlyCollection<string> _SensitiveInteractionAttributeKeys = new List<string>().AsReadOnly();
		/// <summary>
		/// One lock guards both fields so SetContext updates them together.
		/// </summary>
		private readonly object _LockObject = new object();

		internal SensitiveDataContext()
		{
		}

		// Returns the current value for whether sensitive data tracing should be suppressed. The initial default value
		// is true, and it can be modified via a session settings update.
		// You should avoid calling this method during trace message generation to minimize runtime overhead. That is,
		// decide whether to call the method by checking the trace topic threshold level you are about to request.
		/// <summary>
		/// Whether sensitive data tracing is suppressed.
		/// </summary>
		public bool ShouldSuppressSensitiveDataTracing
		{
			get
			{
				lock (_LockObject)
				{
					return _ShouldSuppressSensitiveDataTracing;
				}
			}
		}

		/// <summary>
		/// Whenever the sensitive data context is changed.
		/// </summary>
		public event EventHandler<EventArgs> SensitiveDataContextChanged;

		internal ReadOnlyCollection<string> SensitiveInteractionAttributeKeys
		{
			get
			{
				lock (_LockObject)
				{
					return _SensitiveInteractionAttributeKeys;
				}
			}
		}

		internal event EventHandler<EventArgs> SensitiveInteractionAttributeKeysChanged;

		internal void SetContext(bool shouldSuppressSensitiveDataTracing, IList<string> sensitiveInteractionAttributeKeys)
		{
			// Rejects a null list before any state changes.
			Guard.ArgumentCollectionNotNull(sensitiveInteractionAttributeKeys, "sensitiveAttributes");

			bool raiseEvent = false;
			bool raiseEventKeys = false;

			lock (_LockObject)
			{
				if (_ShouldSuppressSensitiveDataTracing != shouldSuppressSensitiveDataTracing)
				{
					_ShouldSuppressSensitiveDataTracing = shouldSuppressSensitiveDataTracing;
					raiseEvent = true;
				}

				// The comparison depends on order: the same keys in a different order count as a
				// change and raise the event.
				if (!_SensitiveInteractionAttributeKeys.SequenceEqual(sensitiveInteractionAttributeKeys))
				{
					// ReadOnlyCollection wraps the given list without copying it, so later changes
					// to that list show through this property.
					_SensitiveInteractionAttributeKeys = new ReadOnlyCollection<string>(sensitiveInteractionAttributeKeys);
					raiseEventKeys = true;
				}
			}

			// Events are raised after the lock is released, so handlers can read the properties
			// without deadlocking. Each event fires only when its own value changed.
			if (raiseEvent)
			{
				EventHelper.SafeRaise(SensitiveDataContextChanged, this, new EventArgs(), TraceTopics.Session);	
			}

			if (raiseEventKeys)
			{
				EventHelper.SafeRaise(SensitiveInteractionAttributeKeysChanged, this, new EventArgs(), TraceTopics.Session);	
			}
		}
	}
}
