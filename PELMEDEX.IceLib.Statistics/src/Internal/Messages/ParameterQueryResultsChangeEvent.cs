/*
 * Serializes and deserializes an event reporting how the result set of a watched parameter query
 * changed. SendTo writes the base event header, then the query, then three count-prefixed lists of
 * value paths in the order added, changed, removed. ReadFrom reads the base header and hands off
 * to ReadFromAfterEvent, which reads the same fields in the same order. Both sides must keep that
 * order in step, because the only thing marking where each list ends is its leading count.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	internal class ParameterQueryResultsChangeEvent : Event
	{
		/// <summary>
		/// Assigned only through the Query property, so _InternalUseOnlyHasSetQuery records that an
		/// assignment happened; SendTo checks that flag before writing.
		/// </summary>
		protected AssociatedParameterQuery _Query;
		protected bool _InternalUseOnlyHasSetQuery;
		/// <summary>
		/// Each list starts empty, so an event whose lists were never assigned writes a count of 0
		/// for each and no elements.
		/// </summary>
		protected List<AssociatedParameterValuePath> _PathsAdded = new List<AssociatedParameterValuePath>();
		protected List<AssociatedParameterValuePath> _PathsChanged = new List<AssociatedParameterValuePath>();
		protected List<AssociatedParameterValuePath> _PathsRemoved = new List<AssociatedParameterValuePath>();

		/// <summary>
		/// Gets or sets the query&#46;
		/// </summary>
		public AssociatedParameterQuery Query
		{
			get { return _Query;  }
			set 
            { 
                _Query = value;   
				_InternalUseOnlyHasSetQuery = true;
            }
		}

		/// <summary>
		/// Gets or sets the paths added&#46;
		/// </summary>
		public List<AssociatedParameterValuePath> PathsAdded
		{
			get { return _PathsAdded;  }
			set { _PathsAdded = value;  }
		}

		/// <summary>
		/// Gets or sets the paths changed&#46;
		/// </summary>
		public List<AssociatedParameterValuePath> PathsChanged
		{
			get { return _PathsChanged;  }
			set { _PathsChanged = value;  }
		}

		/// <summary>
		/// Gets or sets the paths removed&#46;
		/// </summary>
		public List<AssociatedParameterValuePath> PathsRemoved
		{
			get { return _PathsRemoved;  }
			set { _PathsRemoved = value;  }
		}

		/// <summary>
		/// Gets the ThinBridge message id&#46;
		/// </summary>
		public override int ThinBridgeMessageId
		{
			get { return InternalThinSessionEventIds.eThinSessionEvt_ParameterQueryResultsChange; }
		}

		/// <summary>
		/// Sends the message to the session and writes it to the writer&#46;
		/// </summary>
		/// <param name="session">The Session&#46;</param>
		/// <param name="writer">The NotifierWriter&#46;</param>
		/// <returns>A value indicating success&#46;</returns>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
			// If writing the base event header fails, this returns false before any of this
			// event's body is written.
			if (!base.SendTo(session, writer))
				return false;

            // Any assignment through the Query property sets this flag, including the one in
            // ReadFromAfterEvent, so an event that was read in can be written again without
            // setting Query again.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetQuery, "Query");
			Query.SendTo(session, writer);
			// For 2 added, 0 changed and 1 removed paths, the stream after the query is: 2, path,
			// path, 0, 1, path.
			writer.Write(_PathsAdded.Count);
			for(int cur = 0; cur < _PathsAdded.Count; cur++)
			{
				AssociatedParameterValuePath obj = (AssociatedParameterValuePath) _PathsAdded[cur];
				obj.SendTo(session, writer);
			}
			writer.Write(_PathsChanged.Count);
			for(int cur = 0; cur < _PathsChanged.Count; cur++)
			{
				AssociatedParameterValuePath obj = (AssociatedParameterValuePath) _PathsChanged[cur];
				obj.SendTo(session, writer);
			}
			writer.Write(_PathsRemoved.Count);
			for(int cur = 0; cur < _PathsRemoved.Count; cur++)
			{
				AssociatedParameterValuePath obj = (AssociatedParameterValuePath) _PathsRemoved[cur];
				obj.SendTo(session, writer);
			}

			return true;
		}

		/// <summary>
		/// Reads the event from the specified reader&#46;
		/// </summary>
		/// <param name="session">The ELM session&#46;</param>
		/// <param name="reader">The NotifierReader&#46;</param>
		/// <returns>The Event read&#46;</returns>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// The base header must be consumed first so that the reader is positioned at the
			// serialized query.
			base.ReadFrom(session, reader);
			
			return ReadFromAfterEvent(session, reader);
		}

		internal ParameterQueryResultsChangeEvent ReadFromAfterEvent(Session session, NotifierReader reader)
		{
			// Assigning through the property sets the has-set flag before the query's fields are
			// filled in from the reader.
			Query = new AssociatedParameterQuery();
			Query.ReadFrom(session, reader);
			// A count of 0 or less skips the loop and yields an empty list.
			int pathsAddedCount = reader.ReadInt32();
			List<AssociatedParameterValuePath> localPathsAdded = new List<AssociatedParameterValuePath>();
			for(int cur = 0; cur < pathsAddedCount; cur++)
			{
				AssociatedParameterValuePath obj = new AssociatedParameterValuePath();
				obj.ReadFrom(session, reader);
				localPathsAdded.Add(obj);
			}
			// A new list replaces the field, so any list a caller obtained earlier from PathsAdded
			// is left unchanged.
			PathsAdded = localPathsAdded;
			int pathsChangedCount = reader.ReadInt32();
			List<AssociatedParameterValuePath> localPathsChanged = new List<AssociatedParameterValuePath>();
			for(int cur = 0; cur < pathsChangedCount; cur++)
			{
				AssociatedParameterValuePath obj = new AssociatedParameterValuePath();
				obj.ReadFrom(session, reader);
				localPathsChanged.Add(obj);
			}
			PathsChanged = localPathsChanged;
			int pathsRemovedCount = reader.ReadInt32();
			List<AssociatedParameterValuePath> localPathsRemoved = new List<AssociatedParameterValuePath>();
			for(int cur = 0; cur < pathsRemovedCount; cur++)
			{
				AssociatedParameterValuePath obj = new AssociatedParameterValuePath();
				obj.ReadFrom(session, reader);
				localPathsRemoved.Add(obj);
			}
			PathsRemoved = localPathsRemoved;

			// Returns the same instance so that ReadFrom can hand it back typed as Message.
			return this;
		}
	}
}
