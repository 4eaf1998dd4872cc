using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Internal.Messages;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Interactions.Internal;
using PELMEDEX.IceLib.Interactions.Internal.Messages;

namespace PELMEDEX.IceLib.Interactions.Internal.Messages
{
  // Summary: 
  //     Message to contain a request to monitor for changes to attributes in interactions in a session.
  internal class AttributeMonitorRequest : Request
  {
    // Summary: 
    //     Whether the monitor should be starting the watch or stopping the watch.
    protected bool _StartWatch;
    /// <summary>
    /// Set only by the StartWatch setter; SendTo asserts on it, so a message whose StartWatch was
    /// never assigned is rejected even though false is a valid value.
    /// </summary>
    protected bool _InternalUseOnlyHasSetStartWatch;
    //
    // Summary:
    //     Whether the monitor should be starting the watch or stopping the watch.
    public virtual bool StartWatch
    {
      get
      {
        return _StartWatch;
      }
      set
      {
        _StartWatch = value;
        _InternalUseOnlyHasSetStartWatch = true;
      } // End set
    } // End StartWatch

    // Summary: 
    //     The name of the attribute to monitor for a change.
    protected AttributeKeyMsg _MonitorAttributeName;
    protected bool _InternalUseOnlyHasSetMonitorAttributeName;
    //
    // Summary:
    //     The name of the attribute to monitor for a change.
    public AttributeKeyMsg MonitorAttributeName
    {
      get
      {
        return _MonitorAttributeName;
      }
      set
      {
        _MonitorAttributeName = value;
        _InternalUseOnlyHasSetMonitorAttributeName = true;
      } // End set
    } // End MonitorAttributeName

    // Summary: 
    //     The value of the attribute that will trigger raising a monitored event if the attribute is changed to that value.
    protected string _MonitorAttributeValue;
    protected bool _InternalUseOnlyHasSetMonitorAttributeValue;
    //
    // Summary:
    //     The value of the attribute that will trigger raising a monitored event if the attribute is changed to that value.
    public string MonitorAttributeValue
    {
      get
      {
        return _MonitorAttributeValue;
      }
      set
      {
        _MonitorAttributeValue = value;
        _InternalUseOnlyHasSetMonitorAttributeValue = true;
      } // End set
    } // End MonitorAttributeValue

    // Summary:
    //     The type id of the message as recognized by ThinBridge.
    public override int ThinBridgeMessageId
    {
      get
      {
        return IceLib.Internal.InternalThinManagerEventIds.eThinManagerReq_AttributeMonitor;
      } // End get
    } // End ThinBridgeMessageId

    /// <summary>
    /// Wire layout after the base request fields is StartWatch, then the attribute key, then the
    /// value string; ReadFromAfterRequest reads in exactly this order, so the two must change
    /// together.
    /// </summary>
    public override bool SendTo(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierWriter writer)
    {
      // A false result from the base request write stops this message before any of its own fields
      // are written.
      if (base.SendTo(session, writer) == false) return false;
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetStartWatch, "StartWatch");
      writer.Write(StartWatch);
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMonitorAttributeName, "MonitorAttributeName");
      // Writes nested: the key message writes its own fields into the same stream at this point.
      MonitorAttributeName.SendTo(session, writer);
      AssertFieldSetBeforeWriting(_InternalUseOnlyHasSetMonitorAttributeValue, "MonitorAttributeValue");
      writer.Write(MonitorAttributeValue);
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
      // Split out so the base request fields and this type's fields can be read separately;
      // subclasses read their own fields after this one.
      return ReadFromAfterRequest(session, reader);
    } // End ReadFrom

    // Summary:
    //     Did implement to differentiate between calling ReadFrom on the server and client.
    internal AttributeMonitorRequest ReadFromAfterRequest(PELMEDEX.IceLib.Connection.Session session, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      // Assigning through the setters also marks each field as set, so a message read back can be
      // sent again without failing the set checks.
      StartWatch = reader.ReadBoolean();
      // A fresh key is created for each read, so any previously assigned key object is replaced
      // rather than filled in.
      MonitorAttributeName = new AttributeKeyMsg();
      MonitorAttributeName.ReadFrom(session, reader);
      MonitorAttributeValue = reader.ReadString();
      return this;
    } // End ReadFromAfterRequest
  } // End AttributeMonitorRequest
}
