/*
 * Forms the shared reply body for configuration requests: after the base response fields it
 * carries a version and two XML strings, the response XML and the results XML. SendTo checks that
 * each of the three is set and writes them in order. ReadFromAfterResponse reads them back in the
 * same order unless the base response reports an error. Subclasses supply the message id.
 */
#pragma warning disable 1591
using System;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.ThinBridge;

namespace PELMEDEX.IceLib.Configuration.Internal.Messages
{
    /// <summary>
    /// ConfigurationBase API Response. Derived classes must define the ThinBridgeMessageId.
    /// </summary>
    internal class ConfigurationBaseResponse : PELMEDEX.IceLib.Internal.Messages.Response
    {
        /// <summary>
        /// The version of the response message the server is going to send.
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
        /// The serialized xml the server sent back to us the add to our configuration manager
        /// </summary>
        public string ResponseXml
        {
            get
            {
                return _ResponseXml;
            }

            set
            {
                _ResponseXml = value;
                _InternalUseOnlyHasSetResponseXml = true;
            }
        }

        protected string _ResponseXml;
        protected bool _InternalUseOnlyHasSetResponseXml = false;

        /// <summary>
        /// The serialized xml containing the added AdminObjects
        /// </summary>
        public string ResultsXml
        {
            get
            {
                return _ResultsXml;
            }

            set
            {
                _ResultsXml = value;
                _InternalUseOnlyHasSetResultsXml = true;
            }
        }

        protected string _ResultsXml;
        protected bool _InternalUseOnlyHasSetResultsXml = false;

        public override bool SendTo(Session session, NotifierWriter writer)
        {
            if (!base.SendTo(session, writer))
            {
                return false;
            }

            // All three fields are required; each is checked against its set flag before it is
            // written, and there is no optional tail as there is in ConfigurationBaseRequest.
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetResponseMessageVersion, "ResponseMessageVersion");
            writer.Write(ResponseMessageVersion);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetResponseXml, "ResponseXml");
            writer.Write(ResponseXml);
            AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetResultsXml, "ResultsXml");
            writer.Write(ResultsXml);
            return true;
        }

        public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(Session session, NotifierReader reader)
        {
            base.ReadFrom(session, reader);
            return this.ReadFromAfterResponse(session, reader);
        }

        internal ConfigurationBaseResponse ReadFromAfterResponse(Session session, NotifierReader reader)
        {
            // On error only the base fields are read; the version stays 0 and both XML strings
            // stay null with their set flags false, so writing this object again passes unset
            // flags to the field checks.
            if (Error.IsInError)
            {
                return this;
            }
            // Read in the order SendTo writes them: version, then response XML, then results XML.
            ResponseMessageVersion = reader.ReadInt32();
            ResponseXml = reader.ReadString();
            ResultsXml = reader.ReadString();
            return this;
        }
    }
}
#pragma warning restore 1591
