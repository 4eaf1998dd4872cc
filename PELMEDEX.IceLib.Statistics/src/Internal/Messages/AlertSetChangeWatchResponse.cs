/*
 * Carries the reply to an alert-set change-watch request as AlertSetXml, a list of strings sent as
 * an Int32 count followed by the strings. When the base Response reports an error, reading stops
 * before the count, leaving the current list in place.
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
	internal class AlertSetChangeWatchResponse : Response
	{
		public List<string> AlertSetXml
		{
			get { return _AlertSetXml; }
			set {_AlertSetXml = value;}
		}
		protected List<string> _AlertSetXml = new List<string>();


		#region SendTo

		public override int ThinBridgeMessageId
		{
			get { return InternalThinManagerEventIds.eThinManagerReq_AlertSetChangeWatch; }
		}

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if(! base.SendTo(session, writer))
			{
				return false;
			}

			// The count goes first so the reader knows how many strings follow; AlertSetXml must
			// not be null here, since its Count is read.
			writer.Write(_AlertSetXml.Count);
			for(int i = 0; i < _AlertSetXml.Count; ++i)
			{
				string value = _AlertSetXml[i];
				writer.Write(value);
			}

			return true;
		}

		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			base.ReadFrom(session, reader);
			return ReadFromAfterResponse(session, reader);
		}

		#endregion

		#region ReadFromAfterResponse

		internal AlertSetChangeWatchResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			if(Error.IsInError)
			{
				return this;
			}

			// For a count of 2, two strings are read and a new list replaces the old one; zero or
			// a negative count yields an empty list.
			int count = reader.ReadInt32();
			List<string> list = new List<string>();
			for(int i = 0; i < count; ++i)
			{
				string value = reader.ReadString();
				list.Add(value);
			}
			AlertSetXml = list;

			return this;
		}

		#endregion
	}
}
