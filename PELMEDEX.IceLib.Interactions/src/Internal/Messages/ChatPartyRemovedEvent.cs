using System;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Interactions.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
  // Summary: 
  //     Event that the server raises when a member is removed from the chat interaction.
  internal class ChatPartyRemovedEvent : PELMEDEX.IceLib.Internal.Messages.Event
  {
    // Summary: 
    //     UInt32 that uniquely identifies a member.
    protected uint _WireId;
    /// <summary>
    /// Set flags such as this one let SendTo tell a value that was never assigned apart from a
    /// default such as 0 or false.
    /// </summary>
    protected bool _InternalUseOnlyHasSetWireId;
    //
    // Summary:
    //     UInt32 that uniquely identifies a member.
    public uint WireId
    {
      get
      {
        return _WireId;
      }
      set
      {
        _WireId = value;
        _InternalUseOnlyHasSetWireId = true;
      } // End set
    } // End WireId

    // Summary: 
    //     UInt32 that uniquely identifies a member.
    protected uint _MemberId;
    protected bool _InternalUseOnlyHasSetMemberId;
    //
    // Summary:
    //     UInt32 that uniquely identifies a member.
    public uint MemberId
    {
      get
      {
        return _MemberId;
      }
      set
      {
        _MemberId = value;
        _InternalUseOnlyHasSetMemberId = true;
      } // End set
    } // End MemberId

    // Summary:
    //     The type id of the message as recognized by ThinBridge.
    public override int ThinBridgeMessageId
    {
      get
      {
        return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_ChatPartyRemoved;
      } // End get
    } // End ThinBridgeMessageId

    /// <summary>
    /// Carries only the two ids after the base event fields; the removed member is named by id
    /// alone, with no display name.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
    {
      if (base.SendTo(session, writer) == false) return false;
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWireId, "WireId");
      writer.Write(WireId);
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMemberId, "MemberId");
      writer.Write(MemberId);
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
      // Reads the base event fields first, then the two ids in the order SendTo writes them.
      return ReadFromAfterEvent(session, reader);
    } // End ReadFrom

    // Summary:
    //     Did implement to differentiate between calling ReadFrom on the server and client.
    internal ChatPartyRemovedEvent ReadFromAfterEvent(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      // Wire id is read first and member id second, matching SendTo.
      WireId = reader.ReadUInt32();
      MemberId = reader.ReadUInt32();
      return this;
    } // End ReadFromAfterEvent
  } // End ChatPartyRemovedEvent
}
