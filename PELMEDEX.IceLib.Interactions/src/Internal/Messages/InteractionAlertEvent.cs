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
  //     Message containing interactions that Interaction Manager will pop when it returns from a transfer complete SG script.
  internal class InteractionAlertEvent : PELMEDEX.IceLib.Internal.Messages.Event
  {
    // Summary: 
    //     The person being alerted.
    protected string _UserId;
    /// <summary>
    /// Set flags such as this one let SendTo tell a value that was never assigned apart from a
    /// default such as 0 or false.
    /// </summary>
    protected bool _InternalUseOnlyHasSetUserId;
    //
    // Summary:
    //     The person being alerted.
    public string UserId
    {
      get
      {
        return _UserId;
      }
      set
      {
        _UserId = value;
        _InternalUseOnlyHasSetUserId = true;
      } // End set
    } // End UserId

    // Summary: 
    //     The list of interactions to pop during login.
    public List<InteractionAlertDetail> Details
    {
      get
      {
        return _Details;
      }
      set
      {
        _Details = value;
      } // End set
    } // End Details
    protected List<InteractionAlertDetail> _Details = new List<InteractionAlertDetail>();

    // Summary:
    //     The type id of the message as recognized by ThinBridge.
    public override int ThinBridgeMessageId
    {
      get
      {
        return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_InteractionAlert;
      } // End get
    } // End ThinBridgeMessageId

    /// <summary>
    /// Layout after the base event fields is the user id, a detail count, then that many details;
    /// ReadFromAfterEvent mirrors it.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
    {
      if (base.SendTo(session, writer) == false) return false;
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetUserId, "UserId");
      writer.Write(UserId);
      // Details have no set flag; an empty list sends a count of 0 and nothing after it.
      writer.Write(_Details.Count);
      for (int i = 0; i < _Details.Count; ++i)
      {
         InteractionAlertDetail temp = _Details[i];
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
      // Reads the base event fields first, then this event's fields in the order SendTo writes
      // them.
      return ReadFromAfterEvent(session, reader);
    } // End ReadFrom

    // Summary:
    //     Did implement to differentiate between calling ReadFrom on the server and client.
    internal InteractionAlertEvent ReadFromAfterEvent(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      UserId = reader.ReadString();
      // A count of 0 or less yields an empty detail list; the new list replaces any earlier one.
      int detailsCnt = reader.ReadInt32();
      List<InteractionAlertDetail> details = new List<InteractionAlertDetail>();
      for(int i = 0; i < detailsCnt; i++)
      {
        InteractionAlertDetail temp = new InteractionAlertDetail();
        temp.ReadFrom(session, reader);
        details.Add(temp);
      } // End for
      this.Details = details;
      return this;
    } // End ReadFromAfterEvent
  } // End InteractionAlertEvent
}
