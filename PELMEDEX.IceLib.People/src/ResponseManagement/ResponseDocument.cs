using System;
using System.Linq;
using System.Xml;
using PELMEDEX.IceLib;

namespace PELMEDEX.IceLib.People.ResponseManagement
{
	/// <summary>
	/// Represents a root node in a response library tree.
	/// </summary>
	public class ResponseDocument : ResponseNode
	{
		#region Internals

		internal string _Description = String.Empty;
		internal string _Server = String.Empty;

		internal ResponseDocument(string name, string description, string server)
			: base(name)
		{
			_Description = description;
			_Server = server;
		}

		internal ResponseDocument(bool editable, IceLib.Internal.XMLRxDoc src)
			: base(editable, src)
		{
			if (src != null)
			{
				// Server is read only here and in the name-based constructor; Reconstruct and
				// Merge update Description but leave Server as it was.
				_Server = src.Server;
				_Description = src.Description;
			}
		}

		/// <summary>
		/// Converts a ResponseDocument to an XMLRxDoc.
		/// </summary>
		internal IceLib.Internal.XMLRxDoc ToXmlRxDoc()
		{
			IceLib.Internal.XMLRxDoc xmlDoc = new IceLib.Internal.XMLRxDoc();
			SetXmlRxNodeValues(xmlDoc);
			xmlDoc.Server = _Server;
			xmlDoc.Description = _Description;
			AddNodesAndItemsToXmlRxNode(xmlDoc);
			return xmlDoc;
		}

		/// <summary>
		/// Reconstructs a <see cref="ResponseDocument" /> with the given <see cref="IceLib.Internal.XMLRxDoc" /> value.
		/// Used at the beginning of every reconstruct method, contains base functionality for reconstruction.
		/// </summary>
		/// <param name="xmlDoc">The XMLRxDoc value to get the data from.</param>
		internal virtual void Reconstruct(IceLib.Internal.XMLRxDoc xmlDoc)
		{
			// A null document empties the whole tree and both strings, but the Guid and name stay,
			// so data for this document can still be applied later.
			if (xmlDoc == null)
			{
				// These clears take no lock, unlike the list changes made in SetData and
				// MergeData.
				_ResponseItems.Clear();
				_ResponseNodes.Clear();
				_Description = String.Empty;
				_Server = String.Empty;
				return;
			}

			// Data whose Guid or title differs from this document is ignored without notice, so a
			// document renamed locally no longer accepts data under its old title.
			if (!_Guid.Equals(XmlConvert.ToGuid(xmlDoc.Guid)) || (xmlDoc.Title != _Name))
			{
				return;
			}

			_Description = xmlDoc.Description;
			// The flag is false, so any new nodes and items are read-only;
			// EditableResponseDocument overrides this to pass true.
			SetData(false, xmlDoc);
		}

		/// <summary>
		/// Performs a merge from one <see cref="ResponseDocument" /> to another.
		/// Used at the beginning of every merge method, contains base functionality for reconstruction.
		/// </summary>
		/// <param name="xmlDoc">The <see cref="ResponseDocument" /> being copied.</param>
		internal virtual void Merge(IceLib.Internal.XMLRxDoc xmlDoc)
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
            // Local items and nodes not in the data are kept at this level only, as
            // ResponseNode.MergeData does.
            MergeData(false, xmlDoc);
		}

		#endregion

		#region Externals

		/// <summary>
		/// Gets the description of the <see cref="ResponseDocument" />.
		/// </summary>
		public string Description
		{
			get { return _Description; }
		}

		#endregion
	}
}
