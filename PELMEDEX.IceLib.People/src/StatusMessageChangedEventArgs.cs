using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.People
{
	/// <summary>
	/// Carries the changed properties of status messages; Changed is never null, since both the
	/// constructor and the setter reject null.
	/// </summary>
	public class StatusMessageChangedEventArgs : EventArgs
	{
		private IDictionary<string, ReadOnlyCollection<StatusMessageProperty>> _Changed;

		/// <summary>
		/// Initializes a new instance of the StatusMessageChangedEventArgs class
		/// </summary>
		/// <param name="changed">The status message changes.</param>
		/// <exception cref="ArgumentNullException">Thrown if changed is null.</exception>
		public StatusMessageChangedEventArgs(IDictionary<string, ReadOnlyCollection<StatusMessageProperty>> changed)
		{
			Guard.ArgumentNotNull(changed, "changed");

			_Changed = changed;
		}

		/// <summary>
		/// Gets or sets the status message changes.
		/// </summary>
		/// <exception cref="ArgumentNullException">Thrown if attempting to set with a null value.</exception>
		public IDictionary<string, ReadOnlyCollection<StatusMessageProperty>> Changed
		{
			get {
				return _Changed;
			}
			set {
				Guard.ArgumentNotNull(value, "value");

				_Changed = value;
			}
		}
	}
}
