using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
	/// <summary>
	/// Settings to specify the shape and content of <see cref="WorkgroupConfiguration"/> child object queries and cache loading.
	/// </summary>
	public class WorkgroupQueryChildrenSettings : QueryChildrenSettings<WorkgroupConfiguration.Property>
	{
		readonly object _SyncRoot = new object();

		/// <summary>
		/// Copy used by Clone; when the source has no
		/// MonitoredMailbox query, the copy has none either.
		/// </summary>
		internal WorkgroupQueryChildrenSettings(WorkgroupQueryChildrenSettings source)
		{
			var sourceMailbox = source.MonitoredMailbox;
			MonitoredMailbox = sourceMailbox != null ? sourceMailbox.Clone() : null;
		}

        /// <summary>
        /// Constructor for Workgroup query children settings
        /// </summary>
		public WorkgroupQueryChildrenSettings()
		{
		}

		QuerySettings<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property> _MonitoredMailboxes;
		/// <summary>
		/// Query settings to specify the shape and content of <see cref="WorkgroupMonitoredMailboxConfiguration"/> query operations.
		/// </summary>
		public QuerySettings<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property> MonitoredMailbox
		{
			get
			{
				QuerySettings<WorkgroupMonitoredMailboxConfiguration, WorkgroupMonitoredMailboxConfiguration.Property> returnValue;
				// Guards the reference only; the settings object itself is shared, not copied.
				lock (_SyncRoot)
				{
					returnValue = _MonitoredMailboxes;
				}
				return returnValue;
			}
			set
			{
				lock (_SyncRoot)
				{
					_MonitoredMailboxes = value;
				}
			}
		}

		/// <summary>
		/// MonitoredMailboxes is removed from the list because child objects are fetched through
		/// their own query, not as a plain property.
		/// </summary>
		internal override System.Collections.ObjectModel.ReadOnlyCollection<WorkgroupConfiguration.Property>
			FilterOutChildObjects(System.Collections.ObjectModel.ReadOnlyCollection<WorkgroupConfiguration.Property> items)
		{
			// The copy leaves the caller's collection as it was; List.Remove is a no-op when the
			// property is absent.
			var filteredList = new List<WorkgroupConfiguration.Property>(items);
			filteredList.Remove(WorkgroupConfiguration.Property.MonitoredMailboxes);
			return filteredList.AsReadOnly();
		}

		internal override QueryChildrenSettings<WorkgroupConfiguration.Property> Clone()
		{
			return new WorkgroupQueryChildrenSettings(this);
		}
	}
}
