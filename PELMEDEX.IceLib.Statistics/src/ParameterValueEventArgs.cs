/*
 * Event data that carries a single ParameterValue, which the internal constructor rejects when
 * null.
 */
using System;


namespace PELMEDEX.IceLib.Statistics {
	public class ParameterValueEventArgs : EventArgs {
		internal ParameterValueEventArgs (ParameterValue value) {
			Guard.ArgumentNotNull(value, "value");
			Value = value;
		}
		public ParameterValue Value { get; private set; }
	}

}
