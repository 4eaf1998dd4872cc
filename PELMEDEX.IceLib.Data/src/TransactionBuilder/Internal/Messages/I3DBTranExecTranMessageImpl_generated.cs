/*
 * Request and response messages that share message id 350, each carrying one boolean, Dummy, after
 * the base message fields. When sending, the base class writes its fields first, and the boolean
 * is written only if that succeeds. When receiving, ReadFrom lets the base class read its fields
 * and then passes the reader on to read the boolean. Dummy must be assigned before SendTo is
 * called.
 */
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Data.TransactionBuilder.Internal.Messages 
{
    /// <summary>
    ///  I3DBTranExecTranRequest message.
    /// </summary>
    internal class I3DBTranExecTranRequest 
         : PELMEDEX.IceLib.Internal.Messages.Request
    {

        #region Dummy property accessor

        protected bool _Dummy = default(bool);
        /// <summary>
        /// Only the Dummy setter sets this flag, and ReadFromAfterRequest goes through that setter,
        /// so a request that has been read in can be sent again without assigning Dummy.
        /// </summary>
        protected bool _InternalUseOnlyHasSetDummy = false; // Must be after _Dummy'_declaration.


        public bool Dummy
        {
            get
            {
                return _Dummy;
            }
            set
            {
                _Dummy = value;
                _InternalUseOnlyHasSetDummy = true;
            }
        }

        #endregion


        #region Message type id

        public override int ThinBridgeMessageId
        {
            get
            {
                // The response below returns the same id, so the id alone does not distinguish the
                // two messages.
                return 350;
            }
        }

        #endregion

        #region Message read/write

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            // If the base fields are not written, the false result is passed on and the boolean is
            // never written.
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            
            // Dummy counts as set only once it has been assigned; the default false alone does not
            // satisfy this check.
            base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDummy, "Dummy");
            writer.Write(Dummy);            

            return true;
        }

        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);

            // The base fields come first in the stream, so the boolean is read after them, in the
            // same order SendTo writes them.
            return ReadFromAfterRequest(session, reader);
        }

        internal I3DBTranExecTranRequest  ReadFromAfterRequest(Session session, NotifierReader reader)
        {
            Dummy = reader.ReadBoolean();            
            return this;
        }

        #endregion

    
    }


    /// <summary>
    ///  I3DBTranExecTranResponse message.
    /// </summary>
    internal class I3DBTranExecTranResponse 
         : PELMEDEX.IceLib.Internal.Messages.Response
    {

        #region Dummy property accessor

        protected bool _Dummy = default(bool);
        protected bool _InternalUseOnlyHasSetDummy = false; // Must be after _Dummy'_declaration.


        public bool Dummy
        {
            get
            {
                return _Dummy;
            }
            set
            {
                _Dummy = value;
                _InternalUseOnlyHasSetDummy = true;
            }
        }

        #endregion


        #region Message type id

        public override int ThinBridgeMessageId
        {
            get
            {
                return 350;
            }
        }

        #endregion

        #region Message read/write

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }
            
            base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDummy, "Dummy");
            writer.Write(Dummy);            

            return true;
        }

        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);

            return ReadFromAfterResponse(session, reader);
        }

        internal I3DBTranExecTranResponse  ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // A response in error stops after its base fields, so Dummy keeps its default false
            // and is never marked as set.
            if (Error.IsInError)
            {
                return this;
            }

            Dummy = reader.ReadBoolean();            
            return this;
        }

        #endregion

    
    }

}
