/*
 * Carries one set of changes to a watched parameter query's results as a nested item with no
 * header of its own. SendTo writes the query and then count-prefixed lists of added, changed and
 * removed value paths, and ReadFrom reads them back in that order.
 * BulkParameterQueryResultsChangeEvent writes and reads a counted sequence of these items, so the
 * write and read layouts here must stay matched. That layout is the same as the body
 * ParameterQueryResultsChangeEvent writes after its event header.
 */
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.ThinBridge;
using Message = PELMEDEX.IceLib.Internal.Messages.Message;

namespace PELMEDEX.IceLib.Statistics.Internal.Messages
{
	/// <summary>
	/// Unlike ParameterQueryResultsChangeEvent, this derives from Message, overrides no message id
	/// and calls no base SendTo or ReadFrom, so nothing comes before the query in the stream.
	/// </summary>
	internal class ParameterQueryResultsChanges : Message
	{
		protected AssociatedParameterQuery _Query;
		protected bool _InternalUseOnlyHasSetQuery;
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
		/// Sends the message to the session and writes it to the writer&#46;
		/// </summary>
		/// <param name="session">The Session&#46;</param>
		/// <param name="writer">The NotifierWriter&#46;</param>
		/// <returns>A value indicating success&#46;</returns>
		public override bool SendTo(Session session, NotifierWriter writer)
		{
            // Checked before anything is written. ReadFrom assigns Query through the property, so
            // an instance that was read in passes this check.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetQuery, "Query");
			Query.SendTo(session, writer);
			// For 1 added, 0 changed and 2 removed paths, the output after the query is: 1, path,
			// 0, 2, path, path.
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

			// This method has no false return of its own once the query and all three lists are
			// written.
			return true;
		}

		/// <summary>
		/// Reads the message from the specified reader&#46;
		/// </summary>
		/// <param name="session">The ELM session&#46;</param>
		/// <param name="reader">The NotifierReader&#46;</param>
		/// <returns>The Message read&#46;</returns>
		public override Message ReadFrom(Session session, NotifierReader reader)
		{
			// The new query is assigned through the property first, which sets the flag SendTo
			// checks, and only then filled in from the reader.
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
			// A new list replaces the field instead of being appended to, so earlier list
			// references are left unchanged.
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

			// Returns this instance so that the bulk event's reader can add it to its list after
			// reading.
			return this;
		}
	}
}
