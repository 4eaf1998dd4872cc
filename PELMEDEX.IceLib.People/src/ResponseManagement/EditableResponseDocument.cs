using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PELMEDEX.IceLib.People.ResponseManagement
{
	/// <summary>
	/// Represents an editable response document.
	/// </summary>
	public class EditableResponseDocument : ResponseDocument
	{

		#region Internals

		/// <summary>
		/// The flag is true, so every node and item built from the data is editable.
		/// </summary>
		internal EditableResponseDocument(IceLib.Internal.XMLRxDoc src)
			: base(true, src)
		{
			
		}

		#endregion

		#region Externals

		/// <summary>
		/// Creates a new <see cref="EditableResponseDocument" /> based on passed values.
		/// </summary>
		public EditableResponseDocument(string name, string description, string server)
			: base(name, description, server)
		{
			
		}

		/// <summary>
		/// Gets or sets the name of the the <see cref="EditableResponseDocument" />.
		/// </summary>
		public new string Name
		{
			get { return _Name; }
			// Setting the name also changes what Reconstruct and Merge will accept, since both
			// reject data whose title differs from this name.
			set { _Name = value; }
		}

		/// <summary>
		/// Gets or sets the description of the <see cref="EditableResponseDocument" />.
		/// </summary>
		public new string Description
		{
			get { return _Description; }
			set { _Description = value; }
		}

		#region Public Methods

		/// <summary>
		/// Resets the <see cref="ResponseDocument" /> with the given <see cref="PELMEDEX.IceLib.Internal.XMLRxDoc" /> value.
		/// </summary>
		/// <param name="xmlDoc">The XMLRxDoc value to get the data from.</param>
		internal  override void Reconstruct(IceLib.Internal.XMLRxDoc xmlDoc)
		{
			// This repeats the base Reconstruct except for the flag passed to SetData, so a change
			// to the guards must be made in both places.
			if (xmlDoc == null)
			{
				_ResponseItems.Clear();
				_ResponseNodes.Clear();
				_Description = String.Empty;
				_Server = String.Empty;
				return;
			}
			
			// Both the Guid and the title must match, so data is refused once Name has been
			// changed here.
			if (!_Guid.Equals(XmlConvert.ToGuid(xmlDoc.Guid)) || (xmlDoc.Title != _Name))
			{
				return;
			}

			_Description = xmlDoc.Description;
			// True makes new nodes and items editable; reused ones keep their existing class.
			SetData(true, xmlDoc);
		}

        /// <summary>
        /// Performs a merge from one <see cref="ResponseDocument" /> to another.
        /// Used at the beginning of every merge method, contains base functionality for reconstruction.
        /// </summary>
        /// <param name="xmlDoc">The <see cref="ResponseDocument" /> being copied.</param>
        internal override void Merge(IceLib.Internal.XMLRxDoc xmlDoc)
        {
            if (xmlDoc == null)
            {
                _ResponseItems.Clear();
                _ResponseNodes.Clear();
                _Description = String.Empty;
                _Server = String.Empty;
                return;
            }

            if (!_Guid.Equals(XmlConvert.ToGuid(xmlDoc.Guid)) || (xmlDoc.Title != _Name))
            {
                return;
            }

            _Description = xmlDoc.Description;
            // Merging with true gives new nodes and items from the data the editable classes;
            // local-only entries stay after them.
            MergeData(true, xmlDoc);
        }

		/// <summary>
		/// Adds an <see cref="EditableResponseNode" /> to the <see cref="ResponseDocument" />.
		/// </summary>
		/// <param name="node">The EditableResponseNode to be added.</param>
		public void AddResponseNode(EditableResponseNode node)
		{
			// Unlike EditableResponseNode, these methods take no lock on the list, so they can
			// overlap a SetData or MergeData on another thread.
			if (_ResponseNodes.Contains(node)) { return; }
			_ResponseNodes.Add(node);
		}

		/// <summary>
		/// Removes a <see cref="ResponseNode" /> from the <see cref="ResponseDocument" />.
		/// </summary>
		/// <param name="node">The ResonseNode to be removed.</param>
		public void RemoveResponseNode(ResponseNode node)
		{
			if (!_ResponseNodes.Contains(node)) { return; }
			_ResponseNodes.Remove(node);
		}

		/// <summary>
		/// Returns the <see cref="EditableResponseNode" /> if it exists within the <see cref="EditableResponseDocument" />, else returns null.
		/// </summary>
		/// <param name="node">The ResonseNode to attempt to get the EditableResponseNode for.</param>
		public EditableResponseNode GetEditableResponseNode(ResponseNode node)
		{
            // Null is returned both when the node is not a direct child and when it is a child of
            // the read-only class.
            return _ResponseNodes.Contains(node) ? node as EditableResponseNode : null;
        }

		/// <summary>
		/// Adds an <see cref="EditableResponseItem" /> to the <see cref="EditableResponseDocument" />.
		/// </summary>
		/// <param name="item">The EditableResponseItem to be added.</param>
		public void AddResponseItem(EditableResponseItem item)
		{
			if (_ResponseItems.Contains(item)) { return; }
			_ResponseItems.Add(item);
		}

		/// <summary>
		/// Removes a <see cref="ResponseItem" /> from the <see cref="EditableResponseDocument" />.
		/// </summary>
		/// <param name="item">The ResponseItem to be removed.</param>
		public void RemoveResponseItem(ResponseItem item)
		{
			if (!_ResponseItems.Contains(item)) { return; }
			_ResponseItems.Remove(item);
		}

		/// <summary>
		/// Returns the <see cref="EditableResponseItem" /> if it exists within the <see cref="EditableResponseDocument" />, else returns null.
		/// </summary>
		/// <param name="item">The ResonseItem to attempt to get the EditableResponseItem for.</param>
		public EditableResponseItem GetEditableResponseItem(ResponseItem item)
		{
			return _ResponseItems.Contains(item) ? item as EditableResponseItem : null;
		}

		#endregion

		#endregion
	}
}
