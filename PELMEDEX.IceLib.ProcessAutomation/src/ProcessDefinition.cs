/*
 * Describes a process definition read from a notifier stream. It exposes the id, name and
 * description, plus a published version and an input schema taken from its attributes. Both the
 * synchronous and the async creation paths write this definition's id and name into the caller's
 * launch parameters. Both then use CreateInstanceImpl, which sends the create request and decodes
 * the first instance from the response. Equality compares the identity fields exactly and the
 * attributes case-insensitively, while the hash uses the lowercased Id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.ProcessAutomation
{
  using TraceTopics = PELMEDEX.IceLib.Internal.TraceTopics;

  public class ProcessDefinition
  {
    private static readonly string PublishedVersionInputsAttr = "PublishedVersionInputsXsd";
    private static readonly string PublishedVersionAttr = "PublishedVersion";

    /// <summary>
    /// Per-call state for the async path: it carries the launch parameters and callback in and the
    /// created instance out to the completion handler.
    /// </summary>
    private class AsyncProcessDefinitionState : AsyncTaskState
    {
      public readonly EventHandler<AsyncCompletedEventArgs<ProcessInstance>> _CompletedCallback;
      public readonly ProcessLaunchParameters _LaunchParameters;

      public ProcessInstance _ProcessInstance;

      public AsyncProcessDefinitionState(ProcessLaunchParameters launchParameters, long taskId, EventHandler<AsyncCompletedEventArgs<ProcessInstance>> completedCallback, Object userState)
        : base(taskId, userState)
      {
        this._LaunchParameters = launchParameters;
        this._CompletedCallback = completedCallback;
      }
    }

    private readonly InstanceId _InstanceId = new InstanceId();
    private readonly ProcessManager _Manager;
    private readonly string _Id = string.Empty;
    private readonly string _Name = string.Empty;
    private readonly string _Description = string.Empty;
    private readonly Dictionary<string, string> _Attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
    private readonly AsyncTaskTracker<AsyncProcessDefinitionState> _AsyncTaskTracker;

    /// <summary>
    /// Reads in a fixed order that must match the writer: id, name, description, a UInt32 count,
    /// then that many key/value string pairs.
    /// </summary>
    internal ProcessDefinition(ProcessManager manager, PELMEDEX.ThinBridge.NotifierReader reader)
    {
      this._Manager = manager;

      this._Id = reader.ReadString();

      this._AsyncTaskTracker = new AsyncTaskTracker<AsyncProcessDefinitionState>(this._Manager.Session);

      this._Name = reader.ReadString();
      this._Description = reader.ReadString();

      uint attrCount = reader.ReadUInt32();
      for (uint ii = 0; ii < attrCount; ++ii)
      {
        string key = reader.ReadString();
        string value = reader.ReadString();

        // The first value for a key wins, and keys differing only in case count as duplicates.
        if (!this._Attributes.ContainsKey(key))
        {
          this._Attributes.Add(key, value);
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

    public string Name
    {
      get
      {
        return this._Name;
      }
    }

    public string Description
    {
      get
      {
        return this._Description;
      }
    }

    /// <summary>
    /// When the attribute is missing, TryGetValue sets version to null, so this logs an error and
    /// returns null, not the empty string.
    /// </summary>
    public string PublishedVersion
    {
      get
      {
        string 	version = string.Empty;
        if (!this._Attributes.TryGetValue(ProcessDefinition.PublishedVersionAttr, out version))
        {
          TraceTopics.ProcessAutomation.error("Unable to find the published version.  A published version should always exist, unless the client is a newer SU than session manager.");
        }
        return version;
      }
    }

    /// <summary>
    /// Parses the schema text on every call and returns null when the text is null or empty or an
    /// XmlSchemaException occurs; other exceptions propagate.
    /// </summary>
    public XmlSchema Inputs
    {
      get
      {
        XmlSchema definition = null;

        if (!string.IsNullOrEmpty(this.InputsStr))
        {
          try
          {
            definition = XmlSchema.Read(XmlReader.Create(new StringReader(this.InputsStr)), ValidationCallback);
          }
          catch (XmlSchemaException xse)
          {
            TraceTopics.ProcessAutomation.exception(xse);
          }
        }

        return definition;
      }
    }

    internal string InputsStr
    {
      get
      {
        string settings = string.Empty;
        if (!this._Attributes.TryGetValue(ProcessDefinition.PublishedVersionInputsAttr, out settings))
        {
          // When the attribute is missing, settings comes back null, which Inputs treats as no
          // schema.
          TraceTopics.ProcessAutomation.error("Unable to find the input xsd.  An input xsd should always exist, unless the client is a newer SU than session manager.");
        }
        return settings;
      }
    }

    /// <summary>
    /// Does nothing, so validation events reported by XmlSchema.Read are dropped instead of thrown.
    /// </summary>
    private static void ValidationCallback(object sender, ValidationEventArgs args)
    {
    }

    /// <summary>
    /// Id, Name and Description are compared with ordinal, case-sensitive equality. Attributes need
    /// equal counts, keys looked up case-insensitively, and values compared ignoring case. Example:
    /// {"PublishedVersion":"A"} equals {"publishedversion":"a"}.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }

      ProcessDefinition other = obj as ProcessDefinition;

      if (other == null)
      {
        return false;
      }

      // Compare properties
      if (this._Id != other.Id)
      {
        return false;
      }
      if (this._Name != other.Name)
      {
        return false;
      }
      if (this._Description != other.Description)
      {
        return false;
      }

      // Compare attributes
      if (this._Attributes.Count != other._Attributes.Count)
      {
        return false;
      }

      foreach (KeyValuePair<string, string> attribute in this._Attributes)
      {
        string otherValue;
        if (!other._Attributes.TryGetValue(attribute.Key, out otherValue))
        {
          return false;
        }
        if (String.Compare(otherValue, attribute.Value, true) != 0)
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Hashes the lowercased Id; Equals requires an exact Id match, so equal objects always share a
    /// hash.
    /// </summary>
    public override int GetHashCode()
    {
      return this.Id.ToLowerInvariant().GetHashCode();
    }

    public override string ToString()
    {
      return this.Id.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Checks the session first, then builds and sends the create request. Failures surface as
    /// exceptions from SendMessageAndThrowIfError.
    /// </summary>
    private ProcessInstance CreateInstanceImpl(ProcessLaunchParameters launchParameters)
    {
      this._Manager.Session.CheckSession();

      // Create message
      PELMEDEX.ThinBridge.Message message = this._Manager.Session.CreateMessage(654 /* Request.CreateProcess */);

      // Write launch parameters
      ProcessManager.WriteLaunchParametersToMessage(this._Manager.Session, message, launchParameters);

      // Send request
      PELMEDEX.ThinBridge.Message response = this._Manager.Session.SendMessageAndThrowIfError(message);

      // Decode notification
      List<ProcessInstance> instances = null;
      this._Manager.DecodeProcessInstanceNotification(this._Manager, response, true, false, out instances);

      // Only the first decoded instance is returned; null when the response decodes to none.
      if (instances != null && instances.Count > 0)
      {
        return instances[0];
      }
      return null;
    }

    /// <summary>
    /// Overwrites the caller's launchParameters with this definition's id and name before sending,
    /// so the object keeps those values afterwards. Failures are logged and rethrown with `throw;`,
    /// which keeps the original stack.
    /// </summary>
    public ProcessInstance CreateInstance(ProcessLaunchParameters launchParameters)
    {
      using (TraceContext.SessionIdFromSession(this._Manager.Session))
      using (TraceTopics.ProcessAutomation.scope())
      {
        TraceTopics.ProcessAutomation.status("InstanceId={}, definitionId={}", this._InstanceId, this._Id);

        try
        {
          // Validate argument
          PELMEDEX.Guard.ArgumentNotNull(launchParameters, "launchParameters");

          launchParameters.ProcessDefinitionId = this._Id;
          launchParameters.ProcessName = this._Name;

          return this.CreateInstanceImpl(launchParameters);
        }

        catch (Exception exc)
        {
          TraceTopics.ProcessAutomation.exception(exc, "InstanceId={}", this._InstanceId);
          throw;
        }
      }
    }

    /// <summary>
    /// Allocates the task id before validating, so a null launchParameters throws here,
    /// synchronously, after an id is taken. Failures inside the task reach the callback through
    /// asyncState.Exception.
    /// </summary>
    public void CreateInstanceAsync(ProcessLaunchParameters launchParameters, EventHandler<AsyncCompletedEventArgs<ProcessInstance>> completedCallback, Object userState)
    {
      long taskId = this._AsyncTaskTracker.CreateTaskId();

      using (TraceContext.SessionIdFromSession(this._Manager.Session))
      using (TraceContext.IceLibTaskId.create(taskId))
      {
        TraceTopics.ProcessAutomation.status("InstanceId={}, definitionId={}", this._InstanceId, this._Id);

        try
        {
          // Validate argument
          PELMEDEX.Guard.ArgumentNotNull(launchParameters, "launchParameters");

          launchParameters.ProcessDefinitionId = this._Id;
          launchParameters.ProcessName = this._Name;

          // Initialize task
          AsyncProcessDefinitionState asyncState = new AsyncProcessDefinitionState(launchParameters, taskId, completedCallback, userState);

          // Perform task
          this._AsyncTaskTracker.PerformTask(asyncState, CreateInstanceAsyncPerformTask, CreateInstanceAsyncCompleted);
        }
        catch (Exception exc)
        {
          TraceTopics.ProcessAutomation.exception(exc, "InstanceId={}", this._InstanceId);
          throw;
        }
      }
    }

    /// <summary>
    /// Runs on the tracker's task and stores the result in the shared state for
    /// CreateInstanceAsyncCompleted; exceptions are logged and rethrown to the tracker.
    /// </summary>
    private void CreateInstanceAsyncPerformTask(AsyncProcessDefinitionState asyncState)
    {
      using (TraceContext.SessionIdFromSession(this._Manager.Session))
      using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
      using (TraceTopics.ProcessAutomation.scope())
      {
        TraceTopics.ProcessAutomation.note("InstanceId={}, definitionId={}", this._InstanceId, this._Id);

        try
        {
          // Create instance
          asyncState._ProcessInstance = CreateInstanceImpl(asyncState._LaunchParameters);
        }
        catch (Exception exc)
        {
          TraceTopics.ProcessAutomation.exception(exc, "InstanceId={}", this._InstanceId);
          throw;
        }
      }
    }

    /// <summary>
    /// Builds the completion arguments from the state (instance, exception, cancelled flag, user
    /// state) and raises the callback through EventHelper.SafeRaise with this definition as sender.
    /// </summary>
    private void CreateInstanceAsyncCompleted(AsyncProcessDefinitionState asyncState)
    {
      using (TraceContext.SessionIdFromSession(this._Manager.Session))
      using (TraceContext.IceLibTaskId.create(asyncState.TaskId))
      {
        AsyncCompletedEventArgs<ProcessInstance> args = new AsyncCompletedEventArgs<ProcessInstance>(asyncState._ProcessInstance, asyncState.Exception, asyncState.Cancelled, asyncState.UserState);
        PELMEDEX.IceLib.Internal.EventHelper.SafeRaise(asyncState._CompletedCallback, this, args, TraceTopics.ProcessAutomation, this._InstanceId);
      }
    }
  }
}
