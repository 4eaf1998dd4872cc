/*
 * Holds a snapshot of one task: its ids, name, description, config id, start and end times, status
 * and extra attributes. The constructor fills it from a property map. DiffCopy then merges a newer
 * snapshot into the same object under _SyncRoot and reports whether anything changed, so holders
 * of this instance see live values. The parent instance is held weakly through SetParentInfo, and
 * ParentProcess wraps it on each call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using PELMEDEX.IceLib.Connection;


namespace PELMEDEX.IceLib.ProcessAutomation
{
    /// <summary>
    /// Communicate information about a .cst file in state cache and running flows
    /// </summary>
    internal class ProcessTask
    {
        #region Values

        /// <summary>
        /// A weak reference lets the task point at its parent cache without keeping it alive. Once
        /// the cache is collected, ParentProcess returns null.
        /// </summary>
        private WeakReference _ProcessInstanceCache;

        // Defence
        private readonly object _SyncRoot = new object();

        // Parameters

        internal string _ProcessInstanceId = string.Empty;
        /// <summary>
        /// The reference is readonly, but its _Id and _Name are rewritten in place by the
        /// constructor and DiffCopy. Callers who hold the object from Status therefore see later
        /// updates.
        /// </summary>
        private readonly ProcessStatus _Status = new ProcessStatus();
        private readonly string _Id = string.Empty;
        private string _Name = string.Empty;
        private string _Description = string.Empty;
        private string _ConfigId = string.Empty;
        private DateTime _StartTimeUtc = DateTime.MinValue;
        private DateTime _EndTimeUtc = DateTime.MinValue;
        internal string _TaskExecId = string.Empty;
        internal string _ScriptExecId = string.Empty;
        internal string _StateExecId = string.Empty;

        /// <summary>
        /// Keys are compared without regard to case, so "Owner" and "owner" name the same
        /// attribute.
        /// </summary>
        internal Dictionary<string, string> _AdditionalAttributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        #endregion

        /// <summary>
        /// Non-aggregationful constructor
        /// </summary>
        internal ProcessTask(ProcessManager processManager, Dictionary<ProcessTaskProperty, string> data)
        {
            // DoDiffCopy needs a ref flag, but its value is ignored here because a freshly built
            // task has nothing to compare against.
            var modified = false;
            var description = string.Empty;
            // If the map has no Status entry the status stays None. Likewise, with no StatusName
            // entry the status name ends up as an empty string.
            var enumValue = FlowStatus.None;

            // Keys not matched by a case below are skipped. A dictionary holds each key once, so
            // each property is applied at most once.
            foreach (var kvp in data)
            {
                switch (kvp.Key)
                {
                    case ProcessTaskProperty.Id:
                        {
                            _Id = kvp.Value;
                            break;
                        }
                    case ProcessTaskProperty.Name:
                        {
                            _Name = kvp.Value;
                            break;
                        }
                    case ProcessTaskProperty.Description:
                        {
                            _Description = kvp.Value;
                            break;
                        }
                    case ProcessTaskProperty.StartTime:
                        {
                            ProcessMonitor.DoDiffCopy(kvp.Value, ref _StartTimeUtc, ref modified);
                            break;
                        }
                    case ProcessTaskProperty.EndTime:
                        {
                            ProcessMonitor.DoDiffCopy(kvp.Value, ref _EndTimeUtc, ref modified);
                            break;
                        }
                    case ProcessTaskProperty.Status:
                        {
                            // Convert.ToInt32 throws a FormatException for non-numeric text and
                            // returns 0 for null, before ProcessMonitor maps the number to a
                            // FlowStatus.
                            enumValue = ProcessMonitor.ConvertToFlowStatus(Convert.ToInt32(kvp.Value));
                            break;
                        }
                    case ProcessTaskProperty.StatusName:
                        {
                            description = kvp.Value;
                            break;
                        }
                }
            }

            // Applied after the loop because Status and StatusName can come in either order in the
            // map.
            _Status._Id = enumValue;
            _Status._Name = description;
        }

        #region Interface

        public ProcessStatus Status
        {
            // The lock guards only the read of the reference. The returned object is the same one
            // that DiffCopy later edits in place.
            get { lock (_SyncRoot) return _Status; }
        }

        public string Id
        {
            get { return _Id; }
        }

        public string Name
        {
            get { return _Name; }
        }

        public string Description
        {
            get { return _Description; }
        }

        public DateTime StartTime
        {
            get { return _StartTimeUtc; }
        }

        public DateTime EndTime
        {
            get { lock (_SyncRoot) return _EndTimeUtc; }
        }

        public string ConfigId
        {
            get { return _ConfigId; }
        }

        public ProcessInstance ParentProcess
        {
            get
            {
                // Returns null both when SetParentInfo was never called and when the parent cache
                // has since been garbage collected.
                if (_ProcessInstanceCache == null)
                {
                    return null;
                }
                var processInstanceCache = _ProcessInstanceCache.Target as ProcessInstanceCache;
                if (processInstanceCache == null)
                {
                    return null;
                }
                // A new ProcessInstance wrapper is built on every read, so two reads give distinct
                // objects over the same cache.
                return new ProcessInstance(processInstanceCache);
            }
        }

        #endregion

        #region methods

        /// <param name="parentProcess"></param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal void SetParentInfo(ProcessInstanceCache parentProcess)
        {
            // Replaces any earlier parent link.
            _ProcessInstanceCache = new WeakReference(parentProcess);
        }

        internal void AddAttribute(string name, string value)
        {
            lock (_SyncRoot)
            {
                // The indexer adds a new key or overwrites an existing one, matching keys without
                // regard to case.
                _AdditionalAttributes[name] = value;
            }
        }

        /// <summary>
        /// Copies the status id and name, config id, name, description and start and end times from
        /// pt. It returns the flag set by the DoDiffCopy calls. Id, the exec ids and the additional
        /// attributes are never copied.
        /// </summary>
        internal bool DiffCopy(ProcessTask pt)
        {
            var modified = false;

            lock (_SyncRoot)
            {
                // All seven copies run under one lock, so ToString never sees a half-merged task.
                ProcessMonitor.DoDiffCopy(pt.Status.Id, ref _Status._Id, ref modified);
                ProcessMonitor.DoDiffCopy(pt.ConfigId, ref _ConfigId, ref modified);
                ProcessMonitor.DoDiffCopy(pt.Status.Name, ref _Status._Name, ref modified);
                ProcessMonitor.DoDiffCopy(pt.Name, ref _Name, ref modified);
                ProcessMonitor.DoDiffCopy(pt.Description, ref _Description, ref modified);
                ProcessMonitor.DoDiffCopy(pt.StartTime, ref _StartTimeUtc, ref modified);
                ProcessMonitor.DoDiffCopy(pt.EndTime, ref _EndTimeUtc, ref modified);
            }

            return modified;
        }

        public override string ToString()
        {
            string result;

            lock (_SyncRoot)
            {
                // Invariant culture keeps the date formatting the same on every machine.
                result = string.Format(CultureInfo.InvariantCulture,
                    "[Task Id={0}, context info 1={1}, 2={2}, 3={3}, Name={4}, Description={5}, ConfigId={6}, StartTime={7}, EndTime={8}, Status={9}",
                    _Id, _TaskExecId, _ScriptExecId, _StateExecId, _Name, _Description, _ConfigId, _StartTimeUtc,
                    _EndTimeUtc,
                    _Status);
            }

            return result;
        }


        #endregion

    }
}
