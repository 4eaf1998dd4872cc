/*
 * Immutable data for one recorder database notification: its notification class, object and
 * recording ids, a question id, a tag or attribute name and value, a version number and a caller
 * id.
 */
#region Using directives

using System;

#endregion

namespace PELMEDEX.IceLib.QualityManagement
{
	/// <summary>
	/// Internal to the assembly; every field is set once in the constructor and exposed only
	/// through getters.
	/// </summary>
	class RecorderDatabaseUpdateEventArgs : EventArgs
	{
		private readonly RecorderDatabaseNotificationType _NotificationClass;
		private readonly int _ObjectId;
		private readonly string _RecordingId;
		private readonly string _QnId;
		private readonly string _TagAttrName;
		private readonly string _AttrValue;
		private readonly int _Version;
		private readonly string _CallerICUid;

		internal RecorderDatabaseUpdateEventArgs(RecorderDatabaseNotificationType notificationClass, int objectId, string recordingId, string qnId, string tagAttrName, string attrValue, int version, string callerICUid)
		{
			// Only recordingId is required. The other strings may be null, and both integers
			// accept any value, including zero and negatives.
			if (recordingId == null)
			{
				throw new ArgumentNullException("recordingId");
			}

			_NotificationClass = notificationClass;
			_ObjectId = objectId;
			_RecordingId = recordingId;
			_QnId = qnId;
			_TagAttrName = tagAttrName;
			_AttrValue = attrValue;
			_Version = version;
			_CallerICUid = callerICUid;
		}

		/// <summary>
		/// Never null, because the constructor rejects a null recordingId.
		/// </summary>
		public string RecordingId
		{
			get { return _RecordingId; }
		}

		public RecorderDatabaseNotificationType NotificationClass
		{
			get { return _NotificationClass; }
		}

		public int ObjectId
		{
			get { return _ObjectId; }
		}

		public string QnId
		{
			get { return _QnId; }
		}

		public string TagAttrName
		{
			get { return _TagAttrName; }
		}

		public string AttrValue
		{
			get { return _AttrValue; }
		}

		public int Version
		{
			get { return _Version; }
		}

		public string CallerICUid
		{
			get { return _CallerICUid; }
		}
	}
}
