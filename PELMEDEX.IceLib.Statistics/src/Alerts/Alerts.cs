using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Statistics;

namespace PELMEDEX.IceLib.Statistics.Alerts
{
    /// <summary>
    /// AlertConditionComparison used in <see cref="AlertCondition"/> to
    /// describe the comparison type between the Left Statistic Value and Right Condition Value.
    /// </summary>
    public enum AlertConditionComparison
    {
        /// <summary>
        /// There are no explicit values, so each value is its position in the list; inserting or
        /// reordering entries renumbers everything after them in any stored or sent integer form.
        /// </summary>
        Unknown,

        // Boolean based
        IsNotAvailable,
        IsAvailable,

        IsTrue,
        IsFalse,

        IsLessThan,
        IsGreaterThan,
        Range,

        // Integer and Text Based

        EqualTo,
        NotEqualTo,

        Contains,
        DoesNotContain,
        MatchesPrefix,
    }

    /// <summary>
    /// AlertConditionType is used by <see cref="AlertRule"/> to describe the type of Value
    /// employed by <see cref="AlertCondition"/>.
    /// </summary>
    [Serializable]
    public enum AlertConditionType
    {
        /// <summary>
        /// The members are numbered implicitly from 0 and the type is marked serializable, so
        /// changing their order changes stored values.
        /// </summary>
        Bool,
        Integer,
        Double,
        TimeStamp,
        TimeSpan,
        String
    }

    /// <summary>
    /// Flags used by <see cref="ManagedListenerCache"/>  to filter statistic values before reporting
    /// an alert notification event.  Required when creating an <see cref="AlertListener"/>
    /// to specify the filter.
    /// </summary>
    [Flags]
    public enum AlertListenerFilter
    {
        /// <summary>
        /// A zero filter reports none of the listed property changes.
        /// </summary>
        None = 0,

        // Changes in these properties of an AlertRule or ongoing alert will be reported by the AlertListener

        /// <summary>
        /// Alert Rule Severity
        /// </summary>
        Severity = 0x1,

        /// <summary>
        /// Alert Rule Condition
        /// </summary>
        Condition = 0x2,

        /// <summary>
        /// Alert Rule Action
        /// </summary>
        Action = 0x4
    }

    /// <summary>
    /// Bit flags describing changes.
    /// </summary>
    [Flags] public enum AlertRuleChange
    {
        /// <summary>
        /// Zero means no change. The bits are independent, so a single notification can combine
        /// several of them.
        /// </summary>
        None = 0,

        //
        // To be deprecated, this is only here to be compatible with existing code
        //
        New = 0x1,

        //
        // To be deprecated, this is only here to be compatible with existing code
        //
        Removed = 0x2,

        /// <summary>
        /// Severity changed.
        /// </summary>
        ChangeSeverity = 0x4,

        /// <summary>
        /// Condition changed.
        /// </summary>
        ChangeCondition = 0x8,

        /// <summary>
        /// Action changed.
        /// </summary>
        ChangeAction = 0x10,

        /// <summary>
        /// Some other element of the alert changed.
        /// </summary>
        ChangeOther = 0x40000000,

        /// <summary>
        /// Everything about the alert changed.
        /// </summary>
        ChangeAll = ChangeSeverity | ChangeCondition | ChangeAction | ChangeOther,
    }
}

namespace PELMEDEX.IceLib.Statistics.Alerts
{
	/// <summary>
	/// Access modes for <see cref="AlertSet"/>.
	/// </summary>
	[Serializable]
	public enum AlertSetAccessMode 
	{
        /// <summary>
        /// Indicates none set.
        /// </summary>
        None,

		/// <summary>
        /// Indicates default settings associate with the <see cref="AlertSet"/> owner.
		/// </summary>
		OwnerDefault,

		/// <summary>
        /// Indicates owned by a specific entity.
		/// </summary>
		Owned,

		/// <summary>
        /// Indicates shared and can be subscribed to.
		/// </summary>
		Shared
	};

    /// <summary>
    /// Describes the various categories of alert sets.
    /// </summary>
    [Flags]
    public enum AlertSetCategories
    {
        /// <summary>
        /// Each category is a separate bit so a caller can combine them. All, at 0x1F, is the union
        /// of the five and must grow if a bit is added.
        /// </summary>
        Unknown = 0x00,
        Shared = 0x01,
        Owned = 0x02,
        Subscribed = 0x04,
        OwnerDefault = 0x08,
        AdminAccess = 0x10,
        All = Shared | Owned | Subscribed | OwnerDefault | AdminAccess,
    }

	/// <summary>
	/// Describes actions for subscriber changes.
	/// </summary>
	[Serializable]
	public enum AlertSetSubscriberAction
	{
		/// <summary>
		/// Unknown action type.
		/// </summary>
		Unknown,

		/// <summary>
		/// Indicates the subscriber was added.
		/// </summary>
		Add,

		/// <summary>
		/// Indicates the subscriber was removed.
		/// </summary>
		Remove
	}

	/// <summary>
	/// Describes different subscriber types.
	/// </summary>
	[Serializable]
	public enum AlertSetSubscriberType
	{
		/// <summary>
		/// Unknown type.
		/// </summary>
		Unknown,

		/// <summary>
		/// Indicates User.
		/// </summary>
		User,

		/// <summary>
		/// Indicates Workgroup.
		/// </summary>
		Workgroup,

		/// <summary>
		/// Indicates Role.
		/// </summary>
		Role,
	}

    /// <summary>
    /// Describes the various severity levels for
    /// an alert.
    /// </summary>
    [Serializable]
    public enum AlertSeverity
    {
        /// <summary>
        /// The values count up from None at 0 in list order, so Warning (4) sits numerically above
        /// Major (3). Any comparison by number follows this order, not the names.
        /// </summary>
        None,
        Normal,
        Minor,
        Major,
        Warning,
        Critical
    };

    /// <summary>
    /// Describes the operation being performed when
    /// sending a created or modified alert set to the server.
    /// </summary>
    public enum EditableAlertSetUpdateOperation
    {
        /// <summary>
        /// Create is 0 and Modify is 1, implicitly, so a default-initialised value means Create.
        /// </summary>
        Create,
        Modify
    }

    /// <summary>
    /// Defines the basic interface required to receive alert catalog change
    /// notifications.
    /// </summary>
    internal interface IAlertCatalogWatcher
    {
        /// <summary>
        /// Raised when alert catalog changes.
        /// </summary>
        /// <param name="alertSetUpdated">Which specific collection of alert sets was updated.</param>
        void AlertCatalogChanged(AlertCatalogChangedEventArgs<AlertSet, AlertSet.Property> alertSetUpdated);

        /// <summary>
        /// Identifies which instance ID this implementation of the interface 
        /// supports.
        /// </summary>
        LabeledInstanceId InstanceId { get; }
    }
}
