using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace PELMEDEX.IceLib.People {
	/// <summary>
	/// Event arguments for FilteredStatusMessageListChanged.
	/// </summary>
	public class FilteredStatusMessageChangedEventArgs : EventArgs {
		#region Private Fields
		private IDictionary<string, ReadOnlyCollection<StatusMessageDetails>> _Changed;
		#endregion

		/// <summary />
		/// <exception cref="System.ArgumentNullException"></exception>
		/// <see href="PELMEDEX.IceLib" />
		/// <param name="changed"></param>
		public FilteredStatusMessageChangedEventArgs(IDictionary<string, ReadOnlyCollection<StatusMessageDetails>> changed) {
			// The dictionary is kept by reference, not copied, so later changes by the caller show
			// through Changed.
			Guard.ArgumentNotNull(changed, "changed");

			_Changed = changed;
		}

		#region Public Getters and Setters
		/// <summary>
		/// key value of PELMEDEX.IceLib.People.Server.ExternalSystems.FilteredStatusMessages are the Server.ExternalSystem.SystemNames
		/// and the value Collection&lt;StatusMessageDetails>
		/// </summary>
		/// <exception cref="System.ArgumentNullException"></exception>
		public IDictionary<string, ReadOnlyCollection<StatusMessageDetails>> Changed {
			get { return _Changed; }
			set {
				// Changed can never be set to null; the guard throws instead.
				Guard.ArgumentNotNull(value, "value");
				_Changed = value;
			}
		}
		#endregion
	}
}
