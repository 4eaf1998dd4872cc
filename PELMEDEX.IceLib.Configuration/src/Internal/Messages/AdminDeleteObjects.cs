/*
 * Defines the wire format for asking the server to delete one admin object, and for its reply. The
 * request writes a version, the object type and the id to delete after the base request fields.
 * The reply writes a version, a flag saying whether the delete ran, and a counted list of
 * LinkedObject entries. Each LinkedObject holds an object id and a counted list of
 * ReferenceDetailsShort entries, each of three strings. Reading mirrors writing field for field
 * and nests the same way, so any field added or reordered in one SendTo must be matched in the
 * paired ReadFrom.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
    /// <summary>
    /// AdminDeleteObjectsRequest Request message
    /// </summary>
    internal class AdminDeleteObjectsRequest : PELMEDEX.IceLib.Internal.Messages.Request
    {
        /// <summary>
        /// The version of the request message that we will send.
        /// </summary>
        public int RequestMessageVersion
        {
            get
            {
                return _RequestMessageVersion;
            }

            set
            {
                _RequestMessageVersion = value;
                // Setting the property, including from ReadFromAfterRequest, marks the version as
                // present, so a request that was read can be written again without failing the
                // check in SendTo.
                _InternalUseOnlyHasSetRequestMessageVersion = true;
            }
        }

        protected int _RequestMessageVersion;
        protected bool _InternalUseOnlyHasSetRequestMessageVersion = false;

        /// <summary>
        /// This represents the enum PELMEDEX.IceLib.Interactions.AdminObjectType and holds the same definitions.
        /// </summary>
        public InternalAdminObjectType ObjectType
        {
            get
            {
                return _ObjectType;
            }

            set
            {
                _ObjectType = value;
                _InternalUseOnlyHasSetObjectType = true;
            }
        }

        protected InternalAdminObjectType _ObjectType;
        protected bool _InternalUseOnlyHasSetObjectType = false;

        /// <summary>
        /// The Id of the object to delete.
        /// </summary>
        public string ObjectToDelete
        {
            get
            {
                return _ObjectToDelete;
            }

            set
            {
                _ObjectToDelete = value;
                _InternalUseOnlyHasSetObjectToDelete = true;
            }
        }

        protected string _ObjectToDelete;
        protected bool _InternalUseOnlyHasSetObjectToDelete = false;

        public override int ThinBridgeMessageId
        {
            get { return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminDeleteObjects; }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }

            // The version and the id are checked against their set flags before writing; the
            // object type has no check and is written as its numeric value even when never
            // assigned.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRequestMessageVersion, "RequestMessageVersion");
            writer.Write(RequestMessageVersion);
            // Written as an int; ReadFromAfterRequest casts the int back without checking that it
            // names a defined member.
            writer.Write((int)ObjectType);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetObjectToDelete, "ObjectToDelete");
            writer.Write(ObjectToDelete);
            return true;
        }

        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return this.ReadFromAfterRequest(session, reader);
        }

        internal AdminDeleteObjectsRequest ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            // Order must match SendTo: version, then type, then id.
            RequestMessageVersion = reader.ReadInt32();
            ObjectType = (InternalAdminObjectType)reader.ReadInt32();
            ObjectToDelete = reader.ReadString();
            return this;
        }
    }

    /// <summary>
    /// Three-string entry nested inside LinkedObject; it calls no base SendTo or ReadFrom, so only
    /// its own three strings go on the wire.
    /// </summary>
    internal class ReferenceDetailsShort : PELMEDEX.IceLib.Internal.Messages.Message
    {
        /// <summary>
        /// The id of the singular object
        /// </summary>
        public string Id
        {
            get
            {
                return _Id;
            }

            set
            {
                _Id = value;
                _InternalUseOnlyHasSetId = true;
            }
        }

        protected string _Id;
        protected bool _InternalUseOnlyHasSetId = false;

        /// <summary>
        /// The class name of the singular object
        /// </summary>
        public string ClassName
        {
            get
            {
                return _ClassName;
            }

            set
            {
                _ClassName = value;
                _InternalUseOnlyHasSetClassName = true;
            }
        }

        protected string _ClassName;
        protected bool _InternalUseOnlyHasSetClassName = false;

        /// <summary>
        /// What is this? string
        /// </summary>
        public string WhatIsThisString
        {
            get
            {
                return _WhatIsThisString;
            }

            set
            {
                _WhatIsThisString = value;
                _InternalUseOnlyHasSetWhatIsThisString = true;
            }
        }

        protected string _WhatIsThisString;
        protected bool _InternalUseOnlyHasSetWhatIsThisString = false;

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // Each string is checked against its set flag and written in the fixed order Id,
            // ClassName, WhatIsThisString, which ReadFrom reads back in that same order.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetId, "Id");
            writer.Write(Id);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetClassName, "ClassName");
            writer.Write(ClassName);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWhatIsThisString, "WhatIsThisString");
            writer.Write(WhatIsThisString);
            return true;
        }

        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            // Reading through the setters marks all three fields as set, so an entry that was read
            // can be written again.
            Id = reader.ReadString();
            ClassName = reader.ReadString();
            WhatIsThisString = reader.ReadString();
            return this;
        }
    }

    /// <summary>
    /// One object id paired with a counted list of ReferenceDetailsShort entries; like that class,
    /// it writes no base fields.
    /// </summary>
    internal class LinkedObject : PELMEDEX.IceLib.Internal.Messages.Message
    {
        /// <summary>
        /// The AdminObjectClassId
        /// </summary>
        public string ObjectId
        {
            get
            {
                return _ObjectId;
            }

            set
            {
                _ObjectId = value;
                _InternalUseOnlyHasSetObjectId = true;
            }
        }

        protected string _ObjectId;
        protected bool _InternalUseOnlyHasSetObjectId = false;

        /// <summary>
        /// A list of reference details about the AdminObjectClass
        /// </summary>
        public List<ReferenceDetailsShort> RefDetails
        {
            get
            {
                return _RefDetails;
            }

            set
            {
                _RefDetails = value;
            }
        }

        /// <summary>
        /// Starts empty, so an object with no details writes a count of 0.
        /// </summary>
        protected List<ReferenceDetailsShort> _RefDetails = new List<ReferenceDetailsShort>();

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetObjectId, "ObjectId");
            writer.Write(ObjectId);
            // Example: an id with two details writes the id, then 2, then two groups of three
            // strings each.
            writer.Write(_RefDetails.Count);
            for (int i = 0; i < _RefDetails.Count; i++)
            {
                ReferenceDetailsShort element = _RefDetails[i];
                element.SendTo(session, writer);
            }

            return true;
        }

        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            ObjectId = reader.ReadString();
            // The reader uses the count it finds to decide how many three-string entries follow; a
            // count of zero or below yields an empty list.
            Int32 refDetailsCount = reader.ReadInt32();
            List<ReferenceDetailsShort> tempRefDetails = new List<ReferenceDetailsShort>();
            for (int i = 0; i < refDetailsCount; i++)
            {
                ReferenceDetailsShort refDetail = new ReferenceDetailsShort();
                refDetail.ReadFrom(session, reader);
                tempRefDetails.Add(refDetail);
            }

            // Replaces the list whole rather than appending to the existing one.
            RefDetails = tempRefDetails;
            return this;
        }
    }

    /// <summary>
    /// AdminDeleteObjectsRequest Response message.
    /// </summary>
    internal class AdminDeleteObjectsResponse : PELMEDEX.IceLib.Internal.Messages.Response
    {
        /// <summary>
        /// The response message version the server is going to send.
        /// </summary>
        public int ResponseMessageVersion
        {
            get
            {
                return _ResponseMessageVersion;
            }

            set
            {
                _ResponseMessageVersion = value;
                _InternalUseOnlyHasSetResponseMessageVersion = true;
            }
        }

        protected int _ResponseMessageVersion;
        protected bool _InternalUseOnlyHasSetResponseMessageVersion = false;

        /// <summary>
        /// If true, we deleted the object.
        /// </summary>
        public bool ServerExecutedOperation
        {
            get
            {
                return _ServerExecutedOperation;
            }

            set
            {
                _ServerExecutedOperation = value;
                _InternalUseOnlyHasSetServerExecutedOperation = true;
            }
        }

        protected bool _ServerExecutedOperation;
        protected bool _InternalUseOnlyHasSetServerExecutedOperation = false;

        /// <summary>
        /// If ServerExecutedOperation is false, we did not delete the object, and we will send you back a list
        /// of admin objects still referencing the object that you wanted to delete.
        /// </summary>
        public List<LinkedObject> ObjectsStillReferenced
        {
            get
            {
                return _ObjectsStillReferenced;
            }

            set
            {
                _ObjectsStillReferenced = value;
            }
        }

        /// <summary>
        /// Defaults to empty, so a reply reporting a completed delete can write a count of 0 for
        /// this list.
        /// </summary>
        protected List<LinkedObject> _ObjectsStillReferenced = new List<LinkedObject>();

        public override int ThinBridgeMessageId
        {
            get { return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminDeleteObjects; }
        }

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }

            // Version and flag are checked before writing; the list has no flag and is always
            // written, even when empty.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetResponseMessageVersion, "ResponseMessageVersion");
            writer.Write(ResponseMessageVersion);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetServerExecutedOperation, "ServerExecutedOperation");
            writer.Write(ServerExecutedOperation);
            // Example: a reply with ServerExecutedOperation false and one linked object holding
            // one detail writes the version, false, 1, the object id, 1, then three strings.
            writer.Write(_ObjectsStillReferenced.Count);
            for (int i = 0; i < _ObjectsStillReferenced.Count; i++)
            {
                LinkedObject element = _ObjectsStillReferenced[i];
                element.SendTo(session, writer);
            }

            return true;
        }

        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return this.ReadFromAfterResponse(session, reader);
        }

        internal AdminDeleteObjectsResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // When the base response reports an error, nothing beyond the base fields is read;
            // version and flag keep their defaults and the list stays empty.
            if (Error.IsInError)
            {
                return this;
            }
            // Fields are read in the order SendTo wrote them: version, flag, then the counted
            // list.
            ResponseMessageVersion = reader.ReadInt32();
            ServerExecutedOperation = reader.ReadBoolean();
            // Each LinkedObject in turn reads its own nested count and details, so the reader
            // advances through the whole nested structure before the next entry starts.
            Int32 objectsStillReferencedCount = reader.ReadInt32();
            List<LinkedObject> tempObjectsStillReferenced = new List<LinkedObject>();
            for (int i = 0; i < objectsStillReferencedCount; i++)
            {
                LinkedObject linkedObject = new LinkedObject();
                linkedObject.ReadFrom(session, reader);
                tempObjectsStillReferenced.Add(linkedObject);
            }

            // Assigned whole only after every entry has been parsed.
            ObjectsStillReferenced = tempObjectsStillReferenced;
            return this;
        }
    }
}
#pragma warning restore 1591
