/*
 * Serializes a change-watch request consisting of a required list of AlertCategoryWatch entries
 * and an optional trailing ExplicitMessageVersion. On send the list goes out as an Int32 count,
 * then each entry through its own SendTo, and the version is appended only when its setter was
 * called. ReadFromAfterRequest mirrors this order, building fresh AlertCategoryWatch objects and
 * reading the version only when bytes remain. The list must be written before the optional field,
 * because the reader's end-of-stream test only works for a field at the tail.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

// ReSharper disable CheckNamespace

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	internal class AlertCatalogChangeWatchRequest : Request
	{
		public List<AlertCategoryWatch> CategoryWatches
		{
			get { return _CategoryWatches; }
			set {_CategoryWatches = value;}
		}
		protected List<AlertCategoryWatch> _CategoryWatches = new List<AlertCategoryWatch>();

		private const int DefaultValueForExplicitMessageVersion = 0;
		protected int _ExplicitMessageVersion;
		protected bool _InternalUseOnlyHasSetExplicitMessageVersion = false;
		public int ExplicitMessageVersion
		{
			get { return _ExplicitMessageVersion; }
			set
			{
				_ExplicitMessageVersion = value;
				_InternalUseOnlyHasSetExplicitMessageVersion = true;
			}
		}

		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_AlertCatalogChangeWatch; }
		}

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if(! base.SendTo(session, writer))
			{
				return false;
			}

			// CategoryWatches must not be null here, since its Count is read unconditionally.
			writer.Write(_CategoryWatches.Count);
			for(int i = 0; i < _CategoryWatches.Count; ++i)
			{
				AlertCategoryWatch value = _CategoryWatches[i];
					value.SendTo(session, writer);
			}
			bool sendOptionalFields = true;

			// Optional field ExplicitMessageVersion
			if(_InternalUseOnlyHasSetExplicitMessageVersion ) {
				AssertIsAllowedToSendOptionalField(sendOptionalFields, "ExplicitMessageVersion");
				writer.Write(ExplicitMessageVersion);
			}
			else{
				sendOptionalFields = false;
			}
			return true;
		}

		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterRequest(session, reader);
		}

		internal AlertCatalogChangeWatchRequest ReadFromAfterRequest(Session session, NotifierReader reader)
		{

			// The count is always present; for example 3 makes the loop read three watches in
			// sequence, each consuming its own bytes before the next starts, and a count of 0
			// gives an empty list.
			int count = reader.ReadInt32();
			List<AlertCategoryWatch> list = new List<AlertCategoryWatch>();
			for(int i = 0; i < count; ++i)
			{
				AlertCategoryWatch value = new AlertCategoryWatch();
				value.ReadFrom(session, reader);
				list.Add(value);
			}
			CategoryWatches = list;

			// Optional field ExplicitMessageVersion
			if(reader.BaseStream.Position != reader.BaseStream.Length)
			{ // The stream has more data, so we can attempt to deserialize.
				ExplicitMessageVersion = reader.ReadInt32();
			}

			return this;
		}

	}
}
