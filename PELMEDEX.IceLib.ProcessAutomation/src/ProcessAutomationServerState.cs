/*
 * Event-argument and value types for process automation server notifications: one wraps a server
 * state, and the other carries a list of per-definition process counts, each holding a total and
 * an error count.
 */
using System;
using System.Collections.Generic;

namespace PELMEDEX.IceLib.ProcessAutomation
{
  internal class ProcessAutomationServerStateEventArgs : EventArgs
  {
    private readonly ProcessAutomationServerState _ServerState;

    internal ProcessAutomationServerStateEventArgs(ProcessAutomationServerState state)
    {
      this._ServerState = state;
    }

    public ProcessAutomationServerState ProcessAutomationServerState
    {
      get
      {
        return this._ServerState;
      }
    }
  }

  internal class ProcessCountsEventArgs : EventArgs
  {
    public ProcessCountsEventArgs(List<ProcessCount> processCounts)
    {
      // Stores the list as given, so the caller and the handlers share one list instance.
      ProcessCounts = processCounts;
    }

    public List<ProcessCount> ProcessCounts
    {
      get;
      private set;
    }
  }

  /// <summary>
  /// Its values are set once in the constructor; the setters are private.
  /// </summary>
  internal class ProcessCount
  {
    public string ProcessDefinitionId { get; private set; }
    public int TotalCount { get; private set; }
    public int ErrorCount { get; private set; }

    internal ProcessCount(string definitionId, int totalCount, int errorCount)
    {
      ProcessDefinitionId = definitionId;
      TotalCount = totalCount;
      ErrorCount = errorCount;
    }
  }
}
