using System;
using System.Collections.Generic;
using System.Linq;

namespace PELMEDEX.IceLib.People.ResponseManagement
{
	/// <summary>
	/// Represents an editable <see cref="ResponseNode" />.
	/// </summary>
	public class EditableResponseNode : ResponseNode
	{
		#region Externals

		/// <summary>
		/// Creates an <see cref="EditableResponseNode" />.
		/// </summary>
		/// <param name="name">
		/// The name of the node.
		/// </param>
		public EditableResponseNode(string name)
			: base(name)
		{

		}

		/// <summary>
		/// Gets or sets the name of the <see cref="EditableResponseNode" />.
		/// </summary>
		/// <value>
		/// The name of the EditableResponseNode.
		/// </value>
		public new string Name
		{
			get { return _Name; }
            // Nothing stops two sibling nodes from having the same name; matching with the data
            // uses only the Guid.
            set { _Name = value; }
		}

		#region Public Methods

		#region ResponseNode Methods

		/// <summary>
		/// Adds an <see cref="EditableResponseNode" /> to the <see cref="EditableResponseNode" />.
		/// </summary>
		/// <param name="node">The EditableResponseNode to be added.</param>
		public void AddResponseNode(EditableResponseNode node)
		{
			lock(_ResponseNodes)
			{
				// The check uses reference equality, so the same instance is added at most once,
				// though nothing stops it being a child of other nodes too.
				if (_ResponseNodes.Contains(node)) { return; }
				_ResponseNodes.Add(node);
			}
		}

		/// <summary>
		/// Removes a <see cref="ResponseNode" /> from the <see cref="EditableResponseNode" />.
		/// </summary>
		/// <param name="node">The ResonseNode to be removed.</param>
		public void RemoveResponseNode(ResponseNode node)
		{
			lock(_ResponseNodes)
			{
				if (!_ResponseNodes.Contains(node)) { return; }
				_ResponseNodes.Remove(node);
			}
		}

		/// <summary>
		/// Returns the <see cref="EditableResponseNode" /> if it exists within the <see cref="EditableResponseNode" />, else returns null.
		/// </summary>
		/// <param name="node">The ResonseNode to attempt to get the EditableResponseNode for.</param>
		public EditableResponseNode GetEditableResponseNode(ResponseNode node)
		{
			lock(_ResponseNodes)
			{
				// Null also comes back when the node is a child but of the read-only class.
				return _ResponseNodes.Contains(node) ? node as EditableResponseNode : null;
			}
		}

		#endregion

		#region ResponseItem Methods

		/// <summary>
		/// Adds an <see cref="EditableResponseItem" /> to the <see cref="EditableResponseNode" />.
		/// </summary>
		/// <param name="item">The EditableResponseItem to be added.</param>
		public void AddResponseItem(EditableResponseItem item)
		{
			lock(_ResponseItems)
			{
				if (_ResponseItems.Contains(item)) { return; }
				_ResponseItems.Add(item);
			}
		}

		/// <summary>
		/// Removes a <see cref="ResponseItem" /> from the <see cref="EditableResponseNode" />.
		/// </summary>
		/// <param name="item">The ResponseItem to be removed.</param>
		public void RemoveResponseItem(ResponseItem item)
		{
			lock(_ResponseItems)
			{
				if (!_ResponseItems.Contains(item)) { return; }
				_ResponseItems.Remove(item);
			}
		}

		/// <summary>
		/// Returns the <see cref="EditableResponseItem" /> if it exists within the <see cref="EditableResponseNode" />, else returns null.
		/// </summary>
		/// <param name="item">The ResonseItem to attempt to get the EditableResponseItem for.</param>
		public EditableResponseItem GetEditableResponseItem(ResponseItem item)
		{
			lock(_ResponseItems)
			{
				// Null is returned both for an item that is not here and for a read-only item that
				// is.
				return _ResponseItems.Contains(item) ? item as EditableResponseItem : null;
			}
		}

		#endregion

		#endregion

		#endregion

		#region Internals

		internal EditableResponseNode(IceLib.Internal.XMLRxNode src)
			: base(true, src)
		{
			
		}

		#endregion
	}
}
