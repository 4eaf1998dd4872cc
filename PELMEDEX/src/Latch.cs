namespace PELMEDEX
{
    /// <summary>
    /// Represents a thread-unsafe latch that is used internally for many "Please leave me alone, I started this operation" type of operations.
    /// </summary>
    public class Latch
    {
        /// <summary>
        /// This is a counter rather than a bool, so nested latching stays latched until every
        /// Increment has a matching Decrement.
        /// </summary>
        private int m_Count;

        /// <summary>
        /// Gets whether or not the latch is toggled-on.
        /// </summary>
        public bool IsLatched
        {
            // The latch counts as on only while the count is above zero.
            get { return m_Count > 0; }
        }

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        public Latch()
        {
        }

        public void Increment()
        {
            ++m_Count;
        }

        public void Decrement()
        {
            --m_Count;
        }

        public void RunInsideLatch(VoidEventHandler handler)
        {
            // The handler runs while the latch is held, so RunLatchedOperation calls made from
            // inside it are skipped.
            this.Increment();
            try
            {
                if (handler != null)
                    handler();
            }
            finally
            {
                this.Decrement();
            }
        }

        public void RunLatchedOperation(VoidEventHandler handler)
        {
            // While the latch is held, the operation is silently skipped rather than queued.
            if (this.IsLatched)
                return;

            if (handler != null)
                handler();
        }
    }
}
