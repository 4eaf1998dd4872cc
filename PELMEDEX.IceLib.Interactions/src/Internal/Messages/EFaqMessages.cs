    /*
     * Defines the eFaq messages: marking an entry used, running a query, and starting or stopping
     * a watch, each with its reply. It also defines nested records (query topics, servers, server
     * topics and topic attributes) that write and read themselves inline inside a parent. The
     * request types derive from EFaqRequest, whose SendTo writes the base request part and then a
     * constant streaming version of 1, and whose ReadFrom reads that part and the version before
     * the subclass reads its own fields. Replies let the base class read first and skip their
     * payload when base.Error reports an error. Lists travel as an int count followed by each item
     * in list order.
     */
    using System;
    using System.Collections.Generic;

    using PELMEDEX.IceLib;
    using PELMEDEX.IceLib.Connection;

    using PELMEDEX.ThinBridge;
    using Message = PELMEDEX.IceLib.Internal.Messages.Message;
    using PELMEDEX.IceLib.Internal.Messages;

    using PELMEDEX.IceLib.Interactions.Internal.Attributes;

    namespace PELMEDEX.IceLib.Interactions.Internal.Messages
    {
        /// <summary>
        /// Common base of the eFaq requests here; its attribute has DataOnly set, unlike the
        /// attributes of its subclasses.
        /// </summary>
        [ICWSMethod( "eFaqRequest", 
            DataOnly = true, 
            DefaultTimeout = 30000, 
            DefaultBatchItemTimeout = 300000)]
        internal class EFaqRequest : Request
        {
            #region Public Properties
            /// <summary>
            /// Constant, so every request built from this class sends version 1; the value read
            /// back in ReadFromAfterRequest is not stored here.
            /// </summary>
            public ushort StreamingVersion
            {
                get { return 1; }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                if (!base.SendTo(session, writer))
                {
                    return false;
                }
                // Written after the base request part and before any subclass field, because each
                // subclass SendTo calls this method first.
                writer.Write(this.StreamingVersion);
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                base.ReadFrom(session, reader);
                return ReadFromAfterRequest(session, reader);
            }

            internal EFaqRequest ReadFromAfterRequest(Session session, NotifierReader reader)
            {
                // Consumes the version so that subclass readers start at their first field; the
                // value is discarded and StreamingVersion still reports 1.
                ushort streamingVersion = reader.ReadUInt16();
                return this;
            }
            #endregion
        }

        [ICWSMethod( "eFaqMarkUsedRequest", 
            ConfigurableTimeout = true, 
            DefaultTimeout = 30000, 
            DefaultBatchItemTimeout = 300000)]
        internal class EFaqMarkUsedRequest : EFaqRequest
        {
            #region Public Properties
            public string ServerName
            {
                get
                {
                    return _ServerName;
                }
                set
                {
                    _ServerName = value;
                    _InternalUseOnlyHasSetServerName = true;
                }
            }
            protected string _ServerName;
            protected bool _InternalUseOnlyHasSetServerName;

            public string EntryId
            {
                get
                {
                    return _EntryId;
                }
                set
                {
                    _EntryId = value;
                    _InternalUseOnlyHasSetEntryId = true;
                }
            }
            protected string _EntryId;
            protected bool _InternalUseOnlyHasSetEntryId;

            public long QueryId
            {
                get
                {
                    return _QueryId;
                }
                set
                {
                    _QueryId = value;
                    _InternalUseOnlyHasSetQueryId = true;
                }
            }
            protected long _QueryId;
            protected bool _InternalUseOnlyHasSetQueryId;

            public override int ThinBridgeMessageId
            {
                get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EFaqMarkUsed; }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                if (!base.SendTo(session, writer))
                {
                    return false;
                }
                // By this point base.SendTo has written the request part and the version; the
                // three fields then go out as ServerName, EntryId, QueryId, each preceded by a
                // check of its has-set flag.
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetServerName, "ServerName");
                writer.Write(this.ServerName);
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEntryId, "EntryId");
                writer.Write(this.EntryId);
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetQueryId, "QueryId");
                // QueryId is a long and is read back with ReadInt64; the writer and reader must
                // keep the same width or every later field shifts.
                writer.Write(this.QueryId);
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                // base.ReadFrom here is EFaqRequest.ReadFrom, which reads the request part and the
                // version and returns this same instance.
                base.ReadFrom(session, reader);
                return ReadFromAfterEFaqRequest(session, reader);
            }

            /// <summary>
            /// Assumes the request part and the version are already consumed, so it starts directly
            /// at ServerName.
            /// </summary>
            internal EFaqMarkUsedRequest ReadFromAfterEFaqRequest(Session session, NotifierReader reader)
            {
                this.ServerName = reader.ReadString();
                this.EntryId = reader.ReadString();
                this.QueryId = reader.ReadInt64();
                return this;
            }
            #endregion
        }

        [ICWSResponse( "eFaqMarkUsedRequest")]
        internal class EFaqMarkUsedResponse : Response
        {
            #region Public Properties
            public override int ThinBridgeMessageId
            {
                // Same id as EFaqMarkUsedRequest, pairing the reply with its request.
                get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EFaqMarkUsed; }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                if (!base.SendTo(session, writer))
                {
                    return false;
                }
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                base.ReadFrom(session, reader);
                return ReadFromAfterResponse(session, reader);
            }

            internal EFaqMarkUsedResponse ReadFromAfterResponse(Session session, NotifierReader reader)
            {
                // First check Status and see if all is well.
                if (base.Error.IsInError)
                {
                    return this;
                }
                // The reply is returned unchanged whether or not base.Error reports an error,
                // since this reply defines no fields of its own to read.
                return this;
            }
            #endregion
        }

        /// <summary>
        /// Nested record written inside EFaqQueryRequest. It extends Message directly, so its
        /// SendTo and ReadFrom handle only its own fields, with no header and no base call.
        /// </summary>
        internal class EFaqQueryTopic : Message
        {
            #region Fields
            /// <summary>
            /// Empty by default, which writes a zero count; the list has no has-set flag, so an
            /// untouched list is sent without any check.
            /// </summary>
            protected List<string> _Attributes = new List<string>();
            #endregion // Fields

            #region Public Properties
            public string Name
            {
                get
                {
                    return _Name;
                }
                set
                {
                    _Name = value;
                    _InternalUseOnlyHasSetName = true;
                }
            }
            protected string _Name;
            protected bool _InternalUseOnlyHasSetName;

            public List<string> Attributes
            {
                get
                {
                    return _Attributes;
                }
                set
                {
                    _Attributes = value;
                }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                // Name is checked and written first, then the attribute count and each attribute
                // string; ReadFrom reads them back in this order.
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetName, "Name");
                writer.Write(this.Name);
                writer.Write(this._Attributes.Count);
                for (int _77zzCollection4 = 0; _77zzCollection4 < this._Attributes.Count; ++_77zzCollection4)
                {
                    // Attributes
                    string _Attributes = this._Attributes[_77zzCollection4];
                    writer.Write(_Attributes);
                    ;
                }
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                // No base call: the parent has already positioned the reader at this topic's Name.
                this.Name = reader.ReadString();
                // A count of zero or less yields an empty attribute list rather than an error.
                int countAttributes = (int)reader.ReadInt32();
                List<string> readAttributes = new List<string>();
                for (int ii = 0; ii < countAttributes; ++ii)
                {
                    // Attributes
                    string Attributes = reader.ReadString();
                    readAttributes.Add(Attributes);
                    ;
                }
                this.Attributes = readAttributes;
                return this;
            }
            #endregion // Serialization Routines

        }

        [ICWSMethod( "eFaqQueryRequest", 
            ConfigurableTimeout = true, 
            DefaultTimeout = 30000, 
            DefaultBatchItemTimeout = 300000, 
            MinimumSupportedStreamVersion = 5613)]
        internal class EFaqQueryRequest : EFaqRequest
        {
            #region Fields
            /// <summary>
            /// Starts empty, so a query with no topics writes a count of 0 and no topic records.
            /// </summary>
            protected List<EFaqQueryTopic> _Topics = new List<EFaqQueryTopic>();
            #endregion // Fields

            #region Public Properties
            public string Query
            {
                get
                {
                    return _Query;
                }
                set
                {
                    _Query = value;
                    _InternalUseOnlyHasSetQuery = true;
                }
            }
            protected string _Query;
            protected bool _InternalUseOnlyHasSetQuery;

            public string ServerName
            {
                get
                {
                    return _ServerName;
                }
                set
                {
                    _ServerName = value;
                    _InternalUseOnlyHasSetServerName = true;
                }
            }
            protected string _ServerName;
            protected bool _InternalUseOnlyHasSetServerName;

            public string RequestId
            {
                get
                {
                    return _RequestId;
                }
                set
                {
                    _RequestId = value;
                    _InternalUseOnlyHasSetRequestId = true;
                }
            }
            protected string _RequestId;
            protected bool _InternalUseOnlyHasSetRequestId;

            public double MinimumGrade
            {
                get
                {
                    return _MinimumGrade;
                }
                set
                {
                    _MinimumGrade = value;
                    _InternalUseOnlyHasSetMinimumGrade = true;
                }
            }
            protected double _MinimumGrade;
            protected bool _InternalUseOnlyHasSetMinimumGrade;

            public double ScoreThreshold
            {
                get
                {
                    return _ScoreThreshold;
                }
                set
                {
                    _ScoreThreshold = value;
                    _InternalUseOnlyHasSetScoreThreshold = true;
                }
            }
            protected double _ScoreThreshold;
            protected bool _InternalUseOnlyHasSetScoreThreshold;

            public int QueryMode
            {
                get
                {
                    return _QueryMode;
                }
                set
                {
                    _QueryMode = value;
                    _InternalUseOnlyHasSetQueryMode = true;
                }
            }
            protected int _QueryMode;
            protected bool _InternalUseOnlyHasSetQueryMode;

            public int MaximumResults
            {
                get
                {
                    return _MaximumResults;
                }
                set
                {
                    _MaximumResults = value;
                    _InternalUseOnlyHasSetMaximumResults = true;
                }
            }
            protected int _MaximumResults;
            protected bool _InternalUseOnlyHasSetMaximumResults;

            public List<EFaqQueryTopic> Topics
            {
                get
                {
                    return _Topics;
                }
                set
                {
                    _Topics = value;
                }
            }

            public override int ThinBridgeMessageId
            {
                get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EFaqQuery; }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                if (!base.SendTo(session, writer))
                {
                    return false;
                }
                // Seven scalar fields follow the version. Each is passed to
                // AssertFieldSetBeforeWriting with its has-set flag, so a query built from scratch
                // needs every one assigned through its property for the flag to read true.
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetQuery, "Query");
                writer.Write(this.Query);
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetServerName, "ServerName");
                writer.Write(this.ServerName);
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRequestId, "RequestId");
                writer.Write(this.RequestId);
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMinimumGrade, "MinimumGrade");
                // MinimumGrade and ScoreThreshold are both doubles read back with ReadDouble in
                // these same slots; reordering them here without changing the reader would
                // silently swap the two values.
                writer.Write(this.MinimumGrade);
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetScoreThreshold, "ScoreThreshold");
                writer.Write(this.ScoreThreshold);
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetQueryMode, "QueryMode");
                writer.Write(this.QueryMode);
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMaximumResults, "MaximumResults");
                writer.Write(this.MaximumResults);
                // Topics go out as a count followed by each topic's own output. For two topics the
                // stream holds 2, then the first topic's Name, attribute count and attributes,
                // then the same for the second topic.
                writer.Write(this._Topics.Count);
                for (int _77zzCollection4 = 0; _77zzCollection4 < this._Topics.Count; ++_77zzCollection4)
                {
                    // Topics
                    EFaqQueryTopic _Topics = this._Topics[_77zzCollection4];
                    // Each entry must be non-null; the topic writes only its own fields, straight
                    // into this writer.
                    _Topics.SendTo(session, writer);
                    ;
                }
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                // Chains through EFaqRequest.ReadFrom so the request part and the version are
                // consumed before Query is read.
                base.ReadFrom(session, reader);
                return ReadFromAfterEFaqRequest(session, reader);
            }

            internal EFaqQueryRequest ReadFromAfterEFaqRequest(Session session, NotifierReader reader)
            {
                this.Query = reader.ReadString();
                this.ServerName = reader.ReadString();
                this.RequestId = reader.ReadString();
                this.MinimumGrade = reader.ReadDouble();
                this.ScoreThreshold = reader.ReadDouble();
                this.QueryMode = reader.ReadInt32();
                this.MaximumResults = reader.ReadInt32();
                // Each topic is created fresh and fills itself from the stream, so this count
                // decides how many topic records are consumed before the reader moves on.
                int countTopics = (int)reader.ReadInt32();
                List<EFaqQueryTopic> readTopics = new List<EFaqQueryTopic>();
                for (int ii = 0; ii < countTopics; ++ii)
                {
                    // Topics
                    EFaqQueryTopic Topics = new EFaqQueryTopic();
                    Topics.ReadFrom(session, reader);
                    readTopics.Add(Topics);
                    ;
                }
                // Replaces the topics list rather than appending to it.
                this.Topics = readTopics;
                return this;
            }
            #endregion
        }

        [ICWSResponse( "eFaqQueryRequest")]
        internal class EFaqQueryResponse : Response
        {
            #region Public Properties
            public string ResultsXML
            {
                get
                {
                    return _ResultsXML;
                }
                set
                {
                    _ResultsXML = value;
                    _InternalUseOnlyHasSetResultsXML = true;
                }
            }
            protected string _ResultsXML;
            protected bool _InternalUseOnlyHasSetResultsXML;

            public override int ThinBridgeMessageId
            {
                // Shares the EFaqQuery id with the request.
                get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EFaqQuery; }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                if (!base.SendTo(session, writer))
                {
                    return false;
                }
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetResultsXML, "ResultsXML");
                writer.Write(this.ResultsXML);
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                base.ReadFrom(session, reader);
                return ReadFromAfterResponse(session, reader);
            }

            internal EFaqQueryResponse ReadFromAfterResponse(Session session, NotifierReader reader)
            {
                // First check Status and see if all is well.
                if (base.Error.IsInError)
                {
                    return this;
                }
                // ResultsXML is read only when no error is reported; on error it keeps its
                // previous value, null for a fresh reply, and its has-set flag stays false.
                this.ResultsXML = reader.ReadString();
                return this;
            }
            #endregion
        }
        /// <summary>
        /// Unlike the other eFaq requests, its DefaultBatchItemTimeout equals its DefaultTimeout.
        /// </summary>
        [ICWSMethod( "SetEfaqWatchRequest", 
            ConfigurableTimeout = true, 
            DefaultTimeout = 30000, 
            DefaultBatchItemTimeout = 30000, 
            MinimumSupportedStreamVersion = 5613)]
        internal class SetEFaqWatchRequest : EFaqRequest
        {
            #region Public Properties
            public bool StartWatch
            {
                get
                {
                    return _StartWatch;
                }
                set
                {
                    _StartWatch = value;
                    _InternalUseOnlyHasSetStartWatch = true;
                }
            }
            protected bool _StartWatch;
            protected bool _InternalUseOnlyHasSetStartWatch;

            public override int ThinBridgeMessageId
            {
                get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_SetEFaqWatch; }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                if (!base.SendTo(session, writer))
                {
                    return false;
                }
                // StartWatch has a has-set flag even though it is a bool, so an explicitly
                // assigned false and an untouched default differ only in that flag.
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStartWatch, "StartWatch");
                writer.Write(this.StartWatch);
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                base.ReadFrom(session, reader);
                return ReadFromAfterEFaqRequest(session, reader);
            }

            internal SetEFaqWatchRequest ReadFromAfterEFaqRequest(Session session, NotifierReader reader)
            {
                // Assigned through the property, so a request that was read in has its flag set
                // and can be written again.
                this.StartWatch = reader.ReadBoolean();
                return this;
            }
            #endregion
        }

        /// <summary>
        /// Nested name and int value pair written inside each EFaqServerTopic; like the other
        /// nested records, it has no header and relies on its parent to position the reader.
        /// </summary>
        internal class EFaqTopicAttributes : Message
        {
            #region Public Properties
            public string Name
            {
                get
                {
                    return _Name;
                }
                set
                {
                    _Name = value;
                    _InternalUseOnlyHasSetName = true;
                }
            }
            protected string _Name;
            protected bool _InternalUseOnlyHasSetName;

            public int Value
            {
                get
                {
                    return _Value;
                }
                set
                {
                    _Value = value;
                    _InternalUseOnlyHasSetValue = true;
                }
            }
            protected int _Value;
            protected bool _InternalUseOnlyHasSetValue;
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetName, "Name");
                writer.Write(this.Name);
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetValue, "Value");
                writer.Write(this.Value);
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                // Reads Name then Value, the same order SendTo writes them.
                this.Name = reader.ReadString();
                this.Value = reader.ReadInt32();
                return this;
            }
            #endregion // Serialization Routines

        }

        /// <summary>
        /// Nested topic record inside EFaqServer: a name, a description and a list of
        /// EFaqTopicAttributes, where each attribute is written by its own SendTo.
        /// </summary>
        internal class EFaqServerTopic : Message
        {
            #region Fields
            protected List<EFaqTopicAttributes> _Attributes = new List<EFaqTopicAttributes>();
            #endregion // Fields

            #region Public Properties
            public string Name
            {
                get
                {
                    return _Name;
                }
                set
                {
                    _Name = value;
                    _InternalUseOnlyHasSetName = true;
                }
            }
            protected string _Name;
            protected bool _InternalUseOnlyHasSetName;

            public string Description
            {
                get
                {
                    return _Description;
                }
                set
                {
                    _Description = value;
                    _InternalUseOnlyHasSetDescription = true;
                }
            }
            protected string _Description;
            protected bool _InternalUseOnlyHasSetDescription;

            public List<EFaqTopicAttributes> Attributes
            {
                get
                {
                    return _Attributes;
                }
                set
                {
                    _Attributes = value;
                }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetName, "Name");
                writer.Write(this.Name);
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDescription, "Description");
                writer.Write(this.Description);
                // The attribute count comes from the list's Count; on read, a count of zero or
                // less gives no attributes.
                writer.Write(this._Attributes.Count);
                for (int _77zzCollection4 = 0; _77zzCollection4 < this._Attributes.Count; ++_77zzCollection4)
                {
                    // Attributes
                    EFaqTopicAttributes _Attributes = this._Attributes[_77zzCollection4];
                    _Attributes.SendTo(session, writer);
                    ;
                }
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                this.Name = reader.ReadString();
                this.Description = reader.ReadString();
                int countAttributes = (int)reader.ReadInt32();
                List<EFaqTopicAttributes> readAttributes = new List<EFaqTopicAttributes>();
                // Each attribute is created fresh and reads its Name and Value from the shared
                // reader, advancing it for the next one.
                for (int ii = 0; ii < countAttributes; ++ii)
                {
                    // Attributes
                    EFaqTopicAttributes Attributes = new EFaqTopicAttributes();
                    Attributes.ReadFrom(session, reader);
                    readAttributes.Add(Attributes);
                    ;
                }
                this.Attributes = readAttributes;
                return this;
            }
            #endregion // Serialization Routines

        }

        /// <summary>
        /// Server record nested in SetEFaqWatchResponse, holding a name, a FutureItemCount with no
        /// has-set flag, and a list of EFaqServerTopic records.
        /// </summary>
        internal class EFaqServer : Message
        {
            #region Fields
            private const uint DefaultValueForFutureItemCount = 0;
            protected List<EFaqServerTopic> _FaqTopics = new List<EFaqServerTopic>();
            #endregion // Fields

            #region Public Properties
            public string Name
            {
                get
                {
                    return _Name;
                }
                set
                {
                    _Name = value;
                    _InternalUseOnlyHasSetName = true;
                }
            }
            protected string _Name;
            protected bool _InternalUseOnlyHasSetName;

            public uint FutureItemCount
            {
                get
                {
                    return _FutureItemCount;
                }
                set
                {
                    // No has-set flag is kept, so the value is always written, as 0 if it was
                    // never assigned.
                    _FutureItemCount = value;
                }
            }
            protected uint _FutureItemCount;

            public List<EFaqServerTopic> FaqTopics
            {
                get
                {
                    return _FaqTopics;
                }
                set
                {
                    _FaqTopics = value;
                }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetName, "Name");
                writer.Write(this.Name);
                // Written without any assertion, between Name and the topic count; ReadFrom reads
                // a uint in the same slot.
                writer.Write(this.FutureItemCount);
                writer.Write(this._FaqTopics.Count);
                for (int _77zzCollection4 = 0; _77zzCollection4 < this._FaqTopics.Count; ++_77zzCollection4)
                {
                    // FaqTopics
                    EFaqServerTopic _FaqTopics = this._FaqTopics[_77zzCollection4];
                    _FaqTopics.SendTo(session, writer);
                    ;
                }
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                this.Name = reader.ReadString();
                this.FutureItemCount = reader.ReadUInt32();
                // Three levels nest from here: each server reads its topics, and each topic reads
                // its attributes, all in sequence from the same reader.
                int countFaqTopics = (int)reader.ReadInt32();
                List<EFaqServerTopic> readFaqTopics = new List<EFaqServerTopic>();
                for (int ii = 0; ii < countFaqTopics; ++ii)
                {
                    // FaqTopics
                    EFaqServerTopic FaqTopics = new EFaqServerTopic();
                    FaqTopics.ReadFrom(session, reader);
                    readFaqTopics.Add(FaqTopics);
                    ;
                }
                this.FaqTopics = readFaqTopics;
                return this;
            }
            #endregion // Serialization Routines

        }

        /// <summary>
        /// Reply to the watch request; it carries the list of servers, each with its topics and
        /// their attributes.
        /// </summary>
        [ICWSResponse( "SetEfaqWatchRequest")]
        internal class SetEFaqWatchResponse : Response
        {
            #region Fields
            protected List<EFaqServer> _Servers = new List<EFaqServer>();
            #endregion // Fields

            #region Public Properties
            public List<EFaqServer> Servers
            {
                get
                {
                    return _Servers;
                }
                set
                {
                    _Servers = value;
                }
            }

            public override int ThinBridgeMessageId
            {
                get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_SetEFaqWatch; }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                if (!base.SendTo(session, writer))
                {
                    return false;
                }
                // Servers count, then each server record; no has-set check applies to the list.
                writer.Write(this._Servers.Count);
                for (int _77zzCollection4 = 0; _77zzCollection4 < this._Servers.Count; ++_77zzCollection4)
                {
                    // Servers
                    EFaqServer _Servers = this._Servers[_77zzCollection4];
                    _Servers.SendTo(session, writer);
                    ;
                }
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                base.ReadFrom(session, reader);
                return ReadFromAfterResponse(session, reader);
            }

            internal SetEFaqWatchResponse ReadFromAfterResponse(Session session, NotifierReader reader)
            {
                // First check Status and see if all is well.
                if (base.Error.IsInError)
                {
                    return this;
                }
                // The server list is read only when base.Error reports no error; on error Servers
                // keeps its prior list, which is empty for a fresh reply.
                int countServers = (int)reader.ReadInt32();
                List<EFaqServer> readServers = new List<EFaqServer>();
                for (int ii = 0; ii < countServers; ++ii)
                {
                    // Servers
                    EFaqServer Servers = new EFaqServer();
                    Servers.ReadFrom(session, reader);
                    readServers.Add(Servers);
                    ;
                }
                // Replaces the list with the servers just read.
                this.Servers = readServers;
                return this;
            }
            #endregion
        }
    }
