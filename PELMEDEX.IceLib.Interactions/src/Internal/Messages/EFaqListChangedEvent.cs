using System;
using System.Collections.Generic;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Interactions.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
  // Summary: 
  //     Message that contains a list of e-Faq servers.
  internal class EFaqListChangedEvent : PELMEDEX.IceLib.Internal.Messages.Event
  {
    // Summary: 
    //     The list of e-Faq servers and their data.
    public List<EFaqServer> Servers
    {
      get
      {
        return _Servers;
      }
      set
      {
        _Servers = value;
      } // End set
    } // End Servers
    protected List<EFaqServer> _Servers = new List<EFaqServer>();

    // Summary:
    //     The type id of the message as recognized by ThinBridge.
    public override int ThinBridgeMessageId
    {
      get
      {
        return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_EFaqListChanged;
      } // End get
    } // End ThinBridgeMessageId

    /// <summary>
    /// Layout after the base event fields is a server count followed by that many servers; an empty
    /// list writes only a count of 0.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
    {
      if (base.SendTo(session, writer) == false) return false;
      writer.Write(_Servers.Count);
      for (int i = 0; i < _Servers.Count; ++i)
      {
         EFaqServer temp = _Servers[i];
         temp.SendTo(session, writer);
      } // End for
      return true;
    } // End SendTo

    // Summary:
    //     Reads data from ThinBridge and convert it to the object.
    //
    // Parameters:
    //   session:
    //     Session object for any retrieval operations.
    //
    //   reader:
    //     ThinBridge object to retrieve data from.
    //
    // Returns:
    //     this
    public override Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      // Reads the base event fields first, then the server list in the same order SendTo writes
      // it.
      return ReadFromAfterEvent(session, reader);
    } // End ReadFrom

    // Summary:
    //     Did implement to differentiate between calling ReadFrom on the server and client.
    internal EFaqListChangedEvent ReadFromAfterEvent(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      // A count of 0 or less yields an empty server list; the new list replaces any earlier one.
      int serversCnt = reader.ReadInt32();
      List<EFaqServer> servers = new List<EFaqServer>();
      for(int i = 0; i < serversCnt; i++)
      {
        EFaqServer temp = new EFaqServer();
        temp.ReadFrom(session, reader);
        servers.Add(temp);
      } // End for
      this.Servers = servers;
      return this;
    } // End ReadFromAfterEvent
  } // End EFaqListChangedEvent
}
