/*
 * Represents one action node in a process instance's tree of actions. The constructor fills the
 * fields from a dictionary keyed by property. DiffCopy later merges a newer snapshot of the same
 * action into this node. PlaceActionInHierarchy and RemoveActionFromHierarchy walk down the tree
 * by a path of numeric ids to attach or detach a child. The links to the owning process cache and
 * to the parent action are weak references, so ParentProcess, ParentAction and AssociatedTask can
 * return null once those targets are collected. Most mutable state is read under _SyncRoot, but
 * the Id, Name, ConfigId, DisplayName, StartTime and TaskId getters read their fields without it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace PELMEDEX.IceLib.ProcessAutomation
{
  using TraceTopics = PELMEDEX.IceLib.Internal.TraceTopics;
  using StreamHelpers = PELMEDEX.IceLib.Internal.StreamHelpers;
  using TopicTracer = global::TopicTracer;
  using ScopeTrace = global::ScopeTrace;

  /// <summary>
  /// One node of the action tree; its children live in _ChildActions and its upward links are set
  /// through SetParentInfo.
  /// </summary>
  internal class ProcessAction
  {
    /// <summary>
    /// Guards status, details, end time, failure flag, error text, the attribute map and the child
    /// list across readers and DiffCopy.
    /// </summary>
    private readonly object _SyncRoot = new object();

    /// <summary>
    /// Keys into _AdditionalAttributes that DesignerId and DesignerManagedAction read; they are
    /// static but not readonly, so any assignment changes them for every instance.
    /// </summary>
    internal static string _DesignerIdPropertyName = "DesignerId";
    internal static string _IsDesignerManagedPropertyName = "IsDesignerManaged";

    internal string _ProcessInstanceId = string.Empty;
    internal bool _FailedAction;

    /// <summary>
    /// Weak references, so an action does not keep its process cache or its parent alive; both stay
    /// null until SetParentInfo runs.
    /// </summary>
    private WeakReference _ProcessInstanceCache;
    private WeakReference _ParentAction;
    
    private readonly ProcessStatus _Status = new ProcessStatus();

    private string _ConfigId = string.Empty;
    private readonly string _Id = string.Empty;
    private string _Name = string.Empty;
    private string _DisplayName = string.Empty;
    private string _Details = string.Empty;
    private DateTime _StartTimeUtc = DateTime.MinValue;
    private DateTime _EndTimeUtc = DateTime.MinValue;
    /// <summary>
    /// Replaced by a copy of the given list each time SetParentInfo runs.
    /// </summary>
    internal List<string> _ParentHierarchy = new List<string>();
    internal string _NumericId = string.Empty;

    internal string _ErrorInformation = string.Empty;

    internal string _ScriptExecId = string.Empty;
    internal string _TaskExecId = string.Empty;
    internal string _StateExecId = string.Empty;
    
    /// <summary>
    /// Children keyed by Id, compared case-insensitively; KeyedCollection.Add throws
    /// ArgumentException when a child with the same key is already present.
    /// </summary>
    private readonly ProcessActionCollection _ChildActions = new ProcessActionCollection();
    /// <summary>
    /// Attribute names are matched case-insensitively, so "designerid" finds the DesignerId entry.
    /// </summary>
    internal Dictionary<string, string> _AdditionalAttributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

    /// <summary>
    /// Keys not handled by the switch are ignored; DisplayName and the exec ids are not set here
    /// and keep their empty defaults.
    /// </summary>
    internal ProcessAction(ProcessManager processManager, Dictionary<ProcessActionProperty, string> data)
    {
      bool change = false;
      string statusName = string.Empty;
      FlowStatus statusId = FlowStatus.None;

      foreach (KeyValuePair<ProcessActionProperty, string> element in data)
      {
        switch (element.Key)
        {
          case ProcessActionProperty.Id:
            this._Id = element.Value;
            break;
          case ProcessActionProperty.ConfigId:
            this._ConfigId = element.Value;
            break;
          case ProcessActionProperty.Name:
            this._Name = element.Value;
            break;
          case ProcessActionProperty.Details:
            this._Details = element.Value;
            break;
          case ProcessActionProperty.StartTime:
            ProcessMonitor.DoDiffCopy(element.Value, ref this._StartTimeUtc, ref change);
            break;
          case ProcessActionProperty.EndTime:
            ProcessMonitor.DoDiffCopy(element.Value, ref this._EndTimeUtc, ref change);
            break;
          case ProcessActionProperty.FailedAction:
            ProcessMonitor.DoDiffCopy(element.Value, ref this._FailedAction, ref change);
            break;
          case ProcessActionProperty.ErrorInformation:
            ProcessMonitor.DoDiffCopy(element.Value, ref this._ErrorInformation, ref change);
            break;
          case ProcessActionProperty.Status:
            // Convert.ToInt32 throws FormatException for non-numeric text, and that exception
            // escapes the constructor.
            statusId = ProcessMonitor.ConvertToFlowStatus(Convert.ToInt32(element.Value));
            break;
          case ProcessActionProperty.StatusName:
            statusName = element.Value;
            break;
        }
      }

      // The status name is only a fallback for the numeric status. With no Status key and
      // StatusName "Running", statusId goes from None to Running; with Status given as a known
      // code, that code wins over the name.
      if (statusName != string.Empty)
      {
        if ((statusId == FlowStatus.None) || (statusId == FlowStatus.NotFound))
          statusId = ConvertStatusNameToValue(statusName);
      }
      // The name is stored even when it is empty.
      this._Status._Name = statusName;
      this._Status._Id = statusId;
    }

    /// <summary>
    /// Matches case-insensitively after invariant lowercasing, so "ERROR" gives Error. Only
    /// "running" and "error" are recognised; every other name gives NotFound.
    /// </summary>
    private FlowStatus ConvertStatusNameToValue(string statusName)
    {
      switch (statusName.ToLower(CultureInfo.InvariantCulture))
      {
        case "running":
          return FlowStatus.Running;
        case "error":
          return FlowStatus.Error;
        default:
          return FlowStatus.NotFound;
      }            
    }

    /// <summary>
    /// Returns the object held in _Status itself, so the lock covers only reading the reference,
    /// and later DiffCopy calls change its fields in place.
    /// </summary>
    public ProcessStatus Status
    {
      get
      {
        lock (_SyncRoot)
        {
          return _Status;
        }
      }
    }
    public string Id
    {
      get
      {
        return this._Id;
      }
    }
    public string ConfigId
    {
      get
      {
        return this._ConfigId;
      }
    }
    public string Name
    {
      get
      {
        return this._Name;
      }
    }
    public string DisplayName
    {
      get
      {
        return this._DisplayName;
      }
    }
    public string Details
    {
      get
      {
        lock (_SyncRoot)
        {
          return this._Details;
        }
      }
    }
    public DateTime StartTime
    {
      get
      {
        return this._StartTimeUtc;
      }
    }
    public DateTime EndTime
    {
      get
      {
        lock (_SyncRoot)
        {
          return this._EndTimeUtc;
        }
      }
    }
    public string TaskId
    {
      get
      {
        return _TaskExecId;
      }
    }
    public bool Failed
    {
      get
      {
        lock (_SyncRoot)
        {
          return this._FailedAction;
        }
      }
    }

    public string ErrorInformation
    {
      get
      {
        lock (_SyncRoot)
        {
          return _ErrorInformation;
        }
      }
    }

    /// <summary>
    /// True only when the attribute exists and equals exactly "1"; a value such as "true" gives
    /// false.
    /// </summary>
    internal bool DesignerManagedAction
    {
      get
      {
        lock (_SyncRoot)
        {
          string designerManaged = string.Empty;
          if (this._AdditionalAttributes.TryGetValue(_IsDesignerManagedPropertyName, out designerManaged))
          {
            return (designerManaged == "1") ? true : false;
          }
          return false;
        }
      }
    }

    /// <summary>
    /// Gives the empty string when the attribute is absent.
    /// </summary>
    internal string DesignerId
    {
      get
      {
        lock (_SyncRoot)
        {
          string idvalue = string.Empty;
          if (this._AdditionalAttributes.TryGetValue(_DesignerIdPropertyName, out idvalue))
          {
            return idvalue;
          }
          return string.Empty;
        }
      }
    }

    /// <summary>
    /// Builds a new ProcessInstance around the cache target on every call; returns null before
    /// SetParentInfo runs or after the cache is collected.
    /// </summary>
    public ProcessInstance ParentProcess
    {
      get
      {
        if (this._ProcessInstanceCache == null)
          return null;

        ProcessInstanceCache parentCache = this._ProcessInstanceCache.Target as ProcessInstanceCache;

        if (parentCache == null)
          return null;

        return new ProcessInstance(parentCache);
      }
    }
    /// <summary>
    /// Copies the children into an array under the lock, so later adds or removes do not change a
    /// collection already returned.
    /// </summary>
    public ReadOnlyCollection<ProcessAction> ChildActions
    {
      get
      {
        lock (_SyncRoot)
        {
          ProcessAction[] childActionArray = new ProcessAction[this._ChildActions.Count];
          this._ChildActions.CopyTo(childActionArray, 0);
                    
          return new ReadOnlyCollection<ProcessAction>(childActionArray);
        }
      }
    }

    /// <summary>
    /// Searches the parent's cached tasks linearly for one whose Id matches _TaskExecId
    /// case-insensitively; returns null when the parent is gone or nothing matches.
    /// </summary>
    public ProcessTask AssociatedTask
    {
      get
      {
        ProcessInstance piObject = ParentProcess;

        if (piObject == null)
          return null;

        List<ProcessTask> cachedTasks = piObject._ProcessInstanceCache.CachedTasks;

        foreach (ProcessTask task in cachedTasks)
        {
          if (string.Compare(task.Id, this._TaskExecId, true) == 0)
            return task;
        }

        return null;
      }
    }

    public ProcessAction ParentAction
    {
      get
      {
        if (_ParentAction == null)
          return null;

        return _ParentAction.Target as ProcessAction;
      }
    }

    /// <summary>
    /// Copies parentInfo, so later changes to the caller's list do not reach _ParentHierarchy.
    /// </summary>
    internal void SetParentInfo(ProcessInstanceCache parentProcess, ProcessAction parentAction, List<string> parentInfo)
    {
      _ProcessInstanceCache = new WeakReference(parentProcess);
      _ParentAction = new WeakReference(parentAction);
      _ParentHierarchy = new List<string>(parentInfo);
    }

    /// <summary>
    /// The indexer overwrites an existing name, so the last value written wins.
    /// </summary>
    internal void AddAttribute(string name, string value)
    {
      lock (_SyncRoot)
      {
        _AdditionalAttributes[name] = value;
      }
    }

    /// <summary>
    /// Copies field by field from pa, with each DoDiffCopy call setting the shared change flag that
    /// is returned. pa's own getters take pa's lock while this lock is held. Id, _NumericId,
    /// attributes, children and parent links are not copied.
    /// </summary>
    internal bool DiffCopy(ProcessAction pa)
    {
      bool change = false;

      lock (_SyncRoot)
      {
        ProcessMonitor.DoDiffCopy(pa.ConfigId, ref this._ConfigId, ref change);
        ProcessMonitor.DoDiffCopy(pa.Status.Id, ref this._Status._Id, ref change);
        ProcessMonitor.DoDiffCopy(pa.Status.Name, ref this._Status._Name, ref change);
        ProcessMonitor.DoDiffCopy(pa.Name, ref this._Name, ref change);
        ProcessMonitor.DoDiffCopy(pa.DisplayName, ref this._DisplayName, ref change);
        ProcessMonitor.DoDiffCopy(pa.Details, ref this._Details, ref change);
        ProcessMonitor.DoDiffCopy(pa.StartTime, ref this._StartTimeUtc, ref change);
        ProcessMonitor.DoDiffCopy(pa.EndTime, ref this._EndTimeUtc, ref change);
        ProcessMonitor.DoDiffCopy(pa.Failed, ref this._FailedAction, ref change);
        ProcessMonitor.DoDiffCopy(pa._ScriptExecId, ref this._ScriptExecId, ref change);
        ProcessMonitor.DoDiffCopy(pa._TaskExecId, ref this._TaskExecId, ref change);
        ProcessMonitor.DoDiffCopy(pa._StateExecId, ref this._StateExecId, ref change);
        ProcessMonitor.DoDiffCopy(pa._ErrorInformation, ref this._ErrorInformation, ref change);
      }

      return change;
    }

    /// <summary>
    /// Recurses down the tree, using parentInfo as a path of numeric ids and consuming it on the
    /// way. Example: at the root with ["3","7"], it finds the child numbered "3", trims the path to
    /// ["7"] and recurses; that child finds "7", trims the path to [] and recurses, and that node
    /// adopts processAction. If no child matches at some level, the method returns false and the
    /// caller's list is left partly consumed.
    /// </summary>
    internal bool PlaceActionInHierarchy(ProcessInstanceCache piCache, List<string> parentInfo, ProcessAction processAction)
    {
      using (ScopeTrace _ = TraceTopics.ProcessAutomation.scope())
      {
        TraceTopics.ProcessAutomation.verbose("Placing '{}'/'{}' somewhere under '{}'/'{}'. {}",
        processAction.Id, processAction._NumericId, this.Id, this._NumericId, StreamHelpers.TraceArray("Parent info is ", parentInfo.ToArray()));

        if (parentInfo.Count == 0)
        {
          lock (_SyncRoot)
          {
            // The new child keeps its own hierarchy list, re-copied, and records this node as its
            // parent.
            processAction.SetParentInfo(piCache, this, processAction._ParentHierarchy);
            _ChildActions.Add(processAction);

            TraceTopics.ProcessAutomation.note("Added '{}'/'{}' as a child of '{}'/'{}'.", processAction.Id, processAction._NumericId, this.Id, this._NumericId);
            return true;
          }
        }
        else
        {
          lock (_SyncRoot)
          {
            // The recursive call runs inside this lock, so locks are taken top-down along the
            // path.
            foreach (ProcessAction existingAction in _ChildActions)
            {
              if (string.Compare(existingAction._NumericId, parentInfo[0], true) == 0)
              {
                // The matched id is removed before recursing, so each level sees only the rest of
                // the path.
                parentInfo.RemoveAt(0);
                return existingAction.PlaceActionInHierarchy(piCache, parentInfo, processAction);
              }
            }
          }
          
          TraceTopics.ProcessAutomation.warning("Could not place '{}'/'{}' anywhere under '{}'/'{}'.", processAction.Id, processAction._NumericId, this.Id, this._NumericId);

          return false;
        }
      }
    }

    /// <summary>
    /// Walks the path the same way as PlaceActionInHierarchy and also consumes parentInfo. At the
    /// end of the path it returns true whether or not Remove found the action.
    /// </summary>
    internal bool RemoveActionFromHierarchy(List<string> parentInfo, ProcessAction processAction)
    {
      using (ScopeTrace _ = TraceTopics.ProcessAutomation.scope())
      {
        TraceTopics.ProcessAutomation.verbose("Removing '{}'/'{}' under '{}'/'{}'. {}", processAction.Id, processAction._NumericId, Id, this._NumericId, StreamHelpers.TraceArray("Parent info is ", parentInfo.ToArray()));

        if (parentInfo.Count == 0)
        {
          lock (_SyncRoot)
          {
            _ChildActions.Remove(processAction);
            TraceTopics.ProcessAutomation.note("Removed '{}'/'{}' as a child of '{}'/'{}'.", processAction.Id, processAction._NumericId, Id, _NumericId);
            return true;
          }
        }
        else
        {
          lock (_SyncRoot)
          {
            foreach (ProcessAction existingAction in _ChildActions)
            {
              if (string.Compare(existingAction._NumericId, parentInfo[0], true) == 0)
              {
                parentInfo.RemoveAt(0);
                return existingAction.RemoveActionFromHierarchy(parentInfo, processAction);
              }
            }
          }
          
          TraceTopics.ProcessAutomation.warning("Could not find '{}'/'{}' anywhere under '{}'/'{}'.", processAction.Id, processAction._NumericId, this.Id, this._NumericId);
          return false;
        }
      }
    }

    /// <summary>
    /// Takes the whole snapshot under the lock, so the fields in the string belong to one
    /// consistent state.
    /// </summary>
    public override string ToString()
    {
      string actionInstanceString;
      lock (_SyncRoot)
      {
        actionInstanceString = string.Format(CultureInfo.InvariantCulture,
          "[Action Id={0}, ScriptExecId={1}, TaskExecId={2}, StateExecId={3}, Number of child actions={4}, Name={5}, Details={6}, ConfigId={7}, StartTime={8}, EndTime={9}, Status={10}, Failed={11}, ErrorInfo={12}",
          this._Id, this._ScriptExecId, this._TaskExecId, this._StateExecId, this._ChildActions.Count, this._Name, this._Details, this._ConfigId, this._StartTimeUtc, this._EndTimeUtc, this._Status, this._FailedAction, this._ErrorInformation);
      }

      return actionInstanceString;
    }
  }

  /// <summary>
  /// Keys are action Ids compared with the current culture, ignoring case.
  /// </summary>
  internal class ProcessActionCollection : KeyedCollection<string, ProcessAction>
  {
    internal ProcessActionCollection() : base(StringComparer.CurrentCultureIgnoreCase) {}

    protected override string GetKeyForItem(ProcessAction item)
    {
      return item.Id;
    }

    /// <summary>
    /// Uses the indexer and turns KeyNotFoundException into a false result with a null entry; a
    /// null key raises a different exception, which is not caught here.
    /// </summary>
    public bool TryGetValue(string key, out ProcessAction entry)
    {
      try
      {
        entry = this[key];
        return true;
      }
      catch (System.Collections.Generic.KeyNotFoundException)
      {
        entry = null;
        return false;
      }
    }
  }

}
