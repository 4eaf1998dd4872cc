/*
 * Carries a request to delete one configuration object, and the server's answer to it. The request
 * names the object by an id string and a type string and adds a transaction id. The response
 * carries an object id, a DeleteOperationResultCode and a list of ExplicitReference records, each
 * holding an id and a class name. As with the other messages here, SendTo and ReadFrom handle the
 * fields in one fixed order after the base request or response part. Scalar setters raise the
 * has-set flags that SendTo passes to AssertFieldSetBeforeWriting.
 */
using System;
using System.Collections.Generic;

using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal.Messages;

namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
    /// <summary>
    /// defines AdminDeleteObjects2Request
    /// </summary>
    internal class AdminDeleteObjects2Request : Request
    {
        /// <summary>
        /// defines _RequestMessageVersion
        /// </summary>
        protected Int32  _RequestMessageVersion = 0;
        /// <summary>
        /// defines _InternalUseOnlyHasSetRequestMessageVersion
        /// </summary>
        protected bool _InternalUseOnlyHasSetRequestMessageVersion;
        /// <summary>
        /// defines _ObjectToDelete
        /// </summary>
        protected String  _ObjectToDelete;
        /// <summary>
        /// defines _InternalUseOnlyHasSetObjectToDelete
        /// </summary>
        protected bool _InternalUseOnlyHasSetObjectToDelete;
        /// <summary>
        /// defines _TransactionId
        /// </summary>
        protected Int32  _TransactionId = 0;
        /// <summary>
        /// defines _InternalUseOnlyHasSetTransactionId
        /// </summary>
        protected bool _InternalUseOnlyHasSetTransactionId;
        /// <summary>
        /// defines _ObjectTypeAsString
        /// </summary>
        protected String  _ObjectTypeAsString;
        /// <summary>
        /// defines _InternalUseOnlyHasSetObjectTypeAsString
        /// </summary>
        protected bool _InternalUseOnlyHasSetObjectTypeAsString;
        /// <summary>
        /// RequestMessageVersion
        /// </summary>
        public Int32  RequestMessageVersion {
            get {
              return _RequestMessageVersion;
            }
            // Raises the has-set flag on every assignment. Without an explicit assignment the
            // version stays at 0 and its flag stays false.
            set {
                _RequestMessageVersion = value;
                _InternalUseOnlyHasSetRequestMessageVersion = true;
            }
        }
        /// <summary>
        /// ObjectToDelete
        /// </summary>
        public String  ObjectToDelete {
            get {
              return _ObjectToDelete;
            }
            set {
                _ObjectToDelete = value;
                _InternalUseOnlyHasSetObjectToDelete = true;
            }
        }
        /// <summary>
        /// TransactionId
        /// </summary>
        public Int32  TransactionId {
            get {
              return _TransactionId;
            }
            // TransactionId starts at 0, but it still has to be assigned explicitly for its
            // has-set flag to be raised before SendTo runs.
            set {
                _TransactionId = value;
                _InternalUseOnlyHasSetTransactionId = true;
            }
        }
        /// <summary>
        /// ObjectTypeAsString
        /// </summary>
        public String  ObjectTypeAsString {
            get {
              return _ObjectTypeAsString;
            }
            set {
                _ObjectTypeAsString = value;
                _InternalUseOnlyHasSetObjectTypeAsString = true;
            }
        }
        /// <summary>
        /// AdminDeleteObjects2Response returns this same id.
        /// </summary>
        public override int ThinBridgeMessageId {
         get
         {
          return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminDeleteObjects2;
         }
        }
        /// <summary>
        /// After the base request part, writes four values in this order: the version (Int32),
        /// ObjectToDelete (string), TransactionId (Int32) and ObjectTypeAsString (string).
        /// ReadFromAfterRequest expects exactly this order, so a change to one method needs the
        /// same change to the other.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRequestMessageVersion, "RequestMessageVersion");            
            writer.Write(RequestMessageVersion);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetObjectToDelete, "ObjectToDelete");            
            writer.Write(ObjectToDelete);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetTransactionId, "TransactionId");            
            writer.Write(TransactionId);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetObjectTypeAsString, "ObjectTypeAsString");            
            writer.Write(ObjectTypeAsString);
            return true;
        }
        /// <summary>
        /// Reads the base request part, then this message's four fields.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        /// <summary>
        /// Reading through the setters raises each has-set flag, so the instance can be written
        /// again unchanged.
        /// </summary>
        internal AdminDeleteObjects2Request ReadFromAfterRequest(Session session, NotifierReader reader) {          
            RequestMessageVersion  = reader.ReadInt32();
            ObjectToDelete = reader.ReadString();
            TransactionId  = reader.ReadInt32();
            ObjectTypeAsString = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// defines ExplicitReference
    /// </summary>
    internal class ExplicitReference : PELMEDEX.IceLib.Internal.Messages.Message {
        /// <summary>
        /// defines _Id
        /// </summary>
        protected String  _Id;
        /// <summary>
        /// defines _InternalUseOnlyHasSetId
        /// </summary>
        protected bool _InternalUseOnlyHasSetId;
        /// <summary>
        /// defines _ClassName
        /// </summary>
        protected String  _ClassName;
        /// <summary>
        /// defines _InternalUseOnlyHasSetClassName
        /// </summary>
        protected bool _InternalUseOnlyHasSetClassName;
        /// <summary>
        /// Id
        /// </summary>
        public String  Id {
            get {
              return _Id;
            }
            set {
                _Id = value;
                _InternalUseOnlyHasSetId = true;
            }
        }
        /// <summary>
        /// ClassName
        /// </summary>
        public String  ClassName {
            get {
              return _ClassName;
            }
            set {
                _ClassName = value;
                _InternalUseOnlyHasSetClassName = true;
            }
        }
        /// <summary>
        /// This method writes no base part, and the class returns no message id. It is written
        /// inline within AdminDeleteObjects2Response as the Id, then the ClassName, each checked
        /// for assignment first.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer) {
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetId, "Id");            
            writer.Write(Id);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetClassName, "ClassName");            
            writer.Write(ClassName);
            return true;
        }
        /// <summary>
        /// Reads the same two strings in the same order. The response creates one instance for each
        /// counted entry and calls this on it.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            Id = reader.ReadString();
            ClassName = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// defines AdminDeleteObjects2Response
    /// </summary>
    internal class AdminDeleteObjects2Response : Response {
        /// <summary>
        /// defines _ResponseMessageVersion
        /// </summary>
        protected Int32  _ResponseMessageVersion = 0;
        /// <summary>
        /// defines _InternalUseOnlyHasSetResponseMessageVersion
        /// </summary>
        protected bool _InternalUseOnlyHasSetResponseMessageVersion;
        /// <summary>
        /// defines _ObjectId
        /// </summary>
        protected String  _ObjectId;
        /// <summary>
        /// defines _InternalUseOnlyHasSetObjectId
        /// </summary>
        protected bool _InternalUseOnlyHasSetObjectId;
        /// <summary>
        /// defines _ResultCode
        /// </summary>
        protected DeleteOperationResultCode  _ResultCode;
        /// <summary>
        /// defines _InternalUseOnlyHasSetResultCode
        /// </summary>
        protected bool _InternalUseOnlyHasSetResultCode;
        /// <summary>
        /// defines _ExplicitReferences
        /// </summary>
        protected List<PELMEDEX.IceLib.Configuration.Internal.Messages.ExplicitReference>  _ExplicitReferences = new List<PELMEDEX.IceLib.Configuration.Internal.Messages.ExplicitReference>();
        /// <summary>
        /// ResponseMessageVersion
        /// </summary>
        public Int32  ResponseMessageVersion {
            get {
              return _ResponseMessageVersion;
            }
            set {
                _ResponseMessageVersion = value;
                _InternalUseOnlyHasSetResponseMessageVersion = true;
            }
        }
        /// <summary>
        /// ObjectId
        /// </summary>
        public String  ObjectId {
            get {
              return _ObjectId;
            }
            set {
                _ObjectId = value;
                _InternalUseOnlyHasSetObjectId = true;
            }
        }
        /// <summary>
        /// ResultCode
        /// </summary>
        public DeleteOperationResultCode  ResultCode {
            get {
              return _ResultCode;
            }
            set {
                _ResultCode = value;
                _InternalUseOnlyHasSetResultCode = true;
            }
        }
        /// <summary>
        /// ExplicitReferences
        /// </summary>
        public List<PELMEDEX.IceLib.Configuration.Internal.Messages.ExplicitReference>  ExplicitReferences {
            get {
              return _ExplicitReferences;
            }
            set {
                _ExplicitReferences = value;
            }
        }
        /// <summary>
        /// Matches the request's id, eThinManagerReq_AdminDeleteObjects2.
        /// </summary>
        public override int ThinBridgeMessageId {
         get
         {
          return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminDeleteObjects2;
         }
        }
        /// <summary>
        /// After the base response part, writes the version, the ObjectId, the result code, the
        /// reference count and then each reference.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetResponseMessageVersion, "ResponseMessageVersion");            
            writer.Write(ResponseMessageVersion);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetObjectId, "ObjectId");            
            writer.Write(ObjectId);

            // The result code goes out as its Int32 value with no has-set assertion. An unassigned
            // code is therefore written as the enum's 0 value.
            writer.Write((int)ResultCode );
            // The reference list is count-prefixed. For two references this writes 2 followed by
            // Id, ClassName, Id, ClassName.
            writer.Write(_ExplicitReferences.Count );
            for( int _Index = 0; _Index < _ExplicitReferences.Count; ++_Index )
            {
             PELMEDEX.IceLib.Configuration.Internal.Messages.ExplicitReference _ElementOfExplicitReferences = _ExplicitReferences[_Index];
   _ElementOfExplicitReferences.SendTo(session, writer);
            }

            return true;
        }
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        /// <summary>
        /// When the base part reports an error, the version, object id, result code and references
        /// are not read and keep their initial values.
        /// </summary>
        internal AdminDeleteObjects2Response ReadFromAfterResponse(Session session, NotifierReader reader) {
  if (Error.IsInError)
  {
            return this;
  }            
            ResponseMessageVersion  = reader.ReadInt32();
            ObjectId = reader.ReadString();

            // The cast does no range check, so an Int32 that no member of
            // DeleteOperationResultCode names is still stored in ResultCode.
            ResultCode = (DeleteOperationResultCode)reader.ReadInt32();

         
            int _ExplicitReferencesCount = reader.ReadInt32();
            List<PELMEDEX.IceLib.Configuration.Internal.Messages.ExplicitReference> _TempExplicitReferences = new List<PELMEDEX.IceLib.Configuration.Internal.Messages.ExplicitReference>();
            // Each new ExplicitReference reads its own pair of strings, so this count decides how
            // far the reader advances. A count of 0 leaves an empty list.
            for (int _Index = 0; _Index < _ExplicitReferencesCount; ++_Index )
            {
              PELMEDEX.IceLib.Configuration.Internal.Messages.ExplicitReference _ElementOfExplicitReferences = new PELMEDEX.IceLib.Configuration.Internal.Messages.ExplicitReference();
              _ElementOfExplicitReferences.ReadFrom(session, reader);
              _TempExplicitReferences.Add(_ElementOfExplicitReferences);
            }
            // Assigned once, after the loop, replacing any list already held.
            ExplicitReferences = _TempExplicitReferences;

            return this;
        }
    }
}
