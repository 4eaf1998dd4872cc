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
  //     An address resolve item found on the server.
  internal class EmailResolveResult : PELMEDEX.IceLib.Internal.Messages.Message
  {
    // Summary: 
    //     The display name of the address found masked by any restrictions.
    protected string _DisplayName;
    /// <summary>
    /// Set flags such as this one let SendTo tell a value that was never assigned apart from a
    /// default such as 0 or false.
    /// </summary>
    protected bool _InternalUseOnlyHasSetDisplayName;
    //
    // Summary:
    //     The display name of the address found masked by any restrictions.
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
      } // End set
    } // End DisplayName

    // Summary: 
    //     The address of the item found.
    protected string _Address;
    protected bool _InternalUseOnlyHasSetAddress;
    //
    // Summary:
    //     The address of the item found.
    public string Address
    {
      get
      {
        return _Address;
      }
      set
      {
        _Address = value;
        _InternalUseOnlyHasSetAddress = true;
      } // End set
    } // End Address

    // Summary: 
    //     The address type of the item found (for email addresses this is "SMTP").
    protected string _AddressType;
    protected bool _InternalUseOnlyHasSetAddressType;
    //
    // Summary:
    //     The address type of the item found (for email addresses this is "SMTP").
    public string AddressType
    {
      get
      {
        return _AddressType;
      }
      set
      {
        _AddressType = value;
        _InternalUseOnlyHasSetAddressType = true;
      } // End set
    } // End AddressType

    /// <summary>
    /// Has no base header, so it is written only as an item in EmailResolveResultEvent's list; the
    /// layout is three strings: display name, address, address type.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
    {
      // All three strings must be assigned before writing; each is checked just before it is
      // written, so a missing one fails there.
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetDisplayName, "DisplayName");
      writer.Write(DisplayName);
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAddress, "Address");
      writer.Write(Address);
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAddressType, "AddressType");
      writer.Write(AddressType);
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
      // Reads the three strings in the same order SendTo writes them; the setters also raise the
      // set flags.
      DisplayName = reader.ReadString();
      Address = reader.ReadString();
      AddressType = reader.ReadString();
      return this;
    } // End ReadFrom
  } // End EmailResolveResult

  // Summary: 
  //     Message that contains a list of the name, address pairs that could be a match for the search criteria.
  internal class EmailResolveResultEvent : PELMEDEX.IceLib.Internal.Messages.Event
  {
    // Summary: 
    //     The search string that was used to find the names and addresses contained in the response.
    protected string _AddressSearch;
    protected bool _InternalUseOnlyHasSetAddressSearch;
    //
    // Summary:
    //     The search string that was used to find the names and addresses contained in the response.
    public string AddressSearch
    {
      get
      {
        return _AddressSearch;
      }
      set
      {
        _AddressSearch = value;
        _InternalUseOnlyHasSetAddressSearch = true;
      } // End set
    } // End AddressSearch

    // Summary: 
    //     The correlation ID that can be used by the client to correlate a request to a response when multiple requests are being tracked.
    protected uint _CorrelationId;
    /// <summary>
    /// Set flags such as this one let SendTo tell a value that was never assigned apart from a
    /// default such as 0 or false.
    /// </summary>
    protected bool _InternalUseOnlyHasSetCorrelationId;
    //
    // Summary:
    //     The correlation ID that can be used by the client to correlate a request to a response when multiple requests are being tracked.
    public uint CorrelationId
    {
      get
      {
        return _CorrelationId;
      }
      set
      {
        _CorrelationId = value;
        _InternalUseOnlyHasSetCorrelationId = true;
      } // End set
    } // End CorrelationId

    // Summary: 
    //     The list of name, address pairs returned from the server.
    public List<EmailResolveResult> Results
    {
      get
      {
        return _Results;
      }
      set
      {
        _Results = value;
      } // End set
    } // End Results
    protected List<EmailResolveResult> _Results = new List<EmailResolveResult>();

    // Summary: 
    //     Whether the server truncated the results because there were too many entries found for the request.
    protected bool _ResultsTruncated;
    protected bool _InternalUseOnlyHasSetResultsTruncated;
    //
    // Summary:
    //     Whether the server truncated the results because there were too many entries found for the request.
    public bool ResultsTruncated
    {
      get
      {
        return _ResultsTruncated;
      }
      set
      {
        _ResultsTruncated = value;
        _InternalUseOnlyHasSetResultsTruncated = true;
      } // End set
    } // End ResultsTruncated

    // Summary:
    //     The type id of the message as recognized by ThinBridge.
    public override int ThinBridgeMessageId
    {
      get
      {
        return IceLib.Internal.InternalThinSessionEventIds.eThinSessionEvt_EmailResolveResult;
      } // End get
    } // End ThinBridgeMessageId

    /// <summary>
    /// Layout after the base event fields is search string, correlation id, result count, the
    /// results, then the truncated flag, so the flag comes after the list.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
    {
      if (base.SendTo(session, writer) == false) return false;
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetAddressSearch, "AddressSearch");
      writer.Write(AddressSearch);
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetCorrelationId, "CorrelationId");
      writer.Write(CorrelationId);
      // The list has no set flag, only its count is written; an empty list sends 0 with no items
      // after it.
      writer.Write(_Results.Count);
      for (int i = 0; i < _Results.Count; ++i)
      {
         EmailResolveResult temp = _Results[i];
         temp.SendTo(session, writer);
      } // End for
      // The truncated flag must be assigned even when false, or the assert fails after the list
      // has already been written.
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetResultsTruncated, "ResultsTruncated");
      writer.Write(ResultsTruncated);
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
    internal EmailResolveResultEvent ReadFromAfterEvent(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      AddressSearch = reader.ReadString();
      CorrelationId = reader.ReadUInt32();
      // A count of 0 or less yields an empty result list; the truncated flag is then read right
      // after the count.
      int resultsCnt = reader.ReadInt32();
      List<EmailResolveResult> results = new List<EmailResolveResult>();
      for(int i = 0; i < resultsCnt; i++)
      {
        EmailResolveResult temp = new EmailResolveResult();
        temp.ReadFrom(session, reader);
        results.Add(temp);
      } // End for
      this.Results = results;
      // The truncated flag is read only after every result, because reading it earlier would
      // misread the stream.
      ResultsTruncated = reader.ReadBoolean();
      return this;
    } // End ReadFromAfterEvent
  } // End EmailResolveResultEvent
}
