/*
 * Message carrying a list of alternate HostEndpoint entries, framed as an Int32 count followed by
 * each endpoint's own fields. Sending reuses HostEndpoint.SendTo for every item, and reading
 * builds a fresh HostEndpoint for each one.
 */
namespace PELMEDEX.IceLib.Internal.Messages {
    using System;
    using System.Xml.XPath;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using System.Collections.Generic;
    using PELMEDEX.IceLib.Connection;
    using PELMEDEX.ThinBridge;




    internal class NewICServer : Message {
        
        protected List<HostEndpoint> _AlternateEndpoints = new List<HostEndpoint>();
        public List<HostEndpoint> AlternateEndpoints {
            get { return _AlternateEndpoints; }
            set {
                _AlternateEndpoints = value;
            }
        }
        public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
        {
            // AlternateEndpoints must be non-null here because Count is read directly. An empty
            // list writes only a count of 0.
            writer.Write(_AlternateEndpoints.Count);
            for (int xx = 0; xx < _AlternateEndpoints.Count; xx++)
            {
                HostEndpoint item = _AlternateEndpoints[xx];
                item.SendTo(session, writer);
            }
            return true;
        }
        public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
        {
            // A count of 0 or less skips the loop and stores an empty list, replacing whatever
            // list was held before.
            int itemsxx = reader.ReadInt32();
            List<HostEndpoint> items = new List<HostEndpoint>();
            for (int xx = 0; xx < itemsxx; xx++)
            {
                HostEndpoint item = new HostEndpoint();
                item.ReadFrom(session, reader);
                items.Add(item);
            }
            AlternateEndpoints = items;
            return this;
        }
    }

}
