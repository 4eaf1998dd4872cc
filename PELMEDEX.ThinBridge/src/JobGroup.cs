/*
 * Runs the jobs of one group one after another on a shared DynamicWorkerPool. New jobs wait in a
 * local FIFO queue, and a job is handed to the pool only when none of the group's jobs is counted
 * as being there. When a job completes it calls back here, which releases its slot and dispatches
 * the next waiting job. Cancel drops the waiting jobs, resets the count and swaps the shared
 * token, so completions of jobs queued before the cancel do not release a slot a second time.
 */
using System;
using System.Collections;

namespace PELMEDEX.ThinBridge
{
  internal class JobGroup
  {
    private readonly DynamicWorkerPool _DynamicWorkerPool;
    private readonly Queue _JobQueue;
    /// <summary>
    /// Jobs of this group handed to the pool and not yet completed under the current token.
    /// Dispatch happens only at zero, and the count is clamped at zero when decremented.
    /// </summary>
    private int _JobsInDwpQueue;

    private readonly object _Lock = new object();

    private readonly InstanceId _InstanceId = new InstanceId();

    /// <summary>
    /// Token shared by all jobs queued since the last Cancel. Cancel marks it and replaces it, so
    /// the reference a job holds tells which generation it belongs to.
    /// </summary>
    private CanceledJobGroup _CanceledJobGroup = new CanceledJobGroup();

    internal JobGroup(DynamicWorkerPool dynamicWorkerPool)
    {
      TraceTopics.BridgeClient.verbose("InstanceId={}", _InstanceId);
      _DynamicWorkerPool = dynamicWorkerPool;
      _JobQueue = new Queue();
    }

    internal InstanceId InstanceId
    {
      get { return _InstanceId; }
    }

    public void QueueJob(DoWorkCallback callback, object state)
    {

      // Multicast delegates are rejected before any Job is built.
      ValidateCallback(callback);

      var job = new Job(callback, state);

      TraceTopics.BridgeClient.verbose("JobGroup InstanceId={}.", _InstanceId);

      EnqueueToDWPNextJob(job);
    }

    public int WaitingJobs
    {
      // Counts only jobs still waiting locally, not the one already handed to the pool, and reads
      // the queue without taking _Lock.
      get { return _JobQueue.Count; }
    }

    public void Cancel()
    {
      // The old token is marked before it is replaced, so jobs that still hold it can see
      // IsCanceled. Resetting the count lets the next QueueJob dispatch at once, even while a job
      // from before the cancel is still in the pool.
      lock (_Lock)
      {
        _CanceledJobGroup.IsCanceled = true;
        _JobQueue.Clear();
        _JobsInDwpQueue = 0;
        _CanceledJobGroup = new CanceledJobGroup();
      }
    }

    private static void ValidateCallback(Delegate callback)
    {
      // A delegate chain has more than one entry in its invocation list and is refused with
      // NotSupportedException.
      if (callback.GetInvocationList().Length > 1)
      {
        var exception = new NotSupportedException("DynamicWorkerPool doesn't support delegate chains");
        TraceTopics.BridgeClient.exception(exception);
        throw exception;
      }
    }

    private void OnJobCompletedCallback(Job job)
    {
      TraceTopics.BridgeClient.verbose("Job completed, trying to enqueue next job in group.  JobGroup InstanceId={}.", _InstanceId);
      lock (_Lock)
      {
        // Only a job stamped with the current token releases a slot. After Cancel the count was
        // already zeroed, so a completion from before the cancel passes false and only tries to
        // dispatch. The lock is taken again inside EnqueueToDWPNextJob, which Monitor allows on
        // the same thread.
        EnqueueToDWPNextJob(null, job.CanceledJobGroup == _CanceledJobGroup);
      }
    }

    private void EnqueueToDWPNextJob(Job job)
    {
      TraceTopics.BridgeClient.verbose("Job submitted, adding job to group.  JobGroup InstanceId={}.", _InstanceId);
      EnqueueToDWPNextJob(job, false);
    }

    /// <summary>
    /// Under _Lock this releases a slot if asked, appends the new job, then dispatches the oldest
    /// waiting job if none is in the pool. Example: QueueJob A, B and C leaves A in the pool with a
    /// count of 1 and B, C waiting; A's completion drops the count to 0 and dispatches B.
    /// </summary>
    private void EnqueueToDWPNextJob(Job job, bool decrementJobsInDwpQueue)
    {
      lock (_Lock)
      {
        if (decrementJobsInDwpQueue)
        {
          _JobsInDwpQueue--;

          if (_JobsInDwpQueue < 0)
          {
            // Clamped so the count never goes negative.
            _JobsInDwpQueue = 0;
          }
        }

        if (job != null)
        {
          // The job is stamped and subscribed before it is enqueued, so its completion comes back
          // here carrying the token it was queued under.
          job.CanceledJobGroup = _CanceledJobGroup;
          job.OnJobCompleted += OnJobCompletedCallback;
          _JobQueue.Enqueue(job);

          // True only for the first job after the group was fully idle.
          if (1 == _JobQueue.Count && _JobsInDwpQueue == 0)
          {
            TraceTopics.BridgeClient.verbose("JobGroup is NOT idle, JobGroup InstanceId={}.", _InstanceId);
          }
        }

        // When nothing is waiting and nothing is in the pool, the group is idle.
        if (_JobQueue.Count == 0)
        {
          if (_JobsInDwpQueue == 0)
          {
            TraceTopics.BridgeClient.verbose("JobGroup is idle, JobGroup InstanceId={}.", _InstanceId);
          }

          return;
        }

        if (_JobsInDwpQueue < 1)
        {
          TraceTopics.BridgeClient.verbose("No group jobs running, so enqueuing next job in group.  JobGroup InstanceId={}.", _InstanceId);
          // Dequeue is FIFO, so jobs reach the pool in the order they were submitted.
          var nextJob = _JobQueue.Dequeue() as Job;
          _DynamicWorkerPool.Enqueue(nextJob);

          _JobsInDwpQueue++;
        }
      }
    }

    public class CanceledJobGroup
    {
      public static readonly CanceledJobGroup NotCanceledJobGroup = new CanceledJobGroup();

      public bool IsCanceled { get; set; }
    }
  }
}
