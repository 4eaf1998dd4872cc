/*
 * Carries the reply to a change-watch request as AlertSetXml, a list of strings sent as an Int32
 * count followed by the strings in order. The reader skips the list entirely when the base
 * Response marks an error, leaving whatever list the instance already held.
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
	internal class AlertCatalogChangeWatchResponse : Response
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
			get { return InternalThinManagerEventIds.eThinManagerReq_AlertCatalogChangeWatch; }
		}

		public override bool SendTo(Session session, NotifierWriter writer)
		{
			if(! base.SendTo(session, writer))
			{
				return false;
			}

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

		internal AlertCatalogChangeWatchResponse ReadFromAfterResponse(Session session, NotifierReader reader)
		{
			if(Error.IsInError)
			{
				return this;
			}

			// For a count of 2 the loop reads two strings, and the new list replaces the old one;
			// a count of 0 or less produces an empty list.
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
