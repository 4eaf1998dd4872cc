/*
 * Holds data for one process automation item, identified by type and id: an initial payload plus
 * the later updates to it, and, in a separate type, the data definition text. The copy constructor
 * shares the update list with its source. IsEmpty looks only at the initial payload.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.ProcessAutomation
{
  internal class ProcessData
  {
    internal ProcessAutomationItemType _ItemType;
    internal string _ItemId = string.Empty;
    internal string _InitialData  = string.Empty;
    internal List<string> _DataUpdates = new List<string>();

    internal ProcessData(ProcessAutomationItemType type, string id)
    {
      this._ItemType = type;
      this._ItemId = id;
    }

    internal ProcessData(ProcessData src)
    {
      this._ItemType = src._ItemType;
      this._ItemId = src._ItemId;
      this._InitialData = src._InitialData;
      // The list is shared, not cloned, so an update added through either object shows up in both.
      this._DataUpdates = src._DataUpdates;
    }

    public string InitialData
    {
      get
      {
        return this._InitialData;
      }
    }
    public ReadOnlyCollection<string> SubsequentUpdates
    {
      get
      {
        // A read-only view over the live list, so updates added later still appear in it.
        return this._DataUpdates.AsReadOnly();
      }
    }
    internal ProcessAutomationItemType ItemType
    {
      get
      {
        return this._ItemType;
      }
    }
    internal string ItemId
    {
      get
      {
        return this._ItemId;
      }
    }

    /// <summary>
    /// Ignores _DataUpdates: an item with a null or empty initial payload counts as empty even if
    /// it has updates.
    /// </summary>
    internal bool IsEmpty()
    {
      return string.IsNullOrEmpty(_InitialData);
    }
  }

  internal class ProcessDataDefinition
  {
    private readonly ProcessAutomationItemType _ItemType;
    private readonly string _ItemId = string.Empty;

    internal string _DataDefinition = string.Empty;
    
    internal ProcessDataDefinition(ProcessAutomationItemType type, string id)
    {
      this._ItemType = type;
      this._ItemId = id;
    }

    public string DataDefinition
    {
      get
      {
        return _DataDefinition;
      }
    }

    internal ProcessAutomationItemType ItemType
    {
      get
      {
        return this._ItemType;
      }
    }
    internal string ItemId
    {
      get
      {
        return this._ItemId;
      }
    }
  }
}
