using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration.ResponseManagement
{
	/// <summary>
	/// Especially a container for ResponseManagementDocumentItems, without being a resource in and of itself.
	/// This allows a given resource type to have a list of ResponseManagementDocumentItems in its configuration.
	/// </summary>
	public interface IResponseManagementDocumentItemContainer
	{
		/// <summary>
		/// Gets the list of ResourceManagementDocumentItems in the container. This property is read-only.
		/// </summary>
		ReadOnlyCollection<ResponseManagementDocumentItem> DocumentItems { get; }

		/// <summary>
		/// Adds an item; RemoveDocumentItem then finds items by their id string.
		/// </summary>
		void AddDocumentItem(ResponseManagementDocumentItem documentItem);

		void RemoveDocumentItem(string id);

		/// <summary>
		/// Removes every item from the container.
		/// </summary>
		void ClearDocumentItems();
	}
}
