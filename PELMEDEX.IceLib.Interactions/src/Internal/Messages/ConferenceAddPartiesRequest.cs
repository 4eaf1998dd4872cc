    /*
     * Defines the request and reply for adding interactions to a conference. Each type writes
     * itself with SendTo and rebuilds itself with ReadFrom. The request writes its base part, then
     * ConferenceType, ConferenceId and a count-prefixed list of uint interaction ids; the reply
     * writes its base part and a ConferenceId. Reading follows the same order: ReadFrom lets the
     * base class consume its part first, then the ReadFromAfter method reads this type's own
     * fields. Both types report the same ThinBridgeMessageId.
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
        [ICWSMethod( "ConferenceAddPartiesRequest", 
            ConfigurableTimeout = true, 
            DefaultBatchItemTimeout = 600000)]
        internal class ConfAddPartiesRequest : Request
        {
            #region Fields
            /// <summary>
            /// Starts as an empty list, so SendTo writes a zero count when no interactions are
            /// added; unlike the scalar fields it has no has-set flag and is never asserted.
            /// </summary>
            protected List<uint> _Interactions = new List<uint>();
            #endregion // Fields

            #region Public Properties
            public string ConferenceType
            {
                get
                {
                    return _ConferenceType;
                }
                set
                {
                    _ConferenceType = value;
                    // Marks the field as assigned; SendTo passes this flag to
                    // AssertFieldSetBeforeWriting before ConferenceType is written.
                    // ReadFromAfterRequest assigns through this property, so a request that was
                    // read in also has the flag set.
                    _InternalUseOnlyHasSetConferenceType = true;
                }
            }
            protected string _ConferenceType;
            protected bool _InternalUseOnlyHasSetConferenceType;

            public uint ConferenceId
            {
                get
                {
                    return _ConferenceId;
                }
                set
                {
                    _ConferenceId = value;
                    _InternalUseOnlyHasSetConferenceId = true;
                }
            }
            protected uint _ConferenceId;
            protected bool _InternalUseOnlyHasSetConferenceId;

            public List<uint> Interactions
            {
                get
                {
                    return _Interactions;
                }
                set
                {
                    // Replaces the list reference; the list must not be null when SendTo runs,
                    // because SendTo reads its Count.
                    _Interactions = value;
                }
            }

            public override int ThinBridgeMessageId
            {
                get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ConfAddParties; }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                // When the base class does not write its part, none of this request is written and
                // false is passed up.
                if (!base.SendTo(session, writer))
                {
                    return false;
                }
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetConferenceType, "ConferenceType");
                writer.Write(this.ConferenceType);
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetConferenceId, "ConferenceId");
                writer.Write(this.ConferenceId);
                // The element count goes first so the reader knows how many uint values follow;
                // for ids 7 and 9, the stream after ConferenceId holds 2, 7, 9.
                writer.Write(this._Interactions.Count);
                for (int _77zzCollection4 = 0; _77zzCollection4 < this._Interactions.Count; ++_77zzCollection4)
                {
                    // Interactions
                    uint _Interactions = this._Interactions[_77zzCollection4];
                    writer.Write(_Interactions);
                    ;
                }
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                // The base part is consumed first so that the stream position sits at
                // ConferenceType; the base's return value is not used because this same object is
                // returned.
                base.ReadFrom(session, reader);
                return ReadFromAfterRequest(session, reader);
            }

            internal ConfAddPartiesRequest ReadFromAfterRequest(Session session, NotifierReader reader)
            {
                // Fields are read in exactly the order SendTo writes them; changing either side
                // alone misaligns every later field.
                this.ConferenceType = reader.ReadString();
                this.ConferenceId = reader.ReadUInt32();
                // A zero or negative count leaves the loop unrun and yields an empty list.
                int countInteractions = (int)reader.ReadInt32();
                List<uint> readInteractions = new List<uint>();
                for (int ii = 0; ii < countInteractions; ++ii)
                {
                    // Interactions
                    uint Interactions = reader.ReadUInt32();
                    readInteractions.Add(Interactions);
                    ;
                }
                // A fresh list replaces whatever the request held, so earlier contents are not
                // merged with what was read.
                this.Interactions = readInteractions;
                return this;
            }
            #endregion
        }

        [ICWSResponse( "ConferenceAddPartiesRequest")]
        internal class ConfAddPartiesResponse : Response
        {
            #region Public Properties
            public uint ConferenceId
            {
                get
                {
                    return _ConferenceId;
                }
                set
                {
                    _ConferenceId = value;
                    _InternalUseOnlyHasSetConferenceId = true;
                }
            }
            protected uint _ConferenceId;
            protected bool _InternalUseOnlyHasSetConferenceId;

            public override int ThinBridgeMessageId
            {
                // Same id as the request, so the pair shares one ThinBridgeMessageId.
                get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ConfAddParties; }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                if (!base.SendTo(session, writer))
                {
                    return false;
                }
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetConferenceId, "ConferenceId");
                writer.Write(this.ConferenceId);
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                base.ReadFrom(session, reader);
                return ReadFromAfterResponse(session, reader);
            }

            internal ConfAddPartiesResponse ReadFromAfterResponse(Session session, NotifierReader reader)
            {
                // First check Status and see if all is well.
                if (base.Error.IsInError)
                {
                    return this;
                }
                // Reached only when base.Error reports no error; on error the reply is returned
                // with ConferenceId left at its previous value and its has-set flag unchanged.
                this.ConferenceId = reader.ReadUInt32();
                return this;
            }
            #endregion
        }
    }
