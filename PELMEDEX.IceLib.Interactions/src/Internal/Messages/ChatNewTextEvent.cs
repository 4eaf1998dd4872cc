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
  //     Event that the server raises when new text has been sent from a remote party.
  internal class ChatNewTextEvent : PELMEDEX.IceLib.Internal.Messages.Event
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
    //     The HTML text that was entered by the user.
    protected string _HtmlText;
    protected bool _InternalUseOnlyHasSetHtmlText;
    //
    // Summary:
    //     The HTML text that was entered by the user.
    public string HtmlText
    {
      get
      {
        return _HtmlText;
      }
      set
      {
        _HtmlText = value;
        _InternalUseOnlyHasSetHtmlText = true;
      } // End set
    } // End HtmlText

    // Summary:
    //     The type id of the message as recognized by ThinBridge.
    public override int ThinBridgeMessageId
    {
      get
      {
        return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_ChatNewText;
      } // End get
    } // End ThinBridgeMessageId

    /// <summary>
    /// Order here is wire id, display name, member id, text, so the display name comes before the
    /// member id, unlike the party events; ReadFromAfterEvent must match it.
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
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetHtmlText, "HtmlText");
      // The text is written unchanged; the set check does not reject null or empty text.
      writer.Write(HtmlText);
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
    internal ChatNewTextEvent ReadFromAfterEvent(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      WireId = reader.ReadUInt32();
      // Display name is read before member id, following the order SendTo writes.
      MemberDisplayName = reader.ReadString();
      MemberId = reader.ReadUInt32();
      HtmlText = reader.ReadString();
      return this;
    } // End ReadFromAfterEvent
  } // End ChatNewTextEvent
}
