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
  //     Event that the server raises when a new URL has been sent to the chat interaction.
  internal class ChatNewURLEvent : PELMEDEX.IceLib.Internal.Messages.Event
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
    //     URL that has been sent in the chat.
    protected string _Url;
    protected bool _InternalUseOnlyHasSetUrl;
    //
    // Summary:
    //     URL that has been sent in the chat.
    public string Url
    {
      get
      {
        return _Url;
      }
      set
      {
        _Url = value;
        _InternalUseOnlyHasSetUrl = true;
      } // End set
    } // End Url

    // Summary:
    //     The type id of the message as recognized by ThinBridge.
    public override int ThinBridgeMessageId
    {
      get
      {
        return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_ChatNewURL;
      } // End get
    } // End ThinBridgeMessageId

    /// <summary>
    /// Same layout as ChatNewTextEvent, with the URL in place of the text: wire id, display name,
    /// member id, URL.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
    {
      if (base.SendTo(session, writer) == false) return false;
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWireId, "WireId");
      writer.Write(WireId);
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMemberDisplayName, "MemberDisplayName");
      writer.Write(MemberDisplayName);
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMemberId, "MemberId");
      writer.Write(MemberId);
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetUrl, "Url");
      // The URL is written unchanged as a string, with no checking of its format.
      writer.Write(Url);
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
    internal ChatNewURLEvent ReadFromAfterEvent(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      // Must mirror the field order in SendTo.
      WireId = reader.ReadUInt32();
      MemberDisplayName = reader.ReadString();
      MemberId = reader.ReadUInt32();
      Url = reader.ReadString();
      return this;
    } // End ReadFromAfterEvent
  } // End ChatNewURLEvent
}
