using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.People.ResponseManagement
{
	/// <summary>
	/// Represents a <see cref="ResponseNode" /> in a response library tree.
	/// </summary>
	public class ResponseNode
	{
		#region Internals

		/// <summary>
		/// Node identity across SetData and MergeData is this Guid alone; the name plays no part in
		/// matching children to incoming data.
		/// </summary>
		internal string _Name = String.Empty;
		internal Guid _Guid;
		internal List<ResponseNode> _ResponseNodes = new List<ResponseNode>();
		internal List<ResponseItem> _ResponseItems = new List<ResponseItem>();

		internal ResponseNode(string name)
		{
			// A node built by name gets a fresh Guid, so it never matches an existing server node
			// until data with that same Guid is loaded into it.
			_Guid = Guid.NewGuid();
			_Name = name;
		}

		internal ResponseNode(bool editable, IceLib.Internal.XMLRxNode src)
		{
			// XmlConvert.ToGuid throws on a malformed string, so bad source data fails
			// construction here rather than producing an empty Guid.
			_Guid = XmlConvert.ToGuid(src.Guid);
			_Name = src.Title;
			SetData(editable, src);
		}

		/// <summary>
		/// Reset data.
		/// </summary>
		/// <param name="editable">
		/// True to make all descendant nodes editable.
		/// </param>
		/// <param name="src">
		/// The XML node containing the data.
		/// </param>
		internal void SetData(bool editable, IceLib.Internal.XMLRxNode src)
		{
			if (src == null) { return; }
			// The item list is used as its own lock object, and EditableResponseNode locks on the
			// same list, so adds and removes there wait for a rebuild here.
			lock(_ResponseItems)
			{
				// The snapshot keeps the old item instances so that those still present in the
				// data are reused, and references callers hold to them stay valid.
				ResponseItem [] currentItems = new ResponseItem[_ResponseItems.Count()];
				_ResponseItems.CopyTo(currentItems);
                _ResponseItems.Clear();
				foreach(IceLib.Internal.XMLRxItem xmlItem in src.Items)
				{
                    // The Guid is parsed again for every candidate; with duplicate Guids in the
                    // snapshot only the first match is reused.
                    ResponseItem existing = currentItems.FirstOrDefault(r => r._Guid.Equals(XmlConvert.ToGuid(xmlItem.Guid)));
					if (existing != null)
					{
						existing.LoadFromRxItem(xmlItem);
						_ResponseItems.Add(existing);
					}
					else
					{
						// Items found only in the data are created as editable or read-only per
						// the flag, while reused items keep whatever class they already had.
						_ResponseItems.Add((editable ? new EditableResponseItem(xmlItem) : new ResponseItem(xmlItem)));
					}
				}
			}
			// Items and children are locked one after the other, never together, so another thread
			// can see new items next to old children between the two blocks.
			lock(_ResponseNodes)
			{
				// Children missing from the data are dropped; this is what makes SetData a full
				// reset of the subtree rather than a merge.
				ResponseNode [] currentNodes = new ResponseNode[_ResponseNodes.Count()];
				_ResponseNodes.CopyTo(currentNodes);
                _ResponseNodes.Clear();
				foreach(IceLib.Internal.XMLRxNode xmlNode in src.ChildNodes)
				{
					ResponseNode existingNode = currentNodes.FirstOrDefault(r => r._Guid.Equals(XmlConvert.ToGuid(xmlNode.Guid)));
					if (existingNode != null)
					{
						// Even a matched child is rebuilt with SetData, not merged, so below the
						// first level the data replaces the tree.
						existingNode.SetData(editable, xmlNode);
						_ResponseNodes.Add(existingNode);
					}
					else
					{
						_ResponseNodes.Add(editable ? new EditableResponseNode(xmlNode) : new ResponseNode(false, xmlNode));
					}
				}
			}
		}

		/// <summary>
		/// Performs a merge from one <see cref="ResponseNode" /> to another.
		/// </summary>
		/// <param name="editable">If set to true, sets the served ResponseItem and ResponseNodes to EditableResponseItem and EditableResponseNodes respectively.</param>
		/// <param name="src">The item to merge into this node.</param>
		internal void MergeData(bool editable, IceLib.Internal.XMLRxNode src)
		{
			// A null source leaves the node unchanged, unlike ResponseDocument.Merge, which clears
			// the document on null.
			if (src == null) { return; }
			lock(_ResponseItems)
			{
				// Matched items are removed from this copy, so whatever is left over afterwards is
				// the set of local items the data did not mention.
				List<ResponseItem> currentItems = new List<ResponseItem>(_ResponseItems);
                _ResponseItems.Clear();
				foreach(IceLib.Internal.XMLRxItem xmlItem in src.Items)
				{
                    ResponseItem existing = currentItems.FirstOrDefault(r => r._Guid.Equals(XmlConvert.ToGuid(xmlItem.Guid)));
					if (existing != null)
					{
						existing.LoadFromRxItem(xmlItem);
						_ResponseItems.Add(existing);
						// Removing the match means a second data item with the same Guid no longer
						// finds it and is added as a new item.
						currentItems.Remove(existing);
					}
					else
					{
                        _ResponseItems.Add((editable ? new EditableResponseItem(xmlItem) : new ResponseItem(xmlItem)));
					}
				}

				// Now we add back any ResponseItems we did not hit with the merge.
				foreach(ResponseItem item in currentItems) { _ResponseItems.Add(item); }
			}
			lock(_ResponseNodes)
			{
				List<ResponseNode> currentNodes = new List<ResponseNode>(_ResponseNodes);
				_ResponseNodes.Clear();
				foreach(IceLib.Internal.XMLRxNode xmlNode in src.ChildNodes)
				{
                    ResponseNode existingNode = currentNodes.FirstOrDefault(r => r._Guid.Equals(XmlConvert.ToGuid(xmlNode.Guid)));
					if (existingNode != null)
					{
						// Only this level is merged; a matched child is reset with SetData, so its
						// own local-only descendants are lost.
						existingNode.SetData(editable, xmlNode);
						_ResponseNodes.Add(existingNode);
						currentNodes.Remove(existingNode);
					}
					else
					{
						_ResponseNodes.Add(editable ? new EditableResponseNode(xmlNode) : new ResponseNode(false, xmlNode));
					}
				}

				// Now we add back any ResponseNodes we did not hit with the merge.
				foreach(ResponseNode node in currentNodes) { _ResponseNodes.Add(node); }
			}
		}

		/// <summary>
		/// Helper method to add all ResponseNodes and ResponseItems to an items parent XMLRxNode.
		/// </summary>
		/// <param name="xmlRxParentNode">The parent node to add the nodes and items to.</param>
		internal void AddNodesAndItemsToXmlRxNode(IceLib.Internal.XMLRxNode xmlRxParentNode)
		{
			// Children are written before items; both keep their list order, so order survives a
			// round trip through the data.
			lock(_ResponseNodes)
			{
				foreach(ResponseNode node in _ResponseNodes)
				{
					IceLib.Internal.XMLRxNode xmlNode = node.ToXmlRxNode();
					xmlRxParentNode.ChildNodes.Add(xmlNode);
				}
			}
			lock(_ResponseItems)
			{
				foreach(ResponseItem item in _ResponseItems)
				{
					IceLib.Internal.XMLRxItem xmlItem = item.ToXmlRxItem();
					xmlRxParentNode.Items.Add(xmlItem);
				}
			}
		}

		/// <summary>
		/// Converts a ResponseNode to the corresponding XMLRX node.
		/// </summary>
		/// <returns>
		/// The converted XML node.
		/// </returns>
		internal IceLib.Internal.XMLRxNode ToXmlRxNode()
		{
			IceLib.Internal.XMLRxNode xmlNode = new IceLib.Internal.XMLRxNode();
			SetXmlRxNodeValues(xmlNode);

			AddNodesAndItemsToXmlRxNode(xmlNode);

			return xmlNode;
		}

		/// <summary>
		/// Sets the values for the standard xml node properties on the
		/// derivatives of XMLRxNode.
		/// </summary>
		internal void SetXmlRxNodeValues(IceLib.Internal.XMLRxNode xmlRxNode)
		{
			xmlRxNode.Title = _Name;
			// The "B" format writes braces, for example {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx},
			// which XmlConvert.ToGuid reads back in SetData.
			xmlRxNode.Guid = _Guid.ToString("B");
		}

		#endregion

		#region Externals

		/// <summary>
		/// The name of the <see cref="ResponseNode" />.
		/// </summary>
		public string Name
		{
			get { return _Name; }
		}

		/// <summary>
		/// The <see cref="Guid" /> representing the <see cref="ResponseNode" />.
		/// </summary>
		public Guid Id
		{
			get { return _Guid; }
		}

		/// <summary>
		/// A collection of all the <see cref="ResponseNode" />s contained in this <see cref="ResponseNode" />.
		/// </summary>
		public ReadOnlyCollection<ResponseNode> ResponseNodes
		{
			// The wrapper is a live view of the list, so a later SetData or merge shows through
			// it, and enumerating it during one can throw.
			get { return _ResponseNodes.AsReadOnly(); }
		}

		/// <summary>
		/// A collection of all the <see cref="ResponseItem" />s contained in this <see cref="ResponseNode" />.
		/// </summary>
		public ReadOnlyCollection<ResponseItem> ResponseItems
		{
			get { return _ResponseItems.AsReadOnly(); }
		}

		#endregion
	}
}
