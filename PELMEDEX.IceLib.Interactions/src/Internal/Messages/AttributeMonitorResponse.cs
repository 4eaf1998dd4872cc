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
  //     List of message that contains interactions and their attributes.
  internal class InteractionAttributes : PELMEDEX.IceLib.Internal.Messages.Message
  {
    // Summary: 
    //     The interaction wireid that has attributes listed in the Attributes list.
    public uint WireId
    {
      // The set flag is raised only here; SendTo rejects an entry whose wire id was never
      // assigned, even when it is 0.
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
    protected uint _WireId;
    protected bool _InternalUseOnlyHasSetWireId;

    // Summary: 
    //     List of attributes belonging to an interaction.
    public List<AttributeNameValuePair> Attributes
    {
      get
      {
        return _Attributes;
      }
      set
      {
        _Attributes = value;
      } // End set
    } // End Attributes
    protected List<AttributeNameValuePair> _Attributes = new List<AttributeNameValuePair>();

    /// <summary>
    /// Carries no header of its own, so it is written only as part of AttributeMonitorResponse;
    /// layout is wire id, then a count, then that many name-value pairs.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
    {
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetWireId, "WireId");
      writer.Write(WireId);
      writer.Write(_Attributes.Count);
      for (int i = 0; i < _Attributes.Count; ++i)
      {
         AttributeNameValuePair temp = _Attributes[i];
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
      // Reads in the same order SendTo writes: id, count, pairs.
      WireId = reader.ReadUInt32();
      // A count of 0 or less yields an empty attribute list.
      int attributesCnt = reader.ReadInt32();
      List<AttributeNameValuePair> attributes = new List<AttributeNameValuePair>();
      for(int i = 0; i < attributesCnt; i++)
      {
        AttributeNameValuePair temp = new AttributeNameValuePair();
        temp.ReadFrom(session, reader);
        attributes.Add(temp);
      } // End for
      this.Attributes = attributes;
      return this;
    } // End ReadFrom
  } // End InteractionAttributes

  // Summary: 
  //     Message that contains a list of interactions and their attributes.
  internal class AttributeMonitorResponse : PELMEDEX.IceLib.Internal.Messages.Response
  {
    // Summary: 
    //     The list of interactions and their attributes to return to the client.
    public List<InteractionAttributes> Interactions
    {
      get
      {
        return _Interactions;
      }
      set
      {
        _Interactions = value;
      } // End set
    } // End Interactions
    protected List<InteractionAttributes> _Interactions = new List<InteractionAttributes>();

    // Summary:
    //     The type id of the message as recognized by ThinBridge.
    public override int ThinBridgeMessageId
    {
      get
      {
        // Uses the same message id as AttributeMonitorRequest, so this response pairs with that
        // request.
        return 56;
      } // End get
    } // End ThinBridgeMessageId

    /// <summary>
    /// Layout after the base response fields is a count followed by that many interaction entries,
    /// each carrying its own attribute list.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
    {
      if (base.SendTo(session, writer) == false) return false;
      writer.Write(_Interactions.Count);
      for (int i = 0; i < _Interactions.Count; ++i)
      {
         InteractionAttributes temp = _Interactions[i];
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
      return ReadFromAfterResponse(session, reader);
    } // End ReadFrom

    // Summary:
    //     Did implement to differentiate between calling ReadFrom on the server and client.
    internal AttributeMonitorResponse ReadFromAfterResponse(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      // When the base response reports an error, no interaction list follows in the stream, so
      // nothing more is read and the list keeps its earlier value.
      if (Error.IsInError) return this;
      // A count of 0 or less yields an empty interaction list.
      int interactionsCnt = reader.ReadInt32();
      List<InteractionAttributes> interactions = new List<InteractionAttributes>();
      for(int i = 0; i < interactionsCnt; i++)
      {
        InteractionAttributes temp = new InteractionAttributes();
        temp.ReadFrom(session, reader);
        interactions.Add(temp);
      } // End for
      this.Interactions = interactions;
      return this;
    } // End ReadFromAfterResponse
  } // End AttributeMonitorResponse
}
