/*
 * Holds the work callbacks that the message queue runs through a JobGroup. One delivers received
 * events to IBridgeClientEvents, one runs the callback waiting on a correlated reply, and one
 * reports a disconnect. Event delivery checks that sequence ids only go up from one call to the
 * next. Dispose only sets a flag: the event and wait-state callbacks do nothing once it is set,
 * and all three stop tracing their own exceptions.
 */
using System;
using System.Threading;
using System.Diagnostics;

namespace PELMEDEX.ThinBridge
{
  internal class MessageQueueJobs : IDisposable
  {
    /// <summary>
    /// A callback that runs longer than this many milliseconds is reported as a warning.
    /// </summary>
    private const int DoWorkTimeMaximumInMilliseconds = 1000;

    private bool _Disposed;
    /// <summary>
    /// Sequence id of the last delivered event; the next one must be strictly larger.
    /// </summary>
    private int _LastEventSequenceId;


    private readonly JobGroup _JobGroup;

    private readonly IBridgeClientEvents _Events;

    public MessageQueueJobs(JobGroup jobGroup, IBridgeClientEvents events)
    {
      _JobGroup = jobGroup;
      _Events = events;
    }

    #region IDisposable Members

    /// <summary>
    /// State must be an EventData; anything else leaves eventData null, and the exception that
    /// follows is caught and traced below.
    /// </summary>
    public void MessageQueueDoWorkEventData(object state)
    {
      using (var scope = TraceTopics.BridgeClient.scope())
      {
        if (!_Disposed)
        {
          try
          {
            var waitingJobs = _JobGroup.WaitingJobs;
            // Warns at 20, 40, 60 waiting jobs and so on, not on every call.
            if (waitingJobs > 0 && (waitingJobs%20) == 0)
            {
              TraceTopics.BridgeClient.warning("Events backing up: {}, JobGroup InstanceId={}.",
                                         waitingJobs,
                                         _JobGroup.InstanceId);
            }

            var eventData = state as EventData;

            var message = eventData.Message;
            TraceTopics.BridgeClient.note("Dequeuing Event ({}) [{},{},{}, JobGroup InstanceId={}]",
                                eventData.SequenceId,
                                message.ObjectType,
                                message.ObjectID,
                                message.EventID,
                                _JobGroup.InstanceId);

            // A repeated or older id is refused before delivery, for example id 7 after 7 or after
            // 9. The EventOrderException is caught below, and the event is dropped.
            if (eventData.SequenceId <= _LastEventSequenceId)
            {
              throw new EventOrderException(_LastEventSequenceId, eventData.SequenceId);
            }

            // The id is recorded before OnMessageReceived runs, so an event whose handler throws
            // still counts as delivered.
            Interlocked.Exchange(ref _LastEventSequenceId, eventData.SequenceId);
            _Events.OnMessageReceived(message);
          }
          catch (Exception e)
          {
            if (!_Disposed)
            {
              TraceTopics.BridgeClient.exception(e, "Firing MessageReceived");
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Runs the callback carried by a WaitState and times it; a null callback is skipped after the
    /// trace.
    /// </summary>
    public void MessageQueueDoWorkWaitState(object state)
    {
      using (var scope = TraceTopics.BridgeClient.scope())
      {
        if (!_Disposed)
        {
          try
          {
            var waitingJobs = _JobGroup.WaitingJobs;
            if (waitingJobs > 0 && (waitingJobs % 20) == 0)
            {
              TraceTopics.BridgeClient.warning("Events backing up: {}, JobGroup InstanceId={}.",
                                         waitingJobs,
                                         _JobGroup.InstanceId);
            }

            var waitState = state as WaitState;

            TraceTopics.BridgeClient.status("Dequeuing Callback [CorrelationID={}, JobGroup InstanceId={}]",
              waitState.CorrelationID,
              _JobGroup.InstanceId);

            if (waitState.Callback != null)
            {

              TraceTopics.BridgeClient.status("Executing Callback");


              var sw = Stopwatch.StartNew();
              waitState.Callback(waitState);
              sw.Stop();

              // A slow callback is only traced; nothing interrupts it.
              if (sw.ElapsedMilliseconds > DoWorkTimeMaximumInMilliseconds)
              {
                TraceTopics.BridgeClient.warning("Took too long. {}", sw.ElapsedMilliseconds);
              }
            }
             
          }
          catch (Exception e)
          {
            if (!_Disposed)
            {
              TraceTopics.BridgeClient.exception(e, "Firing MessageReceived");
            }
          }
        }
      }
    }

    /// <summary>
    /// Fires OnDisconnected with the state cast to Exception, which is null for any other type.
    /// Unlike the other two callbacks it does not check _Disposed first; here the flag only
    /// silences the trace.
    /// </summary>
    public void DisconnectedDoWork(object state)
    {
      using (var scope = TraceTopics.BridgeClient.scope())
      {
        try
        {
          _Events.OnDisconnected(state as Exception);
        }
        catch (Exception e)
        {
          if (!_Disposed)
          {
            TraceTopics.BridgeClient.exception(e, "Firing Disconnected");
          }
        }
      }
    }

    /// <summary>
    /// Callbacks that are already running finish; later ones see the flag.
    /// </summary>
    public void Dispose()
    {
      _Disposed = true;
    }

    #endregion
  }
}
