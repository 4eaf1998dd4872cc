using System;

namespace PELMEDEX.ThinBridge
{
	/// <summary>
	/// One unit of queued work. Its stored state moves InQueue, InProgress, Completed, and a
	/// canceled job group overrides whatever is stored.
	/// </summary>
	internal class Job
	{
		/// <summary>
		/// Every job starts in the never-canceled group until this property is set.
		/// </summary>
		private JobGroup.CanceledJobGroup _CanceledJobGroup = JobGroup.CanceledJobGroup.NotCanceledJobGroup;

		private readonly DoWorkCallback _Callback;
		private readonly object _State;
		private JobState _JobState;

		internal delegate void JobStateCallback(Job job);
		/// <summary>
		/// Job Completed Event.
		/// </summary>
		private event JobStateCallback _JobCompletedEvent = null;

		/// <summary>
		/// Instantiate a new Job
		/// </summary>
		/// <param name="callback">The callback delegate to call to handle the job</param>
		/// <param name="state">The state object supplied to the delegate</param>
		public Job(DoWorkCallback callback, object state)
		{
			_Callback = callback;
			_State = state;
			Initialize();
		}

		/// <summary>
		/// Initialize the Job state
		/// </summary>
		internal void Initialize()
		{
			_JobState = JobState.InQueue;
		}

		/// <summary>
		/// Retrieve the JobGroup that the Job is cancelable from.
		/// </summary>
		public JobGroup.CanceledJobGroup CanceledJobGroup
		{
			get
			{
				return _CanceledJobGroup;
			}

			set
			{
				_CanceledJobGroup = value;
			}
		}

		/// <summary>
		/// This method is called when the job is about to be executed
		/// </summary>
		/// <returns>Indicates whether or not we can start the job</returns>
		public bool StartingJob()
		{
			// The cancel check and the move to InProgress happen under one lock, which IsCanceled
			// and SetJobState also take. Monitor is reentrant, so the nested lock in IsCanceled is
			// fine.
			lock (this)
			{
				if (IsCanceled)
				{
					return false;
				}

				SetJobState(JobState.InProgress);
			}

			// Return successfully initialized
			return true;
		}

		/// <summary>
		/// Called to execute the current job.  Assumes that the job has already been successfully initialized
		/// </summary>
		public void Execute()
		{
			// Only InProgress runs the callback. A group canceled after StartingJob reads as
			// Canceled here and the job is skipped. Any other state, such as a job never started,
			// throws NotSupportedException.
			switch (GetJobState())
			{
				case JobState.InProgress:
					ExecuteJob();
					break;
				default:
					TraceTopics.BridgeClient.warning("Unknown JobState {}", GetJobState());
					throw new NotSupportedException();
				case JobState.Canceled:
					// nothing to do
					break;
			}
		}

		internal void FireJobCompleted()
		{
			// An exception from a completion handler is swallowed, so it cannot end the worker
			// thread.
			try
			{
				if (null != _JobCompletedEvent)
				{
					_JobCompletedEvent(this);
				}
			}
			catch
			{
				// Don't let other people get away with killing us or our thread.
			}
		}

		/// <summary>
		/// Private method to procedure the ExecuteJob event.
		/// </summary>
		private void ExecuteJob()
		{
			// The callback's exception is logged and dropped; the job is still marked Completed.
			try
			{
				_Callback(_State);
			}
			catch (Exception exception)
			{
				TraceTopics.BridgeClient.note("Eating job exception: {}", exception.ToString());
			}

			SignalCompleted(false);
		}

		/// <summary>
		/// Retrieves thread-safe JobState
		/// </summary>
		/// <returns>The way-to-lock JobState</returns>
		private JobState GetJobState()
		{
			// To cancel a job is easy, we already have all the information we
			// need at that point (all we need from somewhere else is a flag
			// indicating whether or not the job group has been canceled).  Ultimately,
			// we can just take the current job state (completed or inprogress).
			if (_CanceledJobGroup.IsCanceled)
				return JobState.Canceled;

			// Otherwise, just read the latest known value
			return _JobState;
		}

		/// <summary>
		/// Changes JobState in a thread-synchronized method
		/// </summary>
		/// <param name="jobState">Changes JobState to the new value in a way-to-lock way</param>
		private void SetJobState(JobState jobState)
		{
			lock (this)
			{
				_JobState = jobState;
			}
		}

		/// <summary>
		/// Signals that this job has completed
		/// </summary>
		/// <param name="canceled">Indicate whether or not this job was completed or canceled</param>
		private void SignalCompleted(bool canceled)
		{
			SetJobState(canceled ? JobState.Canceled : JobState.Completed);
		}

		/// <summary>
		/// Tests if the job is canceled
		/// </summary>
		/// <returns>Indicates whether or not the job is canceled</returns>
		public bool IsCanceled
		{
			get
			{
				bool canceled;

				lock (this)
				{
					canceled = JobState.Canceled == GetJobState();
				}

				return canceled;
			}
		}

		internal event JobStateCallback OnJobCompleted
		{
			add { _JobCompletedEvent += value; }
			remove { _JobCompletedEvent -= value; }
		}

		/// <summary>
		/// JobState
		/// </summary>
		private enum JobState
		{
			InQueue,
			InProgress,
			Completed,
			Canceled
		}
	}
}
