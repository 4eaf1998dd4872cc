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
  //     Event that contains the remote wav file name when the file is ready.
  internal class PlayWavAudioResultEvent : PELMEDEX.IceLib.Internal.Messages.Event
  {
    // Summary: 
    //     UInt32 that the server uses to individually identify play wafv request.
    protected uint _WireId;
    /// <summary>
    /// Raised only through the WireId setter; SendTo asserts on it, so 0 is accepted only when it
    /// was assigned explicitly.
    /// </summary>
    protected bool _InternalUseOnlyHasSetWireId;
    //
    // Summary:
    //     UInt32 that the server uses to individually identify play wafv request.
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
    //     The name of the .wav file converted to wav format.
    protected string _RemoteFileName;
    protected bool _InternalUseOnlyHasSetRemoteFileName;
    //
    // Summary:
    //     The name of the .wav file converted to wav format.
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
      } // End set
    } // End RemoteFileName

    // Summary:
    //     The type id of the message as recognized by ThinBridge.
    public override int ThinBridgeMessageId
    {
      get
      {
        return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_PlayWavAudioResult;
      } // End get
    } // End ThinBridgeMessageId

    /// <summary>
    /// Layout after the base event fields is the wire id and then the file name; ReadFromAfterEvent
    /// must read them in that same order.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
    {
      if (base.SendTo(session, writer) == false) return false;
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWireId, "WireId");
      writer.Write(WireId);
      // The set check looks only at whether the name was assigned; a null or empty name still
      // passes it.
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetRemoteFileName, "RemoteFileName");
      writer.Write(RemoteFileName);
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
      // Reads the base event fields first, then this event's two fields.
      return ReadFromAfterEvent(session, reader);
    } // End ReadFrom

    // Summary:
    //     Did implement to differentiate between calling ReadFrom on the server and client.
    internal PlayWavAudioResultEvent ReadFromAfterEvent(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      // Both fields go through their setters so the set flags are raised and the event can be
      // written again.
      WireId = reader.ReadUInt32();
      RemoteFileName = reader.ReadString();
      return this;
    } // End ReadFromAfterEvent
  } // End PlayWavAudioResultEvent
}
