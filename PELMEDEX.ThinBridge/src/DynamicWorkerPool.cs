using System;
using System.Collections;
using System.Threading;

namespace PELMEDEX.ThinBridge
{
	/// <summary>
	/// Dynamic Worker Pool with customizable MinWorkerThreads capabilities.
	/// Unlike the standard DotNet ThreadPool, this class
	/// won't execute jobs on the main (Scheduling) thread, so any jobs
	/// that need to run on the main schedule thread must not be queued
	/// via this worker pool.
	/// </summary>
	internal class DynamicWorkerPool : IDisposable
	{
		/// <summary>
		/// Job list holds a linked-list of waiters
		/// </summary>
		private class JobWaitList : IDisposable
		{
			/// <summary>
			/// WaiterEntry represents a linked-list of waiters
			/// </summary>
			private class WaiterEntry : IDisposable
			{
				/// <summary>
				/// Signal and TimeOut decide under this entry's lock, so per Reset cycle at most
				/// one of these flags becomes true. This keeps a job handed over at the moment of a
				/// timeout from being lost.
				/// </summary>
				private bool _IsSignaled;
				private bool _IsTimedOut;
				private Job _Job;
				
				// Make these public so we can access from JobWaitList internally
				// without duplicating the code.  This prevents a new object allocation on each
				// waitentry 'push' (in a method that's in a critical locking section)
				public WaiterEntry _NextWaiterEntry = null;
				public WaiterEntry _PrevWaiterEntry = null;

				private bool _IsDisposed;

				private AutoResetEvent _WaitHandle = new AutoResetEvent(false);

				/// <summary>
				/// Instantiate wait-entry
				/// </summary>
				public WaiterEntry()
				{
					Reset();
				}

				/// <summary>
				/// WaitHandle is used to wait for an AutoResetEvent.
				/// </summary>
				public WaitHandle WaitHandle
				{
					get
					{
						return _WaitHandle;
					}
				}

				/// <summary>
				/// Obtain the job that was queued if any
				/// </summary>
				public Job Job
				{
					get
					{
						Job job;

						lock (this)
						{
							job = _Job;
						}

						return job;
					}
				}

				/// <summary>
				/// Signal that a job is available to this waiter
				/// </summary>
				/// <param name="job"></param>
				/// <returns>True if this waiter was not timed out</returns>
				public bool Signal(Job job)
				{
					lock (this)
					{
						// A timed-out waiter refuses the job, so EnqueueJob tries the next waiter
						// or queues it.
						if (!_IsTimedOut)
						{
							_Job = job;
							_IsSignaled = true;
							_WaitHandle.Set();

							return true;
						}
					}

					return false;
				}

				/// <summary>
				/// Signal that this waiter timed out
				/// </summary>
				/// <returns>True if this waiter hasn't been signaled with a job</returns>
				public bool TimeOut()
				{
					lock (this)
					{
						// If a job was already handed over, the timeout is refused so the waiting
						// thread still takes that job.
						if (!_IsSignaled)
						{
							_IsTimedOut = true;
							return true;
						}
					}

					return false;
				}

				/// <summary>
				/// Clear out any state information so this wait entry instance can
				/// be reused
				/// </summary>
				public void Reset()
				{
					_Job = null;
					_IsTimedOut = false;
					_IsSignaled = false;
					// Clears a leftover signal so it can't wake the next wait on this reused
					// entry.
					_WaitHandle.Reset();
				}

				/// <summary>
				/// Cleanup the underlying wait handle
				/// </summary>
				public void Close()
				{
					if (null != _WaitHandle)
					{
						_WaitHandle.Close();
						_WaitHandle = null;
					}
				}

				/// <summary>
				/// Disposable handler
				/// </summary>
				public void Dispose()
				{
					if (!_IsDisposed)
					{
						Close();
						_IsDisposed = true;
					}
				}

				/// <summary>
				/// Destructor handler
				/// </summary>
				~WaiterEntry()
				{
					Dispose();
				}
			}


			// Header head/root entry
			private readonly WaiterEntry _HeadWaiterEntry = new WaiterEntry();

			/// <summary>
			/// A queue of jobs that have not been processed
			/// </summary>
			private readonly Queue _Jobs = new Queue();

			/// <summary>
			/// The field is static per thread, so one entry per thread is reused by every
			/// DequeueJob call on that thread.
			/// </summary>
			[ThreadStatic]
			private static WaiterEntry _WaiterEntry = null;

			private int _WaitersCount = 0;
			private bool _IsJobWaitListActive = true;
			private bool _IsDisposed;

			/// <summary>
			/// Obtain the current job count
			/// </summary>
			public int Count
			{
				get
				{
					int count;

					lock (this)
					{
						ValidateNotDisposed();
						count = _Jobs.Count;
					}

					return count;
				}
			}

			/// <summary>
			/// Enqueue a job and let any thread now about.
			/// </summary>
			/// <param name="job">The job</param>
			/// <returns>True to indicate that job was enqueued successfully.</returns>
			public bool EnqueueJob(Job job)
			{
				if (null == job)
					throw new ArgumentNullException("job");


				bool enqueueJob = true;

				lock (this)
				{
					ValidateNotDisposed();

					// Are we active?
					if (_IsJobWaitListActive)
					{
						// Iterate until there is no more waiters to notify or until we push the entry to the list
						// NOTE: We must check this loop conditional in the middle of the loop to eliminate
						// a race condition of a straggling waiter entry waiting on our lock
						while (_WaitersCount > 0)
						{
							// Waiters are popped most recent first. A waiter that already timed
							// out is dropped and the next one is tried.
							WaiterEntry waiterEntry = PopWaiter();
							if (waiterEntry.Signal(job))
							{
								enqueueJob = false;
								break;
							}
						}

						// No waiter accepted the job, so it stays queued for the next DequeueJob.
						if (enqueueJob)
						{
							_Jobs.Enqueue(job);
						}
					}
					else
					{
						TraceTopics.BridgeClient.verbose("_IsJobWaitListActive is false, so items are not allowed to be added to the queue, so returning false");
						// After Cleanup the list takes no more jobs, and callers learn of it only
						// from this false result.
						return false;
					}
				}

				return true;
			}

			/// <summary>
			/// Dequeue a job and let thread sleep if none in the queue.
			/// </summary>
			/// <param name="millisecondsTimeout">Time to wait</param>
			/// <param name="cancelEvent">Handle to wait on to cancel</param>
			/// <returns>Dequeued job</returns>
			public Job DequeueJob(int millisecondsTimeout, WaitHandle cancelEvent)
			{
				WaiterEntry waiterEntry;
				Job job = null;

				lock (this)
				{
					ValidateNotDisposed();

					// Was any job already queued?
					if (_Jobs.Count > 0)
					{
						// A queued job is taken at once without registering as a waiter.
						job = _Jobs.Dequeue() as Job;

						// Return from lock
						
						return job;
					}
					else
					{
						// Obtain the thread waiter entry
						waiterEntry = GetThreadWaiterEntry();

						// Push waiter
						PushWaiter(waiterEntry);
					}
				}

				// Wait for a job to be queued
				WaitHandle[] waitHandles = new WaitHandle[] { waiterEntry.WaitHandle, cancelEvent };
				// The wait happens outside the lock so EnqueueJob can take it and signal this
				// entry. Result 0 is this entry's handle, 1 is the cancel event, and
				// WaitHandle.WaitTimeout is a timeout.
				int waitResult = WaitHandle.WaitAny(waitHandles, millisecondsTimeout, true);
				lock (this)
				{
					// Was the get signaled?
					if (0 == waitResult)
					{
						// Obtain the job
						job = waiterEntry.Job;

						// We may be here because of a timeout, where
						// the job is actually enqueued
						if (null == job)
						{
							job = _Jobs.Dequeue() as Job;
						}
					}
					// Been canceled or timed-out
					else
					{
						bool timedOut = (waitResult != 0);

						// There may be a pending job, so don't timeout
						// if there is one
						if (timedOut)
						{
							// TimeOut fails if EnqueueJob signaled this entry after the wait
							// returned but before this lock was taken; that job is then still
							// taken here.
							timedOut = waiterEntry.TimeOut();
							if (timedOut)
							{
								// RemoveWaiter with false changes the count only while the entry
								// is linked, so an entry already popped by Cleanup is not counted
								// twice.
								RemoveWaiter(waiterEntry, false);
							}
						}

						// Dequeue a job if available
						if (!timedOut)
						{
							job = waiterEntry.Job;
							if (null == job)
							{
								job = _Jobs.Dequeue() as Job;
							}
						}
					}
				}

				// Null means a timeout or cancel with no job handed over.
				return job;
			}

			/// <summary>
			/// Clear waiter entries
			/// </summary>
			protected virtual void Cleanup()
			{
				// Runs only once. It marks the list inactive, drops queued jobs and times out the
				// waiters. Their events are not set, so those threads wake only on their timeout
				// or the cancel event.
				lock (this)
				{
					// Has this list already been cleaned up
					if (!_IsJobWaitListActive)
						return;

					// Mark list as inactive
					_IsJobWaitListActive = false;
					
					// Wipe out jobs from job list
					_Jobs.Clear();

					// Timeout all waiters
					while (_WaitersCount > 0)
					{
						// Pop waiter entry
						WaiterEntry waiterEntry = PopWaiter();
						waiterEntry.TimeOut();
					}
				}
			}

			/// <summary>
			/// Obtain the current thread waiter entry
			/// </summary>
			/// <returns></returns>
			private WaiterEntry GetThreadWaiterEntry()
			{
				if (null == _WaiterEntry)
				{
					_WaiterEntry = new WaiterEntry();
				}

				// Clears the previous job and event state before the entry is reused.
				_WaiterEntry.Reset();

				return _WaiterEntry;
			}

			/// <summary>
			/// Push an wait entry into the list
			/// </summary>
			/// <param name="newWaiterEntry"></param>
			private void PushWaiter(WaiterEntry newWaiterEntry)
			{
				// Do not push a wait entry that already exists
				RemoveWaiter(newWaiterEntry, false);

				// This will be a stack (Push new elements at head)
				if (null == _HeadWaiterEntry._NextWaiterEntry)
				{
					_HeadWaiterEntry._NextWaiterEntry = newWaiterEntry;
					newWaiterEntry._PrevWaiterEntry = _HeadWaiterEntry;
				}
				else
				{
					// New entries go right after the head, so PopWaiter hands jobs to the most
					// recently arrived waiter.
					WaiterEntry nextWaiterEntry = _HeadWaiterEntry._NextWaiterEntry;

					_HeadWaiterEntry._NextWaiterEntry = newWaiterEntry;

					newWaiterEntry._NextWaiterEntry = nextWaiterEntry;
					newWaiterEntry._PrevWaiterEntry = _HeadWaiterEntry;

					nextWaiterEntry._PrevWaiterEntry = newWaiterEntry;
				}

				// Increment waiter count
				_WaitersCount++;
			}

			/// <summary>
			/// Remove waiter entry from the list
			/// </summary>
			/// <returns></returns>
			private WaiterEntry PopWaiter()
			{
				// Obtain waiter from head of list
				WaiterEntry waiterEntry = _HeadWaiterEntry._NextWaiterEntry;
				// Requires _WaitersCount > 0; with an empty list waiterEntry is null and this line
				// throws.
				WaiterEntry nextWaiterEntry = waiterEntry._NextWaiterEntry;

				// Remove this waiter from the list
				RemoveWaiter(waiterEntry, true);

				_HeadWaiterEntry._NextWaiterEntry = nextWaiterEntry;

				if (null != nextWaiterEntry)
				{
					nextWaiterEntry._PrevWaiterEntry = _HeadWaiterEntry;
				}

				return waiterEntry;
			}

			/// <summary>
			/// Remove wait entry from the list and control decrementing of the list
			/// </summary>
			/// <param name="waiterEntry"></param>
			/// <param name="popDecrement">True if popping, false if removing</param>
			private void RemoveWaiter(WaiterEntry waiterEntry, bool popDecrement)
			{
				// The count drops if the entry had either neighbour or popDecrement is true. An
				// unlinked entry removed with false leaves the count alone, which lets PushWaiter
				// and DequeueJob call this on entries that may already be out of the list.
				WaiterEntry prevWaiterEntry = waiterEntry._PrevWaiterEntry;
				WaiterEntry nextWaiterEntry = waiterEntry._NextWaiterEntry;
				bool decrementListCount = popDecrement;

				// Reset the waiter enty entry pointers
				waiterEntry._PrevWaiterEntry = null;
				waiterEntry._NextWaiterEntry = null;

				// Unhook our waiter entry from the list if possible
				if (null != prevWaiterEntry)
				{
					// The entry was in the list, so the list must be decremented
					prevWaiterEntry._NextWaiterEntry = nextWaiterEntry;
					
					decrementListCount = true;
				}

				if (null != nextWaiterEntry)
				{
					// The entry was in the list, so the list must be decremented
					nextWaiterEntry._PrevWaiterEntry = prevWaiterEntry;

					decrementListCount = true;
				}

				if (decrementListCount)
				{
					// Decrement waiter count
					_WaitersCount--;
				}
			}

			/// <summary>
			/// Disposable handler
			/// </summary>
			public void Dispose()
			{
				if (!_IsDisposed)
				{
					Cleanup();

					_IsDisposed = true;

					GC.SuppressFinalize(this);
				}
			}

			/// <summary>
			/// Destructor handler
			/// </summary>
			~JobWaitList()
			{
				Cleanup();
			}

			private void ValidateNotDisposed()
			{
				if (_IsDisposed)
				{
					Exception exception = new ObjectDisposedException(this.GetType().ToString(),
								"The DynamicWorkerPool has been shutdown");

					TraceTopics.BridgeClient.exception(exception);

					throw exception;
				}
			}
		}

		/// <summary>
		/// Idle time before worker threads are shut down
		/// </summary>
		private const int _IdleTimeoutMilliseconds = 120 * 1000;

		/// <summary>
		/// Minimum worker threads allowed
		/// </summary>
		private const int _MinWorkerThreads = 1;

		/// <summary>
		/// Maximum worker threads allowed
		/// </summary>
		private const int _MaxWorkerThreads = 25;

		/// <summary>
		/// The name of the worker pool
		/// </summary>
		private readonly string _Name = "DynamicWorkerPool";

		/// <summary>
		/// The list of worker threads that are active
		/// </summary>
		private readonly Hashtable _WorkerThreads = Hashtable.Synchronized(new Hashtable());

		/// <summary>
		/// The job waiting list
		/// </summary>
		private readonly JobWaitList _JobWaitList = new JobWaitList();

		/// <summary>
		/// Event that may be used to race-sleep the threads. This event becomes signaled
		/// when the worker pool is shutdown.
		/// </summary>
		private ManualResetEvent _ShuttingDownEvent = new ManualResetEvent(false);

		/// <summary>
		/// In-use worker threads.
		/// </summary>
		private int _InUseWorkerThreads = 0;

		/// <summary>
		/// This field does not indicate that the Pool has shutdown. Use the _ShuttingDownEvent.
		/// </summary>
		private bool _ShuttingDown = false;

		/// <summary>
		/// A counter that is used to increment the name/thread name
		/// </summary>
		private int _ThreadCounter = 0;

		/// <summary>
		/// Dispose support
		/// </summary>
		private bool _IsDisposed;

		/// <summary>
		/// The job running on this worker thread; it is set just before Execute and cleared in the
		/// finally.
		/// </summary>
		[ThreadStatic]
		private static Job _CurrentJob = null;

		/// <summary>
		/// Create a new DynamicWorkerPool.
		/// </summary>
		/// <param name="name">The name of the worker pool for debugging purposes</param>
		public DynamicWorkerPool(string name)
		{
			_Name = name;

			// A new list has Count 0, so this starts max(0, 1) = 1 thread, then min(1, 25) = 1.
			int threadsCount = Math.Max(_JobWaitList.Count, _MinWorkerThreads);

			threadsCount = Math.Min(threadsCount, _MaxWorkerThreads);

			// Start off with a bare minimum amount of threads
			StartThreads(threadsCount);
		}

		/// <summary>
		/// Simple validation that checks that we can invoke the callback easily
		/// </summary>
		/// <param name="callback"></param>
		private static void ValidateCallback(Delegate callback)
		{
			// Check delegate chain
			if (callback.GetInvocationList().Length > 1)
			{
				// Multicast delegates are refused, so a job always calls a single target.
				Exception exception = new NotSupportedException("DynamicWorkerPool doesn't support delegate chains");
				TraceTopics.BridgeClient.exception(exception);
				throw exception;
			}
		}

		/// <summary>
		/// Dequeue next available job (blocking)
		/// </summary>
		/// <returns>Returns the job or null</returns>
		private Job Dequeue()
		{
			// A worker waits up to 120 * 1000 = 120000 ms, two minutes, and wakes early when
			// shutdown sets _ShuttingDownEvent. Null means either of these.
			return _JobWaitList.DequeueJob(_IdleTimeoutMilliseconds, _ShuttingDownEvent);
		}

		/// <summary>
		/// Processes job
		/// </summary>
		/// <param name="job"></param>
		internal void Enqueue(Job job)
		{
			// A null job is only logged here; EnqueueJob then throws ArgumentNullException.
			if (null == job)
				TraceTopics.BridgeClient.verbose("job was null!");

			// Enqueue job
			_JobWaitList.EnqueueJob(job);

			// This is a race-conditional check, but its okay,
			// if we end up starting 1 extra thread its not
			// the end of the world.  The cost of acquiring
			// a synchronized SyncRoot and acquiring the lock
			// is more costly (many machine instructions)
			// than the double-thread create cost (after
			// double checking inside the locked block later
			// in this if-statement).
			if (_InUseWorkerThreads + _JobWaitList.Count > _WorkerThreads.Count)
			{
				// The pool grows when busy workers plus queued jobs exceed the thread count; for
				// example, 2 busy plus 1 queued against 2 threads starts a third. The second check
				// under the lock stops two enqueuers from both starting a thread for the same job.
				TraceTopics.BridgeClient.verbose("Acquiring lock on _WorkerThreads.SyncRoot");
				lock (_WorkerThreads.SyncRoot)
				{
					TraceTopics.BridgeClient.verbose("Lock acquired on _WorkerThreads.SyncRoot");

					// Verify that we should create new thread
					if (_InUseWorkerThreads + _JobWaitList.Count > _WorkerThreads.Count)
					{
						// Start a new thread
						StartThreads(1);
					}
					else
					{
						TraceTopics.BridgeClient.verbose("NOT starting a new thread since _InUseWorkerThreads: "
							+ "{} + _JobWaitList.Count: {} <= _WorkerThreads.Count: {}", _InUseWorkerThreads, 
							_JobWaitList.Count, _WorkerThreads.Count);
					}
				}
			}
		}

		/// <summary>
		/// Inform the worker pool that the current worker thread has completed
		/// </summary>
		private void InformCompleted()
		{
			// Remove the current thread
			if (_WorkerThreads.Contains(Thread.CurrentThread))
			{
				// Both callers hold SyncRoot, so this Contains/Remove pair can't interleave with
				// StartThreads or another exiting worker.
				_WorkerThreads.Remove(Thread.CurrentThread);
			}
		}

		/// <summary>
		/// Creates the specified amount of threads.
		/// </summary>
		/// <param name="threadsCount"></param>
		private void StartThreads(int threadsCount)
		{
			// Must synchronize to ensure that the number of worker threads never exceeds the _MaxWorkerThreads value.
			// If sync'ing is not done, duplicate worker threads could be created that cause numeric overflow for
			// _InUseWorkerThreads and start up on MaxWorkerThreads bounds check
			lock (_WorkerThreads.SyncRoot)
			{
				// Once shutdown has begun, no thread starts, including one requested by a late
				// Enqueue.
				if (_ShuttingDown)
					return;

				for (int i = 0; i < threadsCount; i++)
				{
					// The count is read again on each pass; at the cap of 25 the request silently
					// starts fewer threads.
					int threadCount = _WorkerThreads.Count;

					// Don't start too many threads
					if (threadCount >= _MaxWorkerThreads)
						return;

					Thread thread =
						new Thread(new ThreadStart(ProcessQueuedItems));

					// Establish thread attributes
					thread.Name = String.Format("{0} Thread #{1}", _Name, _ThreadCounter);
					// Background threads don't keep the process alive.
					thread.IsBackground = true;
					thread.Priority = ThreadPriority.Normal;

					TraceTopics.BridgeClient.note("Starting worker thread {}, total={}, max={}", thread.Name, threadCount, _MaxWorkerThreads);

					// Start the thread
					thread.Start();

					_ThreadCounter++;

					// Add the thread to our pool
					_WorkerThreads[thread] = DateTime.Now;
				}
			}
		}

		/// <summary>
		/// Run loop dequeues and processes items.
		/// </summary>
		private void ProcessQueuedItems()
		{
			using (ScopeTrace trace = TraceTopics.BridgeClient.scope())
			{
				try
				{
					bool inUse = false;

					while (!_ShuttingDown)
					{
						// Mark the last hit in worker threads hashtable
						_WorkerThreads[Thread.CurrentThread] = DateTime.Now;

						// Dequeue the job
						TraceTopics.BridgeClient.verbose("Dequeueing job...");

						Job job = Dequeue();

						TraceTopics.BridgeClient.verbose("Dequeue returned.");

						// Mark the last hit in worker threads hashtable
						_WorkerThreads[Thread.CurrentThread] = DateTime.Now;

						// Only shutdown if more than one thread exists
						// NOTE: we must check this even if Dequeue timed out
						if (null == job && _WorkerThreads.Count > 1)
						{
							// An idle worker exits only if another thread remains, so the pool
							// keeps at least one. The count is checked again under SyncRoot
							// because two idle workers can both see a count of 2.
							lock (_WorkerThreads.SyncRoot)
							{
								// Need to check again that another thread didn't already remove this thread to avoid synch issues
								if (_WorkerThreads.Count > 1)
								{
									TraceTopics.BridgeClient.note("Worker thread shutting down.");

									// Inform worker pool that this thread has completed
									InformCompleted();
									break;
								}
							}
						}

						// Check if the job was dequeued
						if (null == job)
						{
							// The last remaining thread waits again instead of exiting.
							TraceTopics.BridgeClient.verbose("Dequeue job timed out, continuing");
							continue;
						}

						try
						{
							// inUse records whether this pass raised _InUseWorkerThreads, so the
							// finally lowers it only then.
							inUse = false;

							// Initalize the job
							if (!job.StartingJob())
							{
								// A canceled job never runs, but the finally below still fires its
								// completion event.
								TraceTopics.BridgeClient.note("Job was canceled.");
								continue;
							}

							TraceTopics.BridgeClient.note("Processing job.");

							// Mark in-use
							Interlocked.Increment(ref _InUseWorkerThreads);
							inUse = true;

							_CurrentJob = job;

							// Execute the job
							job.Execute();
						}
						catch (Exception exception)
						{
							// A job's exception ends only that job; the worker keeps looping.
							exception.GetHashCode();
						}
						finally
						{
							_CurrentJob = null;

							// Only decrement if we marked in-use
							if (inUse)
							{
								Interlocked.Decrement(ref _InUseWorkerThreads);
							}

							// Fire job completed event
							job.FireJobCompleted();
						}
					}
				}
				catch (ThreadAbortException exception)
				{
					// ResetAbort cancels the automatic rethrow, so the finally and trace scope
					// finish and the thread ends normally.
					exception.GetHashCode();

					// Don't wipe out the exception on threadpool exit
					Thread.ResetAbort();
				}
				catch (Exception exception)
				{
					TraceTopics.BridgeClient.exception(exception);
				}
				finally
				{
					// Remove current thread from worker pool
					lock (_WorkerThreads.SyncRoot)
					{
						// Every exit path unregisters the thread; a thread already removed by the
						// idle exit is skipped.
						InformCompleted();
					}
				}
			}
		}

		/// <summary>
		/// Queue the job
		/// </summary>
		/// <param name="callback">Delegate that represents the job</param>
		/// <param name="state">State object that will be supplied as
		/// parameter to the job delegate</param>
		public void QueueJob(DoWorkCallback callback, object state)
		{
			// Throws ObjectDisposedException after Dispose and NotSupportedException for a chained
			// delegate.
			ValidateNotDisposed();

			// Check that we can invoke this callback safely
			ValidateCallback(callback);

			// Construct the job
			Job job = new Job(callback, state);

			// Execute the job
			Enqueue(job);
		}

		/// <summary>
		/// Shutdown the worker pool
		/// </summary>
		/// <param name="forceAbort">Forcefully abort worker threads</param>
		/// <param name="millisecondsTimeout">Timeout value</param>
		private void Shutdown(bool forceAbort, int millisecondsTimeout)
		{
			ValidateNotDisposed();

			Thread[] workerThreadsCopy;

			// Setting the flag and taking the snapshot under SyncRoot means StartThreads can't add
			// a thread that the join below would miss.
			lock (_WorkerThreads.SyncRoot)
			{
				// Close the waiting list
				_JobWaitList.Dispose();

				// Set synchronously
				_ShuttingDown = true;

				// Signal waiters to wakeup
				_ShuttingDownEvent.Set();

				// Copy the collection out
				workerThreadsCopy = new Thread[_WorkerThreads.Count];
				// The join runs on a copy outside the lock, because exiting workers take SyncRoot
				// in their finally.
				_WorkerThreads.Keys.CopyTo(workerThreadsCopy, 0);
			}

			// Now wait for threads to exit
			int millisecondsTimeoutRemaining = millisecondsTimeout;
			DateTime startTime = DateTime.Now;
			// -1 waits without limit. Any other value is one budget shared by all joins, not a
			// per-thread limit.
			bool joinInfinite = (-1 == millisecondsTimeout);
			bool timeOutException = false;

			// With a budget of 0, as Dispose passes, each Join only tests whether the thread has
			// already ended.
			foreach (Thread thread in workerThreadsCopy)
			{
				// Check for timeout exceeded
				if (!joinInfinite && millisecondsTimeoutRemaining < 0)
				{
					timeOutException = true;
					break;
				}

				// Wait on thread
				if (!thread.Join(millisecondsTimeoutRemaining))
				{
					// We timed out, so help
					timeOutException = true;
					break;
				}

				// Adjust timeout period
				if (!joinInfinite)
				{
					TimeSpan timeSpan = (DateTime.Now - startTime);
					// For example, a budget of 1000 ms with 700 ms already spent leaves 300 ms for
					// the remaining threads.
					millisecondsTimeoutRemaining = millisecondsTimeout - (int) timeSpan.TotalMilliseconds;
				}
			}

			// Check for timeout exception
			if (timeOutException)
			{
				// Abort threads
				if (forceAbort && !Environment.HasShutdownStarted)
				{
					// Abort is skipped once the runtime is shutting down, and threads that have
					// already ended are passed over. Security and thread-state errors from Abort
					// are ignored.
					foreach (Thread thread in workerThreadsCopy)
					{
						if ((null != thread) && thread.IsAlive)
						{
							try
							{
								thread.Abort("Shutdown");
							}
							catch (System.Security.SecurityException exception)
							{
								exception.GetHashCode();
							}
							catch (ThreadStateException exception)
							{
								exception.GetHashCode();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates a new JobGroup object
		/// </summary>
		public JobGroup CreateJobGroup()
		{
			return new JobGroup(this);
		}
		#region IDisposable Interface

		/// <summary>
		/// DynamicWorkerPool Destructor handler
		/// </summary>
		~DynamicWorkerPool()
		{
			Dispose(false);
		}

		/// <summary>
		/// Dispose interface implementation
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// IDisposable.Dispose(bool) impl
		/// </summary>
		/// <param name="disposing">Indicates whether or not we are disposing
		/// because the user called Dispose vs. from finalized (because we weren't reachable
		/// anymore)</param>
		public void Dispose(bool disposing)
		{
			// This runs both for a direct call and from the finalizer. It shuts down with a zero
			// wait and forced abort, then closes the event.
			if (!_IsDisposed)
			{
				// If this is the second thread in, this is a no-op as the first thread will have done the work
				// If shutdown before, this is a no-op
				if (!_ShuttingDown)
				{
					Shutdown(true, 0);
				}

				if (null != _ShuttingDownEvent)
				{
					_ShuttingDownEvent.Close();
					_ShuttingDownEvent = null;
				}

				_WorkerThreads.Clear();

				_IsDisposed = true;

				GC.SuppressFinalize(this);
			}
		}

		private void ValidateNotDisposed()
		{
			if (_IsDisposed)
			{
				Exception exception = new ObjectDisposedException(this.GetType().ToString(), "The DynamicWorkerPool has been shutdown");

				throw exception;
			}
		}
		#endregion
	}
}
