/*
 * Defines the wire form of an administrative password change. The request carries a list of user
 * IDs, a new password and a force flag; the response carries one error-code and error-string
 * record per entry in its Errors list. Each class writes its fields to a NotifierWriter in SendTo
 * and reads them back in the same order in ReadFrom, so the two methods must stay in step field by
 * field. Scalar setters raise a has-set flag, which SendTo passes to AssertFieldSetBeforeWriting
 * before writing that field. List properties have no such flag and start as empty lists. The
 * request and the response return the same ThinBridge message id.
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
    /// defines AdminChangePasswordRequest
    /// </summary>
    internal class AdminChangePasswordRequest : PELMEDEX.IceLib.Internal.Messages.Request {
        /// <summary>
        /// defines _RequestMessageVersion
        /// </summary>
        protected Int32  _RequestMessageVersion = 0;
        /// <summary>
        /// defines _InternalUseOnlyHasSetRequestMessageVersion
        /// </summary>
        protected bool _InternalUseOnlyHasSetRequestMessageVersion;
        /// <summary>
        /// defines _UserIds
        /// </summary>
        protected List<String>  _UserIds = new List<String>();
        /// <summary>
        /// defines _NewPassword
        /// </summary>
        protected String  _NewPassword;
        /// <summary>
        /// defines _InternalUseOnlyHasSetNewPassword
        /// </summary>
        protected bool _InternalUseOnlyHasSetNewPassword;
        /// <summary>
        /// defines _ForcePassword
        /// </summary>
        protected Boolean  _ForcePassword = false;
        /// <summary>
        /// defines _InternalUseOnlyHasSetForcePassword
        /// </summary>
        protected bool _InternalUseOnlyHasSetForcePassword;
        /// <summary>
        /// RequestMessageVersion
        /// </summary>
        public Int32  RequestMessageVersion {
            get {
              return _RequestMessageVersion;
            }
            // Any assignment raises the has-set flag, even one that stores the default 0. The
            // field initializer alone does not, so a request built without assigning the version
            // is reported to AssertFieldSetBeforeWriting as unset.
            set {
                _RequestMessageVersion = value;
                _InternalUseOnlyHasSetRequestMessageVersion = true;
            }
        }
        /// <summary>
        /// UserIds
        /// </summary>
        public List<String>  UserIds {
            get {
              return _UserIds;
            }
            // Stores the given list reference as it is, without copying it, and raises no flag.
            // SendTo writes whatever list is held at that moment; the default empty list goes out
            // as a count of 0.
            set {
                _UserIds = value;
            }
        }
        /// <summary>
        /// NewPassword
        /// </summary>
        public String  NewPassword {
            get {
              return _NewPassword;
            }
            set {
                _NewPassword = value;
                _InternalUseOnlyHasSetNewPassword = true;
            }
        }
        /// <summary>
        /// ForcePassword
        /// </summary>
        public Boolean  ForcePassword {
            get {
              return _ForcePassword;
            }
            set {
                _ForcePassword = value;
                _InternalUseOnlyHasSetForcePassword = true;
            }
        }
        /// <summary>
        /// AdminChangePasswordResponse returns this same id, so the request and its response share
        /// one message id.
        /// </summary>
        public override int ThinBridgeMessageId {
         get
         {
          return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminChangePassword;
         }
        }
        /// <summary>
        /// The base request part is written first. If it returns false, nothing of this message is
        /// written and false is passed back. After that come, in order: the version, the user-id
        /// count, each user id, the new password and the force flag.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRequestMessageVersion, "RequestMessageVersion");            
            writer.Write(RequestMessageVersion);

            // The list is count-prefixed. For UserIds {"u1","u2"} this writes Int32 2 followed by
            // the two strings, and ReadFromAfterRequest reads the count first to learn how many
            // strings follow.
            writer.Write(_UserIds.Count );
            for( int _Index = 0; _Index < _UserIds.Count; ++_Index )
            {
             String _ElementOfUserIds = _UserIds[_Index];
              writer.Write(_ElementOfUserIds);
            }

            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetNewPassword, "NewPassword");            
            writer.Write(NewPassword);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetForcePassword, "ForcePassword");            
            writer.Write(ForcePassword);
            return true;
        }
        /// <summary>
        /// Reads the base request part first, then hands the reader to ReadFromAfterRequest for
        /// this message's own fields.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            base.ReadFrom(session, reader);
            return ReadFromAfterRequest(session, reader);
        }
        /// <summary>
        /// Reads the fields in exactly the order SendTo writes them. Every value is assigned
        /// through its setter, which raises every has-set flag, so a request read here can be
        /// written again without any field being reported as unset.
        /// </summary>
        internal AdminChangePasswordRequest ReadFromAfterRequest(Session session, NotifierReader reader) {          
            RequestMessageVersion  = reader.ReadInt32();

            int _UserIdsCount = reader.ReadInt32();
            // Builds a fresh list and assigns it after the loop, so any ids already held are
            // replaced rather than appended to. A count of 0 gives an empty list.
            List<String> _TempUserIds = new List<String>();
            for (int _Index = 0; _Index < _UserIdsCount; ++_Index )
            {
              String _ElementOfUserIds = reader.ReadString();
              _TempUserIds.Add(_ElementOfUserIds);
            }
            UserIds = _TempUserIds;

            NewPassword = reader.ReadString();
            ForcePassword  = reader.ReadBoolean();
            return this;
        }
    }
    /// <summary>
    /// defines ChangePasswordResult
    /// </summary>
    internal class ChangePasswordResult : PELMEDEX.IceLib.Internal.Messages.Message {
        /// <summary>
        /// defines _ErrorCode
        /// </summary>
        protected Int32  _ErrorCode = 0;
        /// <summary>
        /// defines _InternalUseOnlyHasSetErrorCode
        /// </summary>
        protected bool _InternalUseOnlyHasSetErrorCode;
        /// <summary>
        /// defines _ErrorString
        /// </summary>
        protected String  _ErrorString;
        /// <summary>
        /// defines _InternalUseOnlyHasSetErrorString
        /// </summary>
        protected bool _InternalUseOnlyHasSetErrorString;
        /// <summary>
        /// ErrorCode
        /// </summary>
        public Int32  ErrorCode {
            get {
              return _ErrorCode;
            }
            set {
                _ErrorCode = value;
                _InternalUseOnlyHasSetErrorCode = true;
            }
        }
        /// <summary>
        /// ErrorString
        /// </summary>
        public String  ErrorString {
            get {
              return _ErrorString;
            }
            set {
                _ErrorString = value;
                _InternalUseOnlyHasSetErrorString = true;
            }
        }
        /// <summary>
        /// This method does not call base.SendTo, and the class returns no message id of its own.
        /// It is written inline as one element of AdminChangePasswordResponse.Errors: the error
        /// code, then the error string.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer) {
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetErrorCode, "ErrorCode");            
            writer.Write(ErrorCode);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetErrorString, "ErrorString");            
            writer.Write(ErrorString);
            return true;
        }
        /// <summary>
        /// Mirrors SendTo, reading the code and then the string. AdminChangePasswordResponse calls
        /// this on a new instance for each counted element.
        /// </summary>
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            ErrorCode  = reader.ReadInt32();
            ErrorString = reader.ReadString();
            return this;
        }
    }
    /// <summary>
    /// defines AdminChangePasswordResponse
    /// </summary>
    internal class AdminChangePasswordResponse : Response {
        /// <summary>
        /// defines _ResponseMessageVersion
        /// </summary>
        protected Int32  _ResponseMessageVersion = 0;
        /// <summary>
        /// defines _InternalUseOnlyHasSetResponseMessageVersion
        /// </summary>
        protected bool _InternalUseOnlyHasSetResponseMessageVersion;
        /// <summary>
        /// defines _Errors
        /// </summary>
        protected List<PELMEDEX.IceLib.Configuration.Internal.Messages.ChangePasswordResult>  _Errors = new List<PELMEDEX.IceLib.Configuration.Internal.Messages.ChangePasswordResult>();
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
        /// Errors
        /// </summary>
        public List<PELMEDEX.IceLib.Configuration.Internal.Messages.ChangePasswordResult>  Errors {
            get {
              return _Errors;
            }
            set {
                _Errors = value;
            }
        }
        public override int ThinBridgeMessageId {
         get
         {
          return PELMEDEX.IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AdminChangePassword;
         }
        }
        /// <summary>
        /// After the base response part, writes the version, then the Errors count, then each
        /// ChangePasswordResult in turn. Errors has no has-set check, so an empty list goes out as
        /// a count of 0.
        /// </summary>
        public override bool SendTo(Session session, NotifierWriter writer) {
            if (!base.SendTo(session, writer))
                return false;
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetResponseMessageVersion, "ResponseMessageVersion");            
            writer.Write(ResponseMessageVersion);
            writer.Write(_Errors.Count );
            for( int _Index = 0; _Index < _Errors.Count; ++_Index )
            {
             PELMEDEX.IceLib.Configuration.Internal.Messages.ChangePasswordResult _ElementOfErrors = _Errors[_Index];
   _ElementOfErrors.SendTo(session, writer);
            }

            return true;
        }
        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader) {
            base.ReadFrom(session, reader);
            return ReadFromAfterResponse(session, reader);
        }
        /// <summary>
        /// When the base part marks the response as in error, nothing more is read. A fresh
        /// instance then keeps version 0 and an empty Errors list, so Error has to be consulted
        /// before these fields mean anything.
        /// </summary>
        internal AdminChangePasswordResponse ReadFromAfterResponse(Session session, NotifierReader reader) {
  if (Error.IsInError)
  {
            return this;
  }            
            ResponseMessageVersion  = reader.ReadInt32();
         
            // Each element reads its own code and string, so this count decides how many pairs are
            // taken from the reader. For a count of 2, four values follow: Int32, string, Int32,
            // string.
            int _ErrorsCount = reader.ReadInt32();
            List<PELMEDEX.IceLib.Configuration.Internal.Messages.ChangePasswordResult> _TempErrors = new List<PELMEDEX.IceLib.Configuration.Internal.Messages.ChangePasswordResult>();
            for (int _Index = 0; _Index < _ErrorsCount; ++_Index )
            {
              PELMEDEX.IceLib.Configuration.Internal.Messages.ChangePasswordResult _ElementOfErrors = new PELMEDEX.IceLib.Configuration.Internal.Messages.ChangePasswordResult();
              _ElementOfErrors.ReadFrom(session, reader);
              _TempErrors.Add(_ElementOfErrors);
            }
            Errors = _TempErrors;

            return this;
        }
    }
}
