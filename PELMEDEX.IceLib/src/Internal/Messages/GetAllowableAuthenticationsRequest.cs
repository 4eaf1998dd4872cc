/*
 * Builds the request with message id 135, the same id the response class uses. Its only payload
 * after the Request header is an optional language string.
 */
namespace PELMEDEX.IceLib.Internal.Messages {
    internal class GetAllowableAuthenticationsRequest : Request {
        public override int ThinBridgeMessageId
        {
            get
            {
                return 135;
            }
        }

        protected string _Language;
        public string Language
        {
            get
            {
                return _Language;
            }
            set
            {
                _Language = value;
                _InternalUseOnlyHasSetLanguage = true;
            }
        }
        protected bool _InternalUseOnlyHasSetLanguage;

        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
        {
            if(!base.SendTo(session, writer)) return false;
            bool thereArePreviousOptionalFieldsSet = true;
            // Language is written only when its setter was used. The reader detects it by bytes
            // remaining after the header, so an unset language adds nothing to the stream.
            if(_InternalUseOnlyHasSetLanguage) {
                // Language is the only optional field, so the flag passed here is always true.
                AssertIsAllowedToSendOptionalField(thereArePreviousOptionalFieldsSet, "Language");
                writer.Write(Language);
            } else
                thereArePreviousOptionalFieldsSet = false;
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
            {
                        base.ReadFrom(session, reader);
                        return ReadFromAfterRequest(session, reader);
    }

        internal GetAllowableAuthenticationsRequest ReadFromAfterRequest(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
        {
            // When the stream ends right after the header, Language stays null and its set flag
            // stays false.
            if(reader.BaseStream.Position != reader.BaseStream.Length) {
                Language = reader.ReadString();
            }
            return this;
        }
    }

} 
