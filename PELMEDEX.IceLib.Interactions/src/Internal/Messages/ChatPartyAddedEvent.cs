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
  //     Event raised by the server when a member is added to the chat interaction.
  internal class ChatPartyAddedEvent : PELMEDEX.IceLib.Internal.Messages.Event
  {
    // Summary: 
    //     UInt32 that the server uses to uniquely identify a chat interaction.
    protected uint _WireId;
    /// <summary>
    /// Set flags such as this one let SendTo tell a value that was never assigned apart from a
    /// default such as 0 or false.
    /// </summary>
    protected bool _InternalUseOnlyHasSetWireId;
    //
    // Summary:
    //     UInt32 that the server uses to uniquely identify a chat interaction.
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
    //     UInt32 that uniquely identifies a person when making a chat request.
    protected uint _MemberId;
    protected bool _InternalUseOnlyHasSetMemberId;
    //
    // Summary:
    //     UInt32 that uniquely identifies a person when making a chat request.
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
    //     Display string identifying the member to the consumer.
    protected string _MemberDisplayName;
    protected bool _InternalUseOnlyHasSetMemberDisplayName;
    //
    // Summary:
    //     Display string identifying the member to the consumer.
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
    //     Flag denoting that the person was invited on behalf of the organization and not given a user id.
    protected bool _IsExternal;
    protected bool _InternalUseOnlyHasSetIsExternal;
    //
    // Summary:
    //     Flag denoting that the person was invited on behalf of the organization and not given a user id.
    public bool IsExternal
    {
      get
      {
        return _IsExternal;
      }
      set
      {
        _IsExternal = value;
        _InternalUseOnlyHasSetIsExternal = true;
      } // End set
    } // End IsExternal

    // Summary:
    //     The type id of the message as recognized by ThinBridge.
    public override int ThinBridgeMessageId
    {
      get
      {
        return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_ChatPartyAdded;
      } // End get
    } // End ThinBridgeMessageId

    /// <summary>
    /// Field order on the wire is wire id, member id, display name and external flag, in that
    /// order, and must match ReadFromAfterEvent.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
    {
      if (base.SendTo(session, writer) == false) return false;
      // Each field is checked for assignment just before it is written, so a missing field fails
      // there, after the base fields and any earlier fields are already written.
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWireId, "WireId");
      writer.Write(WireId);
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMemberId, "MemberId");
      writer.Write(MemberId);
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMemberDisplayName, "MemberDisplayName");
      writer.Write(MemberDisplayName);
      // IsExternal must be assigned explicitly even when false, or the assert fails.
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsExternal, "IsExternal");
      writer.Write(IsExternal);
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
    internal ChatPartyAddedEvent ReadFromAfterEvent(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      // Reads in the same order SendTo writes; reordering either method shifts every later field.
      WireId = reader.ReadUInt32();
      MemberId = reader.ReadUInt32();
      MemberDisplayName = reader.ReadString();
      IsExternal = reader.ReadBoolean();
      return this;
    } // End ReadFromAfterEvent
  } // End ChatPartyAddedEvent
}
