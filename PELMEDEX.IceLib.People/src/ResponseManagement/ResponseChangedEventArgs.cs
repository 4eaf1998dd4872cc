using System;
using PELMEDEX.IceLib.People.ResponseManagement;

namespace PELMEDEX.IceLib.People.ResponseManagement
{
	/// <summary>
	/// The event arguments for a ResponseChanged event.
	/// </summary>
	public class ResponseChangedEventArgs : EventArgs
	{
		#region Public properties

		/// <summary>
		/// Gets whether a document or item changed.
		/// </summary>
		/// <value>
		/// What changed in this event.
		/// </value>
		public ChangedResponseType ChangedResponseType
		{
			get { return _ItemType; }
		}

		/// <summary>
		/// Gets the response item that changed.  Or null if a document changed in this event.
		/// </summary>
		/// <value>
		/// The response item that changed.
		/// </value>
		public ResponseItem ResponseItem
		{
			// Each getter returns its field only for the matching kind, so a document passed with
			// an item event stays hidden.
			get { return ChangedResponseType == ChangedResponseType.ResponseItem ? _Item : null; }
		}

		/// <summary>
		/// Gets the server document that changed or null if no server document changed or a response item changed.
		/// </summary>
		/// <value>
		/// The server document that changed.
		/// </value>
		public ResponseDocument ServerDocument
		{
			// A user document event returns null here even though _Document is set; callers must
			// pick the property that matches ChangedResponseType.
			get { return ChangedResponseType == ChangedResponseType.ServerDocument ? _Document : null; }
		}

		/// <summary>
		/// Gets the user document that changed or null if no user document changed or a response item changed.
		/// </summary>
		/// <value>
		/// The user document that changed.
		/// </value>
		public ResponseDocument UserDocument
		{
			get { return ChangedResponseType == ChangedResponseType.UserDocument ? _Document : null; }
		}
		#endregion

		#region Internals

		internal ResponseDocument _Document;
		internal ResponseItem _Item;
		internal ChangedResponseType _ItemType;
		/// <summary>
		/// _ChangeType has no public getter here, so handlers cannot read it from this class.
		/// </summary>
		internal ChangeType _ChangeType;

		internal ResponseChangedEventArgs(ChangeType changeType, ChangedResponseType itemType, ResponseDocument doc, ResponseItem item)
		{
			_ItemType = itemType;
			_Document = doc;
			_Item = item;
			_ChangeType = changeType;
		}

		internal ResponseChangedEventArgs Clone()
		{
			// The clone is shallow: it shares the same document and item, so changes made to them
			// show through every copy.
			return new ResponseChangedEventArgs(_ChangeType, _ItemType, _Document, _Item);
		}

		#endregion
	}
}
