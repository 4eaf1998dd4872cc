using System;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;

namespace PELMEDEX.IceLib.ProcessAutomation
{
	/// <summary>
	/// Represents a work item attribute.
	/// </summary>
	public class WorkItemInteractionAttributeName : InteractionAttributeName
	{
		/// <summary>
		/// Only code in this assembly can create instances, so outside callers use the static name
		/// strings instead of instances of this class.
		/// </summary>
		internal WorkItemInteractionAttributeName()
		{
		}

		/// <summary>
		/// Option returned for TaskConfiguration, process definition id. Persists.
		/// </summary>
		public static readonly string ProcessDefinitionId = "Eic_ProcessDefinitionId";

		/// <summary>
		/// Option returned for TaskConfiguration, process instance id. Persists.
		/// </summary>
		public static readonly string ProcessInstanceId = AttributeKey.ProcessInstanceId.Name;

		/// <summary>
		/// Option returned for TaskConfiguration, category.
		/// </summary>
		public static readonly string WorkItemCategory = AttributeKey.WorkItemCategory.Name;

		/// <summary>
		/// Option returned for TaskConfiguration, description.
		/// </summary>
		public static readonly string WorkItemDescription = AttributeKey.WorkItemDescription.Name;

		/// <summary>
		/// Option returned for TaskConfiguration, due date. Returns DateTime(Utc). Persists.
		/// </summary>
		public static readonly string WorkItemDueDate = AttributeKey.DueDate.Name;

		/// <summary>
		/// Option returned for TaskConfiguration, initiation time. Returns DateTime(Utc). Persists.
		/// </summary>
		public static readonly string WorkItemInitiationTime = AttributeKey.WorkItemInitiationTime.Name;

		/// <summary>
		/// Option returned for TaskConfiguration, is transferable. Persists.
		/// </summary>
		public static readonly string WorkItemIsTransferable = "Eic_WorkItemIsTransferable";

		/// <summary>
		/// Option returned for TaskConfiguration, error information. Persists. 
		/// </summary>
		public static readonly string WorkItemError = AttributeKey.WorkItemError.Name;

		/// <summary>
		/// Option returned for TaskConfiguration, process numeric id. Persists. 
		/// </summary>
		public static readonly string ProcessNumericId = AttributeKey.IPA_ProcessNumericId.Name;
	}
}
