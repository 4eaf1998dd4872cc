/*
 * Serializes the request and response messages of several interaction commands, plus two record
 * types carried inside them. Each request pairs every scalar field with a has-set flag that only
 * its setter raises. Its SendTo writes the base message first, then hands each flag to the base
 * assertion and writes the fields in a fixed order. ReadFrom reads the base part, then the fields
 * in exactly that order through the property setters, so a decoded message also counts its fields
 * as set. Every response uses its request's message id and reads nothing further once the base
 * part reports an error. Lists are written as an int count followed by their elements.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic;
using System.Collections.Generic;
using System.Collections.Generic;
using PELMEDEX.ThinBridge;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Interactions.Internal.Messages;


namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{

  // -------------------------------------------- //
  // THIS CODE IS GENERATED. DO NOT HAND MODIFY   //
  // -------------------------------------------- //

  ////
  // Class: PlayWavAudioRequest
  internal class PlayWavAudioRequest: InteractionRequest
  {
    /// <summary>
    /// Each protected value field is paired with a flag that only its property setter raises. A
    /// default of false or null alone cannot tell "never assigned" apart from "assigned false or
    /// null", and SendTo relies on the flag to make that distinction.
    /// </summary>
    protected string _FileName;
    protected bool _InternalUseOnlyHasSetFileName = false;
    protected bool _EnableDigits;
    protected bool _InternalUseOnlyHasSetEnableDigits = false;

    public string FileName
    {
      get
      {
        return _FileName;
      }
      // Any assignment marks FileName as set, even one that stores null or repeats the current
      // value.
      set
      {
        _FileName = value;
        _InternalUseOnlyHasSetFileName = true;
      }
    }

    public bool EnableDigits
    {
      get
      {
        return _EnableDigits;
      }
      set
      {
        _EnableDigits = value;
        _InternalUseOnlyHasSetEnableDigits = true;
      }
    }

    /// <summary>
    /// The matching PlayWavAudioResponse returns this same id.
    /// </summary>
    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_PlayWavAudio; }
    }

    /// <summary>
    /// Writes the base request fields first and passes on a false from that part. Then it writes
    /// FileName and EnableDigits in this order. ReadFromAfterInteractionRequest must read them in
    /// the same order, or every later value shifts.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }
      // Both fields must have been assigned before sending. The flag and the field name go to the
      // base check ahead of each write.
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetFileName, "FileName");
      writer.Write(FileName);
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetEnableDigits, "EnableDigits");
      writer.Write(EnableDigits);

      return true;
    }

    /// <summary>
    /// Reads the base part first, so the reader sits at this class's first field. It then fills
    /// this same instance and returns it.
    /// </summary>
    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterInteractionRequest(session, reader);
    }

    /// <summary>
    /// Expects the reader to be already past the base request fields. Assigning through the
    /// properties raises the has-set flags, so an instance decoded here can be sent again without
    /// setting anything by hand.
    /// </summary>
    internal PlayWavAudioRequest ReadFromAfterInteractionRequest (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      FileName = reader.ReadString();
      EnableDigits = reader.ReadBoolean();
    return this;
    }
  }

  ////
  // Class: PlayWavAudioResponse
  internal class PlayWavAudioResponse: PELMEDEX.IceLib.Internal.Messages.Response
  {
    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_PlayWavAudio; }
    }

    /// <summary>
    /// Nothing beyond the base response is sent. A false from the base is handed straight back to
    /// the caller.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterResponse(session, reader);
    }

    /// <summary>
    /// No fields follow the base part for this response, so the error path and the normal path both
    /// return the same instance unchanged.
    /// </summary>
    internal PlayWavAudioResponse ReadFromAfterResponse (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      if (Error.IsInError)
      {
        return this;
      }

    return this;
    }
  }

  ////
  // Class: StopWavAudioRequest
  internal class StopWavAudioRequest: InteractionRequest
  {
    /// <summary>
    /// Carries no fields beyond the base request: both directions just delegate to the base and
    /// return.
    /// </summary>
    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_StopWavAudio; }
    }

    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterInteractionRequest(session, reader);
    }

    /// <summary>
    /// Nothing follows the base part, so this returns the instance as it stands.
    /// </summary>
    internal StopWavAudioRequest ReadFromAfterInteractionRequest (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
    return this;
    }
  }

  ////
  // Class: StopWavAudioResponse
  internal class StopWavAudioResponse: PELMEDEX.IceLib.Internal.Messages.Response
  {
    /// <summary>
    /// Uses the same id as StopWavAudioRequest. Like the other empty responses, its payload is only
    /// the base response.
    /// </summary>
    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_StopWavAudio; }
    }

    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterResponse(session, reader);
    }

    internal StopWavAudioResponse ReadFromAfterResponse (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      if (Error.IsInError)
      {
        return this;
      }

    return this;
    }
  }

  ////
  // Class: ChatModifyMembersRequest
  internal class ChatModifyMembersRequest: InteractionRequest
  {
    /// <summary>
    /// List fields have no has-set flag and start empty. A request sent without touching them
    /// writes a count of zero for each list.
    /// </summary>
    protected List<uint> _WireIdsToAdd = new List<uint>();

    protected List<uint> _WireIdsToRemove = new List<uint>();

    public List<uint> WireIdsToAdd
    {
      get
      {
        return _WireIdsToAdd;
      }
      // Replaces the list reference outright. The value must be non-null by the time SendTo runs,
      // because SendTo reads Count directly.
      set
      {
        _WireIdsToAdd = value;
      }
    }

    public List<uint> WireIdsToRemove
    {
      get
      {
        return _WireIdsToRemove;
      }
      set
      {
        _WireIdsToRemove = value;
      }
    }

    /// <summary>
    /// Unlike the two lists, IsAsync is flagged and asserted. It must be set explicitly, even when
    /// both lists are left alone.
    /// </summary>
    protected bool _IsAsync;
    protected bool _InternalUseOnlyHasSetIsAsync = false;

    public bool IsAsync
    {
      get
      {
        return _IsAsync;
      }
      set
      {
        _IsAsync = value;
        _InternalUseOnlyHasSetIsAsync = true;
      }
    }

    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatModifyMembers; }
    }

    /// <summary>
    /// Layout after the base part: the add count, each id to add, the remove count, each id to
    /// remove, then IsAsync. For example, adding 5 and 9 and removing nothing with IsAsync true
    /// writes 2, 5, 9, 0, true.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }
      // Count is written as an int so the reader can take it back with ReadInt32.
      writer.Write(_WireIdsToAdd.Count);
      for (int i = 0; i < _WireIdsToAdd.Count; ++i)
      {
        uint val = _WireIdsToAdd[i];
        writer.Write(val);
      }

      // The remove list follows the add list directly with its own count, so an empty add list
      // still contributes a zero.
      writer.Write(_WireIdsToRemove.Count);
      for (int i = 0; i < _WireIdsToRemove.Count; ++i)
      {
        uint val = _WireIdsToRemove[i];
        writer.Write(val);
      }

      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsAsync, "IsAsync");
      writer.Write(IsAsync);

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterInteractionRequest(session, reader);
    }

    /// <summary>
    /// Each inner block builds a fresh list and only then assigns it, so the previous list object
    /// is replaced, not appended to. A count of zero or below skips the loop and yields an empty
    /// list.
    /// </summary>
    internal ChatModifyMembersRequest ReadFromAfterInteractionRequest (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      {
        int count = reader.ReadInt32();
        var list = new List<uint>();
        for (int i = 0; i < count; i++)
        {
          uint val = reader.ReadUInt32();
          list.Add(val);
        }
        WireIdsToAdd = list;
      }

      {
        int count = reader.ReadInt32();
        var list = new List<uint>();
        for (int i = 0; i < count; i++)
        {
          uint val = reader.ReadUInt32();
          list.Add(val);
        }
        WireIdsToRemove = list;
      }
      // IsAsync comes last, after both lists, matching the write order in SendTo.
      IsAsync = reader.ReadBoolean();

    return this;
    }
  }

  ////
  // Class: ChatModifyMembersResponse
  internal class ChatModifyMembersResponse: PELMEDEX.IceLib.Internal.Messages.Response
  {
    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatModifyMembers; }
    }

    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterResponse(session, reader);
    }

    internal ChatModifyMembersResponse ReadFromAfterResponse (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      if (Error.IsInError)
      {
        return this;
      }

    return this;
    }
  }

  ////
  // Class: ChatModifyUsersRequest
  internal class ChatModifyUsersRequest: InteractionRequest
  {
    /// <summary>
    /// Same layout as ChatModifyMembersRequest but with string ids. Each id goes out through
    /// writer.Write and comes back through ReadString.
    /// </summary>
    protected List<string> _UserIdsToAdd = new List<string>();

    protected List<string> _UserIdsToRemove = new List<string>();

    public List<string> UserIdsToAdd
    {
      get
      {
        return _UserIdsToAdd;
      }
      set
      {
        _UserIdsToAdd = value;
      }
    }

    public List<string> UserIdsToRemove
    {
      get
      {
        return _UserIdsToRemove;
      }
      set
      {
        _UserIdsToRemove = value;
      }
    }

    protected bool _IsAsync;
    protected bool _InternalUseOnlyHasSetIsAsync = false;

    public bool IsAsync
    {
      get
      {
        return _IsAsync;
      }
      set
      {
        _IsAsync = value;
        _InternalUseOnlyHasSetIsAsync = true;
      }
    }

    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatModifyUsers; }
    }

    /// <summary>
    /// Writes the add count, each user id, the remove count, each user id, then IsAsync. With
    /// UserIdsToAdd {"a"} and UserIdsToRemove {"b", "c"}, the stream after the base part is 1, "a",
    /// 2, "b", "c", then the flag.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }
      writer.Write(_UserIdsToAdd.Count);
      for (int i = 0; i < _UserIdsToAdd.Count; ++i)
      {
        string val = _UserIdsToAdd[i];
        writer.Write(val);
      }

      writer.Write(_UserIdsToRemove.Count);
      for (int i = 0; i < _UserIdsToRemove.Count; ++i)
      {
        string val = _UserIdsToRemove[i];
        writer.Write(val);
      }

      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsAsync, "IsAsync");
      writer.Write(IsAsync);

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterInteractionRequest(session, reader);
    }

    /// <summary>
    /// Reads both lists and then the flag in write order. Each list is rebuilt, not merged into the
    /// current one.
    /// </summary>
    internal ChatModifyUsersRequest ReadFromAfterInteractionRequest (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      {
        int count = reader.ReadInt32();
        var list = new List<string>();
        for (int i = 0; i < count; i++)
        {
          string val = reader.ReadString();
          list.Add(val);
        }
        UserIdsToAdd = list;
      }

      {
        int count = reader.ReadInt32();
        var list = new List<string>();
        for (int i = 0; i < count; i++)
        {
          string val = reader.ReadString();
          list.Add(val);
        }
        UserIdsToRemove = list;
      }
      IsAsync = reader.ReadBoolean();

    return this;
    }
  }

  ////
  // Class: ChatModifyUsersResponse
  internal class ChatModifyUsersResponse: PELMEDEX.IceLib.Internal.Messages.Response
  {
    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatModifyUsers; }
    }

    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterResponse(session, reader);
    }

    internal ChatModifyUsersResponse ReadFromAfterResponse (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      if (Error.IsInError)
      {
        return this;
      }

    return this;
    }
  }

  ////
  // Class: ChatSetTypingIndicatorRequest
  internal class ChatSetTypingIndicatorRequest: InteractionRequest
  {
    /// <summary>
    /// IsTyping must be assigned before sending, even when the intended value is false, because the
    /// default false does not raise the flag.
    /// </summary>
    protected bool _IsTyping;
    protected bool _InternalUseOnlyHasSetIsTyping = false;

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
      }
    }

    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatSetTypingIndicator; }
    }

    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsTyping, "IsTyping");
      writer.Write(IsTyping);

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterInteractionRequest(session, reader);
    }

    /// <summary>
    /// Assigning through IsTyping marks the field as set, just as a sender that assigned it would
    /// have.
    /// </summary>
    internal ChatSetTypingIndicatorRequest ReadFromAfterInteractionRequest (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      IsTyping = reader.ReadBoolean();

    return this;
    }
  }

  ////
  // Class: ChatSetTypingIndicatorResponse
  internal class ChatSetTypingIndicatorResponse: PELMEDEX.IceLib.Internal.Messages.Response
  {
    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatSetTypingIndicator; }
    }

    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterResponse(session, reader);
    }

    internal ChatSetTypingIndicatorResponse ReadFromAfterResponse (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      if (Error.IsInError)
      {
        return this;
      }

    return this;
    }
  }

  ////
  // Class: ChatSendTextRequest
  internal class ChatSendTextRequest: InteractionRequest
  {
    /// <summary>
    /// Text and IsAsync each need an explicit assignment before SendTo. A Text of null still counts
    /// as assigned once it has been set.
    /// </summary>
    protected string _Text;
    protected bool _InternalUseOnlyHasSetText = false;
    protected bool _IsAsync;
    protected bool _InternalUseOnlyHasSetIsAsync = false;

    public string Text
    {
      get
      {
        return _Text;
      }
      set
      {
        _Text = value;
        _InternalUseOnlyHasSetText = true;
      }
    }

    public bool IsAsync
    {
      get
      {
        return _IsAsync;
      }
      set
      {
        _IsAsync = value;
        _InternalUseOnlyHasSetIsAsync = true;
      }
    }

    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatSendText; }
    }

    /// <summary>
    /// Writes the base part, then Text, then IsAsync. The reader below takes the string first and
    /// the bool second.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetText, "Text");
      writer.Write(Text);
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsAsync, "IsAsync");
      writer.Write(IsAsync);

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterInteractionRequest(session, reader);
    }

    /// <summary>
    /// Reads in the order SendTo writes, starting right after the base request fields.
    /// </summary>
    internal ChatSendTextRequest ReadFromAfterInteractionRequest (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      Text = reader.ReadString();
      IsAsync = reader.ReadBoolean();

    return this;
    }
  }

  ////
  // Class: ChatSendTextResponse
  internal class ChatSendTextResponse: PELMEDEX.IceLib.Internal.Messages.Response
  {
    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatSendText; }
    }

    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterResponse(session, reader);
    }

    internal ChatSendTextResponse ReadFromAfterResponse (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      if (Error.IsInError)
      {
        return this;
      }

    return this;
    }
  }

  ////
  // Class: ChatSendURLRequest
  internal class ChatSendURLRequest: InteractionRequest
  {
    /// <summary>
    /// Same wire shape and field order as ChatSendTextRequest, with Url in place of Text; the
    /// message id differs.
    /// </summary>
    protected string _Url;
    protected bool _InternalUseOnlyHasSetUrl = false;
    protected bool _IsAsync;
    protected bool _InternalUseOnlyHasSetIsAsync = false;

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
      }
    }

    public bool IsAsync
    {
      get
      {
        return _IsAsync;
      }
      set
      {
        _IsAsync = value;
        _InternalUseOnlyHasSetIsAsync = true;
      }
    }

    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatSendURL; }
    }

    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetUrl, "Url");
      writer.Write(Url);
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsAsync, "IsAsync");
      writer.Write(IsAsync);

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterInteractionRequest(session, reader);
    }

    internal ChatSendURLRequest ReadFromAfterInteractionRequest (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      Url = reader.ReadString();
      IsAsync = reader.ReadBoolean();

    return this;
    }
  }

  ////
  // Class: ChatSendURLResponse
  internal class ChatSendURLResponse: PELMEDEX.IceLib.Internal.Messages.Response
  {
    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatSendURL; }
    }

    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterResponse(session, reader);
    }

    internal ChatSendURLResponse ReadFromAfterResponse (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      if (Error.IsInError)
      {
        return this;
      }

    return this;
    }
  }

  ////
  // Class: ChatSendFileRequest
  internal class ChatSendFileRequest: InteractionRequest
  {
    /// <summary>
    /// All three fields are required before sending and go out as RemoteFileName, OriginalFileName,
    /// IsAsync. The two strings are adjacent, so swapping them in either method would still decode
    /// without error but put each name in the other's field.
    /// </summary>
    protected string _RemoteFileName;
    protected bool _InternalUseOnlyHasSetRemoteFileName = false;
    protected string _OriginalFileName;
    protected bool _InternalUseOnlyHasSetOriginalFileName = false;
    protected bool _IsAsync;
    protected bool _InternalUseOnlyHasSetIsAsync = false;

    public string RemoteFileName
    {
      get
      {
        return _RemoteFileName;
      }
      set
      {
        _RemoteFileName = value;
        _InternalUseOnlyHasSetRemoteFileName = true;
      }
    }

    public string OriginalFileName
    {
      get
      {
        return _OriginalFileName;
      }
      set
      {
        _OriginalFileName = value;
        _InternalUseOnlyHasSetOriginalFileName = true;
      }
    }

    public bool IsAsync
    {
      get
      {
        return _IsAsync;
      }
      set
      {
        _IsAsync = value;
        _InternalUseOnlyHasSetIsAsync = true;
      }
    }

    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatSendFile; }
    }

    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRemoteFileName, "RemoteFileName");
      writer.Write(RemoteFileName);
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetOriginalFileName, "OriginalFileName");
      writer.Write(OriginalFileName);
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsAsync, "IsAsync");
      writer.Write(IsAsync);

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterInteractionRequest(session, reader);
    }

    /// <summary>
    /// Reads the names in the order they were written: remote first, then original.
    /// </summary>
    internal ChatSendFileRequest ReadFromAfterInteractionRequest (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      RemoteFileName = reader.ReadString();
      OriginalFileName = reader.ReadString();
      IsAsync = reader.ReadBoolean();

    return this;
    }
  }

  ////
  // Class: ChatSendFileResponse
  internal class ChatSendFileResponse: PELMEDEX.IceLib.Internal.Messages.Response
  {
    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatSendFile; }
    }

    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterResponse(session, reader);
    }

    internal ChatSendFileResponse ReadFromAfterResponse (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      if (Error.IsInError)
      {
        return this;
      }

    return this;
    }
  }

  ////
  // Class: ChatSetConversationWatchRequest
  internal class ChatSetConversationWatchRequest: InteractionRequest
  {
    /// <summary>
    /// Both bools are required and are written StartWatch then WantHistory. A reader that swapped
    /// them would exchange the two values with no error.
    /// </summary>
    protected bool _StartWatch;
    protected bool _InternalUseOnlyHasSetStartWatch = false;
    protected bool _WantHistory;
    protected bool _InternalUseOnlyHasSetWantHistory = false;

    public bool StartWatch
    {
      get
      {
        return _StartWatch;
      }
      set
      {
        _StartWatch = value;
        _InternalUseOnlyHasSetStartWatch = true;
      }
    }

    public bool WantHistory
    {
      get
      {
        return _WantHistory;
      }
      set
      {
        _WantHistory = value;
        _InternalUseOnlyHasSetWantHistory = true;
      }
    }

    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatSetConversationWatch; }
    }

    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStartWatch, "StartWatch");
      writer.Write(StartWatch);
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWantHistory, "WantHistory");
      writer.Write(WantHistory);

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterInteractionRequest(session, reader);
    }

    internal ChatSetConversationWatchRequest ReadFromAfterInteractionRequest (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      StartWatch = reader.ReadBoolean();
      WantHistory = reader.ReadBoolean();

    return this;
    }
  }

  /// <summary>
  /// A record carried inside ChatSetConversationWatchResponse. Unlike the request and response
  /// classes, it does not call the base SendTo or ReadFrom and does not override
  /// ThinBridgeMessageId, so its bytes are only its three fields.
  /// </summary>
  internal class ChatHistory: PELMEDEX.IceLib.Internal.Messages.Message
  {
    protected string _DisplayName;
    protected bool _InternalUseOnlyHasSetDisplayName = false;

    protected uint _MemberId;
    protected bool _InternalUseOnlyHasSetMemberId = false;

    protected string _HtmlText;
    protected bool _InternalUseOnlyHasSetHtmlText = false;


    public string DisplayName
    {
      get
      {
        return _DisplayName;
      }
      set
      {
        _DisplayName = value;
        _InternalUseOnlyHasSetDisplayName = true;
      }
    }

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
      }
    }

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
      }
    }

    /// <summary>
    /// All three fields must be assigned first. The order is DisplayName, MemberId, HtmlText, which
    /// differs from ChatMember's order for its display name and member id.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDisplayName, "DisplayName");
      writer.Write(DisplayName);
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMemberId, "MemberId");
      writer.Write(MemberId);
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetHtmlText, "HtmlText");
      writer.Write(HtmlText);

      return true;
    }

    /// <summary>
    /// Reads straight from the current reader position, with no base part, in write order. It
    /// returns this instance so the caller can add it to a list.
    /// </summary>
    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      DisplayName = reader.ReadString();
      MemberId = reader.ReadUInt32();
      HtmlText = reader.ReadString();

      return this;
    }
  }

  ////
  // Class: ChatSetConversationWatchResponse
  internal class ChatSetConversationWatchResponse: PELMEDEX.IceLib.Internal.Messages.Response
  {
    /// <summary>
    /// Starts empty. On a fresh response whose base part reports an error, it stays empty, because
    /// reading stops before the history.
    /// </summary>
    protected List<ChatHistory> _History = new List<ChatHistory>();

    public List<ChatHistory> History
    {
      get
      {
        return _History;
      }
      set
      {
        _History = value;
      }
    }

    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatSetConversationWatch; }
    }

    /// <summary>
    /// After the base part, writes the entry count and then each ChatHistory inline, with no
    /// per-entry id or length. The reader depends on the count to know where the list ends.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }
      writer.Write(_History.Count);
      for (int i = 0; i < _History.Count; ++i)
      {
        ChatHistory val = _History[i];
        // Each entry writes itself with the same session and writer. Because ChatHistory skips the
        // base part, only its fields land in the stream.
        val.SendTo(session, writer);
      }

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterResponse(session, reader);
    }

    /// <summary>
    /// The error check runs before the history is read, so an error response carries only the base
    /// part and History keeps its previous list.
    /// </summary>
    internal ChatSetConversationWatchResponse ReadFromAfterResponse (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      if (Error.IsInError)
      {
        return this;
      }

      {
        // For example, a count of 2 makes two new ChatHistory objects, each consuming a string, a
        // uint and a string, in that order.
        int count = reader.ReadInt32();
        var list = new List<ChatHistory>();
        for (int i = 0; i < count; i++)
        {
          // A new object for each entry keeps the entries separate. ReadFrom fills it from the
          // reader and returns it.
          var val = new ChatHistory();
          val.ReadFrom(session, reader);
          list.Add(val);
        }
        History = list;
      }

    return this;
    }
  }

  ////
  // Class: ChatGetMembersRequest
  internal class ChatGetMembersRequest: InteractionRequest
  {
    /// <summary>
    /// The only payload is IsAsync, which must be explicitly assigned before sending.
    /// </summary>
    protected bool _IsAsync;
    protected bool _InternalUseOnlyHasSetIsAsync = false;

    public bool IsAsync
    {
      get
      {
        return _IsAsync;
      }
      set
      {
        _IsAsync = value;
        _InternalUseOnlyHasSetIsAsync = true;
      }
    }

    public override int ThinBridgeMessageId
    {
      get { return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_ChatGetMembers; }
    }

    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      if (!base.SendTo (session, writer))
      {
        return false;
      }
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsAsync, "IsAsync");
      writer.Write(IsAsync);

      return true;
    }

    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      base.ReadFrom(session, reader);
      return ReadFromAfterInteractionRequest(session, reader);
    }

    /// <summary>
    /// Reads the single bool that SendTo writes after the base request fields.
    /// </summary>
    internal ChatGetMembersRequest ReadFromAfterInteractionRequest (PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      IsAsync = reader.ReadBoolean();

    return this;
    }
  }

  /// <summary>
  /// A nested record like ChatHistory. It writes and reads only its own fields, with no base part,
  /// in the order MemberId, DisplayName, IsExternal.
  /// </summary>
  internal class ChatMember: PELMEDEX.IceLib.Internal.Messages.Message
  {
    protected uint _MemberId;
    protected bool _InternalUseOnlyHasSetMemberId = false;

    protected string _DisplayName;
    protected bool _InternalUseOnlyHasSetDisplayName = false;

    protected bool _IsExternal;
    protected bool _InternalUseOnlyHasSetIsExternal = false;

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
      }
    }

    public string DisplayName
    {
      get
      {
        return _DisplayName;
      }
      set
      {
        _DisplayName = value;
        _InternalUseOnlyHasSetDisplayName = true;
      }
    }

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
      }
    }

    /// <summary>
    /// Each field is checked as assigned before it is written, and nothing of the base message is
    /// written first.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, NotifierWriter writer)
    {
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMemberId, "MemberId");
      writer.Write(MemberId);
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDisplayName, "DisplayName");
      writer.Write(DisplayName);
      base.AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetIsExternal, "IsExternal");
      writer.Write(IsExternal);

      return true;
    }

    /// <summary>
    /// Reads in exact write order. The uint comes first here, unlike ChatHistory, where the display
    /// name leads.
    /// </summary>
    public override PELMEDEX.IceLib.Internal.Messages.Message ReadFrom(PELMEDEX.IceLib.Connection.Session session, NotifierReader reader)
    {
      MemberId = reader.ReadUInt32();
      DisplayName = reader.ReadString();
      IsExternal = reader.ReadBoolean();

      return this;
    }
  }
}
