    /*
     * Defines the request and reply for resolving an email name. The request carries a search
     * address and a correlation id; the reply carries nothing beyond what its base class reads and
     * writes. Both follow the pattern used by the other message types: SendTo writes the base part
     * before the type's own fields, and ReadFrom lets the base read first before calling the
     * ReadFromAfter method. Both report the EmailResolveName ThinBridgeMessageId.
     */
    using PELMEDEX.IceLib;
    using PELMEDEX.IceLib.Connection;

    using PELMEDEX.ThinBridge;
    using Message = PELMEDEX.IceLib.Internal.Messages.Message;
    using PELMEDEX.IceLib.Internal.Messages;

    using PELMEDEX.IceLib.Interactions.Internal.Attributes;

    namespace PELMEDEX.IceLib.Interactions.Internal.Messages
    {
        [ICWSMethod( "EmailResolveNameRequest", MinimumSupportedStreamVersion = 6029)]
        internal class EmailResolveNameRequest : Request
        {
            #region Public Properties
            public string SearchAddress
            {
                get
                {
                    return _SearchAddress;
                }
                set
                {
                    _SearchAddress = value;
                    _InternalUseOnlyHasSetSearchAddress = true;
                }
            }
            protected string _SearchAddress;
            protected bool _InternalUseOnlyHasSetSearchAddress;

            public uint CorrelationId
            {
                get
                {
                    return _CorrelationId;
                }
                set
                {
                    _CorrelationId = value;
                    _InternalUseOnlyHasSetCorrelationId = true;
                }
            }
            protected uint _CorrelationId;
            protected bool _InternalUseOnlyHasSetCorrelationId;

            public override int ThinBridgeMessageId
            {
                get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EmailResolveName; }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                if (!base.SendTo(session, writer))
                {
                    return false;
                }
                // Each field is passed with its has-set flag and name to
                // AssertFieldSetBeforeWriting just before it is written, so both must be assigned
                // through their properties to count as set.
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetSearchAddress, "SearchAddress");
                writer.Write(this.SearchAddress);
                base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCorrelationId, "CorrelationId");
                // CorrelationId is a uint and is read back with ReadUInt32 in the same position.
                writer.Write(this.CorrelationId);
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                base.ReadFrom(session, reader);
                // The base request part is read first, so ReadFromAfterRequest starts at
                // SearchAddress, the same order SendTo writes.
                return ReadFromAfterRequest(session, reader);
            }

            internal EmailResolveNameRequest ReadFromAfterRequest(Session session, NotifierReader reader)
            {
                this.SearchAddress = reader.ReadString();
                // Assigning through the properties sets both has-set flags, so a request that was
                // read in can be written again.
                this.CorrelationId = reader.ReadUInt32();
                return this;
            }
            #endregion
        }

        [ICWSResponse( "EmailResolveNameRequest")]
        internal class EmailResolveNameResponse : Response
        {
            #region Public Properties
            public override int ThinBridgeMessageId
            {
                // Same id as the request, pairing the two.
                get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_EmailResolveName; }
            }
            #endregion

            #region Serialization Routines
            public override bool SendTo(Session session, NotifierWriter writer)
            {
                if (!base.SendTo(session, writer))
                {
                    return false;
                }
                // No payload follows the base part, so the base's success is the whole result.
                return true;
            }

            public override Message ReadFrom(Session session, NotifierReader reader)
            {
                base.ReadFrom(session, reader);
                return ReadFromAfterResponse(session, reader);
            }

            internal EmailResolveNameResponse ReadFromAfterResponse(Session session, NotifierReader reader)
            {
                // First check Status and see if all is well.
                if (base.Error.IsInError)
                {
                    return this;
                }
                // The reply is returned unchanged whether or not base.Error reports an error,
                // since there are no fields of its own to read.
                return this;
            }
            #endregion
        }
    }
