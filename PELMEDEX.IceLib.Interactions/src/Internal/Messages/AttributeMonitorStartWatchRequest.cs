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
  //     Message to contain a request to start monitoring for changes to attributes in interactions in a session.
  internal class AttributeMonitorStartWatchRequest : AttributeMonitorRequest
  {
    // Summary: 
    //     List of attribute keys to get when you want the initial attribute values for an interaction.
    public List<AttributeKeyMsg> WatchedAttributes
    {
      get
      {
        return _WatchedAttributes;
      }
      set
      {
        _WatchedAttributes = value;
      } // End set
    } // End WatchedAttributes
    protected List<AttributeKeyMsg> _WatchedAttributes = new List<AttributeKeyMsg>();

    /// <summary>
    /// A start-watch request is always a start; the constructor sets the flag so SendTo's set check
    /// passes without the caller touching it.
    /// </summary>
    public AttributeMonitorStartWatchRequest()
    {
      // Goes through the base setter because this class's own setter asserts the value is true.
      base.StartWatch = true;
    } // End constructor

    // Summary: 
    //     Whether the monitor should be starting the watch or stopping the watch.
    public override bool StartWatch
    {
      // Getter and setter both assert the value is true; assigning false here is treated as a
      // misuse of this message type.
      get
      {
        bool bOriginalReturn = base.StartWatch;
        AssertFieldValueOnGet(true, bOriginalReturn, "StartWatch");
        return bOriginalReturn;
      }
      set
      {
        AssertFieldValueOnSet(true, value, "StartWatch");
        base.StartWatch = value;
      } // End set
    } // End StartWatch

    /// <summary>
    /// Base fields go first, then a count and that many attribute keys; an empty list writes a
    /// count of 0 and nothing after it.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
    {
      if (base.SendTo(session, writer) == false) return false;
      // The list is not checked for null; assigning null to WatchedAttributes makes this line
      // fail.
      writer.Write(_WatchedAttributes.Count);
      for (int i = 0; i < _WatchedAttributes.Count; ++i)
      {
         AttributeKeyMsg temp = _WatchedAttributes[i];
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
      // Runs after the base ReadFrom has read the start flag, key and value, so the watched list
      // sits last in the stream.
      return ReadFromAfterAttributeMonitorRequest(session, reader);
    } // End ReadFrom

    // Summary:
    //     Did implement to differentiate between calling ReadFrom on the server and client.
    internal AttributeMonitorStartWatchRequest ReadFromAfterAttributeMonitorRequest(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      // The count comes straight from the stream and sizes the loop; a count of 0 or less yields
      // an empty list.
      int watchedAttributesCnt = reader.ReadInt32();
      List<AttributeKeyMsg> watchedAttributes = new List<AttributeKeyMsg>();
      for(int i = 0; i < watchedAttributesCnt; i++)
      {
        AttributeKeyMsg temp = new AttributeKeyMsg();
        temp.ReadFrom(session, reader);
        watchedAttributes.Add(temp);
      } // End for
      // The newly built list replaces whatever list was held before.
      this.WatchedAttributes = watchedAttributes;
      return this;
    } // End ReadFromAfterAttributeMonitorRequest
  } // End AttributeMonitorStartWatchRequest
}
