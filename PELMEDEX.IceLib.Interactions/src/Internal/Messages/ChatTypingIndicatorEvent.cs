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
  //     Event that the server raised when it receives a typing indicator message in the chat interaction.
  internal class ChatTypingIndicatorEvent : PELMEDEX.IceLib.Internal.Messages.Event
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
    //     The name of the member to display to the interested parties.
    protected string _MemberDisplayName;
    protected bool _InternalUseOnlyHasSetMemberDisplayName;
    //
    // Summary:
    //     The name of the member to display to the interested parties.
    public string MemberDisplayName
    {
      get
      {
        return _MemberDisplayName;
      }
      set
      {
        _MemberDisplayName = value;
        _InternalUseOnlyHasSetMemberDisplayName = true;
      } // End set
    } // End MemberDisplayName

    // Summary: 
    //     Boolean defined to True when the remote user is typing, False when they have stopped.
    protected bool _IsTyping;
    protected bool _InternalUseOnlyHasSetIsTyping;
    //
    // Summary:
    //     Boolean defined to True when the remote user is typing, False when they have stopped.
    public bool IsTyping
    {
      get
      {
        return _IsTyping;
      }
      set
      {
        _IsTyping = value;
        _InternalUseOnlyHasSetIsTyping = true;
      } // End set
    } // End IsTyping

    // Summary:
    //     The type id of the message as recognized by ThinBridge.
    public override int ThinBridgeMessageId
    {
      get
      {
        return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_ChatTypingIndicator;
      } // End get
    } // End ThinBridgeMessageId

    /// <summary>
    /// Same layout as ChatPartyAddedEvent, except that the last boolean is the typing flag; the
    /// order is wire id, member id, display name, typing.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
    {
      if (base.SendTo(session, writer) == false) return false;
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWireId, "WireId");
      writer.Write(WireId);
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMemberId, "MemberId");
      writer.Write(MemberId);
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMemberDisplayName, "MemberDisplayName");
      writer.Write(MemberDisplayName);
      // A stopped-typing event sends false, so the flag has to be assigned explicitly; leaving it
      // at its default fails the assert.
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsTyping, "IsTyping");
      writer.Write(IsTyping);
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
    internal ChatTypingIndicatorEvent ReadFromAfterEvent(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      // Field order must match SendTo exactly, because the stream carries no field names.
      WireId = reader.ReadUInt32();
      MemberId = reader.ReadUInt32();
      MemberDisplayName = reader.ReadString();
      IsTyping = reader.ReadBoolean();
      return this;
    } // End ReadFromAfterEvent
  } // End ChatTypingIndicatorEvent
}
