namespace PELMEDEX.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// A base implementation of a circular buffer.
    /// </summary>
    /// <typeparam name="T">The type of the items stored in the buffer.</typeparam>
    public class CircularBuffer<T> : ICollection, IEnumerable
    {
        #region Readonly Fields
        /// <summary>
        /// Holds the items in a ring. Reading starts at m_ReadStartIndex and writing at
        /// m_WriteStartIndex, and m_Count tells a full buffer apart from an empty one when the two
        /// indexes are equal.
        /// </summary>
        private T[]      m_Array;
        [NonSerialized()]private  Object    m_SyncRoot;
        #endregion

        #region Instance Fields
        private int     m_ReadStartIndex;
        private int     m_WriteStartIndex;
        private int     m_Count;
        #endregion

        #region Construction
        #region ---- Public ----

        /// <summary>
        /// Initializes a new instance of the CircularBuffer class.
        /// </summary>
        /// <param name="capacity">The capacity to initially create the buffer with.</param>
        /// <exception cref="ArgumentException"><paramref name="capacity">capacity</paramref> is negative.</exception>
        public CircularBuffer(int capacity)
        {
            // Capacity must be positive: zero would make the modulo by m_Array.Length divide by
            // zero.
            Guard.ArgumentIsPositive(
                capacity,
                "capacity");

            this.m_Array = new T[capacity];
            this.m_ReadStartIndex = 0;
            this.m_WriteStartIndex = 0;
            this.m_Count = 0;
        }
        #endregion
        #endregion

        #region ICollection Interface Members
        #region Instance Members
        #region ---- Public ----
        /// <summary>
        /// Copies the elements of the <see cref="ICollection">ICollection</see> 
        /// to an Array, starting at a particular Array index.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the 
        /// destination of the elements copied from <see cref="ICollection">ICollection</see>.  
        /// The Array must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in array at which 
        /// copying begins.</param>
        /// <exception cref="ArgumentNullException"><paramref name="array">array</paramref> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index">index</paramref> is less than zero.</exception>
        /// <exception cref="ArgumentException"><paramref name="array">array</paramref> is multidimensional. -or-
        /// The number of elements in the source <see cref="ICollection">ICollection</see> is 
        /// greater than the available space from index to the end of the destination array.</exception>
        public virtual void CopyTo(Array array, int index)
        {
            Guard.CanUseCopyTo(
                array,
                index,
                this.Count);

            for (int i = 0; i < this.Count; ++i)
            {
                // Copies in read order, wrapping with the modulo, without taking anything out of
                // the buffer.
                array.SetValue(this.m_Array[(m_ReadStartIndex + i) % m_Array.Length], index + i);
            }
        }

        /// <summary>
        /// Gets the number of elements actually contained in the <see cref="ICollection">ICollection</see>.
        /// </summary>
        public virtual Int32 Count
        {
            get
            {
                return this.m_Count;
            }
        }

        ///<summary>
        /// Gets the space available in the buffer.  Each item is stored as a single position.
        ///</summary>
        public virtual int SpaceAvailable
        {
            get
            {
                return Capacity - Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether access to the <see cref="ICollection">ICollection</see> is synchronized (thread-safe).
        /// </summary>
        public virtual Boolean IsSynchronized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the <see cref="ICollection">ICollection</see>.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                // CompareExchange publishes only the first object created, so racing threads all
                // end up locking on the same instance.
                if (m_SyncRoot == null)
                {
                    // create new object for sync lock and attempt to make the reference the syncroot if another
                    // thread has not already done so.
                    System.Threading.Interlocked.CompareExchange(
                        ref this.m_SyncRoot,
                        new object(),
                        null);
                }
                return m_SyncRoot;
            }
        }

        ///<summary>
        /// The capacity the buffer is created with.
        ///</summary>
        public int Capacity
        {
            get
            {
                return m_Array.Length;
            }
        }
        #endregion
        #endregion
        #endregion

        #region IEnumerable Members
        #region Instance Members
        #region ---- Public ----
        /// <summary>
        /// Returns an enumerator that reads the elements out of the buffer until it is empty.
        /// </summary>
        /// <returns>An enumerator for the elements of the collection.</returns>
        public IEnumerator GetEnumerator()
        {
            // Enumerating consumes the buffer: each item is read and removed, so a second
            // enumeration yields nothing. On the blocking subclass each Read takes the lock.
            while (Count > 0)
            {
                yield return Read();
            }
        }
        #endregion
        #endregion
        #endregion

        #region Instance Methods
        #region ---- Public ----
        /// <summary>
        /// Write <paramref name="item"/> into <see cref="CircularBuffer"/>.
        /// </summary>
        /// <param name="item">The item to write in.</param>
        /// <exception cref="ArgumentOutOfRangeException">The buffer is full.</exception>
        public void Write(T item)
        {
            Write(new T[] { item });
        }

        /// <summary>
        /// Write <paramref name="buffer"/> into <see cref="CircularBuffer"/>
        /// </summary>
        /// <param name="buffer">The buffer containing the data to write.</param>
        /// <exception cref="ArgumentNullException">Can be thrown if <paramref name="buffer"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if buffer has a length greater than the available space.</exception>
        public virtual void Write(T[] buffer)
        {
            Guard.ArgumentNotNull(
                buffer,
                "buffer");

            // A write that doesn't fit is rejected here with ArgumentOutOfRangeException, before
            // any item is copied, so a failed write leaves the buffer unchanged.
            Guard.ArgumentInRange(
                buffer.Length,
                "buffer",
                0,
                Capacity - Count);

            int lastBuffer = buffer.Length + m_Count;

            bool doesFit = lastBuffer <= m_Array.Length;
            if (!doesFit)
            {
                throw Error.BufferFull();
            }

            // Example: capacity 8, write index 6, 5 items. Two go into slots 6 and 7, three go
            // into slots 0 to 2, and the write index becomes 3.
            bool doesNotWrap = m_WriteStartIndex + buffer.Length <= m_Array.Length;
            if (doesNotWrap)
            {
                Array.Copy(buffer, 0, m_Array, m_WriteStartIndex, buffer.Length);
            }
            else
            {
                int numWrite1 = m_Array.Length - m_WriteStartIndex;
                Array.Copy(buffer, 0, m_Array, m_WriteStartIndex, numWrite1);
                Array.Copy(buffer, numWrite1, m_Array, 0, buffer.Length - numWrite1);
            }

            m_Count += buffer.Length;
            m_WriteStartIndex = (m_WriteStartIndex + buffer.Length) % m_Array.Length;
        }

        /// <summary>
        /// Read the next available item.
        /// </summary>
        /// <returns>The next item in the buffer.</returns>
        /// <exception cref="ArgumentOutOfRangeException">The buffer is empty.</exception>
        public T Read()
        {
            return Read(1)[0];
        }

        /// <summary>
        /// Read the specified number of items from <see cref="CircularBuffer"/>
        /// </summary>
        /// <param name="count">The number of items to read out.</param>
        /// <returns>The data read from the buffer.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="count">count</paramref> is out of range.</exception>
        public virtual T[] Read(int count)
        {
            Guard.ArgumentInRange(
                count,
                "count",
                0,
                Count);
            
            // This array is discarded when count is 0, so a zero read returns an empty array and
            // leaves the buffer untouched.
            T[] result = new T[count];
            if (count == 0)
            {
                return new T[0];
            }

            // Uses < rather than <=, so a read that ends exactly at the array's end takes the else
            // branch, with a second copy of length 0.
            bool doesNotWrap = m_ReadStartIndex + count < m_Array.Length;
            if (doesNotWrap)
            {
                Array.Copy(m_Array, m_ReadStartIndex, result, 0, count);
            }
            else
            {
                int numRead1 = m_Array.Length - m_ReadStartIndex;
                Array.Copy(m_Array, m_ReadStartIndex, result, 0, numRead1);
                int numRead2 = count - numRead1;
                Array.Copy(m_Array, 0, result, numRead1, numRead2);
            }

            for (int i = 0; i < count; ++i)
            {
                // Clears the slots that were read so the buffer holds no references to read items
                // and the garbage collector can reclaim them.
                m_Array[(m_ReadStartIndex + i) % m_Array.Length] = default(T);
            }

            m_ReadStartIndex = (m_ReadStartIndex + count) % m_Array.Length;
            m_Count -= count;
            return result;
        }

        #endregion
        #endregion
    }

    /// <summary>
    /// Blocking version of the <see cref="CircularBuffer{T}">CircularBuffer{T}</see>.  The buffer waits until
    /// space is available or data is ready when writing or reading.
    /// </summary>
    /// <typeparam name="T">The type of circular buffer to create.</typeparam>
    public class BlockingCircularBuffer<T> :
        CircularBuffer<T>
    {
        #region Construction
        #region ---- Public ----

        /// <summary>
        /// Initializes a new instance of the BlockingCircularBuffer class.
        /// </summary>
        /// <param name="capacity">The capacity to initially create the buffer with.</param>
        /// <exception cref="ArgumentException"><paramref name="capacity">capacity</paramref> is negative.</exception>
        public BlockingCircularBuffer(int capacity) : base(capacity) { }
        #endregion
        #endregion

        #region CircularBuffer<T> Implementation
        #region Instance Members
        #region ---- Public ----
        /// <summary>
        /// Copies the elements of the <see cref="ICollection">ICollection</see> 
        /// to an Array, starting at a particular Array index.  Access to the collection
        /// is thread-safe and will block until the elements are read.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the 
        /// destination of the elements copied from <see cref="ICollection">ICollection</see>.  
        /// The Array must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in array at which 
        /// copying begins.</param>
        /// <exception cref="ArgumentNullException"><paramref name="array">array</paramref> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="index">index</paramref> is less than zero.</exception>
        /// <exception cref="ArgumentException"><paramref name="array">array</paramref> is multidimensional. -or-
        /// The number of elements in the source <see cref="ICollection">ICollection</see> is 
        /// greater than the available space from index to the end of the destination array.</exception>
        public override void CopyTo(Array array, int index)
        {
            lock (SyncRoot)
            {
                base.CopyTo(
                    array,
                    index);
            }
        }

        /// <summary>
        /// Gets a value indicating whether access to the <see cref="ICollection">ICollection</see> is synchronized (thread-safe).
        /// </summary>
        public override Boolean IsSynchronized
        {
            get
            {
                return true;
            }
        }
        #endregion
        #endregion
        #endregion

        #region Blocking Circular Buffer Members
        #region Instance Members
        #region ---- Public ----
        /// <summary>
        /// Read the specified number of items from <see cref="CircularBuffer"/>.
        /// This method will block if there are less than <paramref name="count"/>
        /// items remaining.
        /// </summary>
        /// <param name="count">The number of items to read out.</param>
        /// <returns>The data read from the buffer.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="count">count</paramref> is out of range.</exception>
        public override T[] Read(int count)
        {
            // The bound is Capacity rather than Count, so a caller can wait for items that haven't
            // been written yet; a count above Capacity could never be satisfied.
            Guard.ArgumentInRange(
                count,
                "count",
                0,
                this.Capacity);

            T[] result = null;
            while (true)
            {
                lock (this.SyncRoot)
                {
                    if (Count < count)
                    {
                        // Wait releases the lock until a Pulse arrives. The loop checks the count
                        // again afterwards because PulseAll wakes every waiter.
                        System.Threading.Monitor.Wait(this.SyncRoot);
                        continue;
                    }

                    result = base.Read(count);
                    // PulseAll wakes writers waiting for space as well as other readers, since all
                    // of them wait on the same monitor.
                    System.Threading.Monitor.PulseAll(this.SyncRoot);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Write <paramref name="buffer"/> into <see cref="CircularBuffer"/>.  This method blocks
        /// until enough space is available in the buffer.
        /// </summary>
        /// <param name="buffer">The buffer containing the data to write.</param>
        /// <exception cref="ArgumentNullException">Can be thrown if <paramref name="buffer"/> is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if buffer has a length greater than the capacity.</exception>
        public override void Write(T[] buffer)
        {
            Guard.ArgumentNotNull(
                buffer,
                "buffer");

            // Checks against Capacity, not free space, so a write blocks until room is made
            // instead of failing.
            Guard.ArgumentInRange(
                buffer.Length,
                "buffer",
                0,
                this.Capacity);

            while (true)
            {
                lock (this.SyncRoot)
                {
                    if (this.SpaceAvailable < buffer.Length)
                    {
                        // Waits until a reader frees enough space; the whole buffer is written at
                        // once after the wait, never in part.
                        System.Threading.Monitor.Wait(this.SyncRoot);
                        continue;
                    }

                    base.Write(buffer);
                    System.Threading.Monitor.PulseAll(this.SyncRoot);
                    break;
                }
            }
        }
        #endregion
        #endregion
        #endregion
    }

    /// <summary>
    /// A byte-oriented version of the <see cref="BlockingCircularBuffer{T}">BlockingCircularBuffer{T}</see>.
    /// </summary>
    public class BlockingCircularBuffer : BlockingCircularBuffer<byte>
    {
        #region Construction
        #region ---- Public ----

        /// <summary>
        /// Initializes a new instance of the BlockingCircularBuffer class.
        /// </summary>
        /// <param name="capacity">The capacity to initially create the buffer with.</param>
        /// <exception cref="ArgumentException"><paramref name="capacity">capacity</paramref> is negative.</exception>
        public BlockingCircularBuffer(int capacity) : base(capacity) { }
        #endregion
        #endregion
    }
    
    /// <summary>
    /// A byte-oriented version of the <see cref="CircularBuffer{T}">CircularBuffer{T}</see>.
    /// </summary>
    public class CircularBuffer : CircularBuffer<byte>
    {
        #region Construction
        #region ---- Public ----

        /// <summary>
        /// Initializes a new instance of the CircularBuffer class.
        /// </summary>
        /// <param name="capacity">The capacity to initially create the buffer with.</param>
        /// <exception cref="ArgumentException"><paramref name="capacity">capacity</paramref> is negative.</exception>
        public CircularBuffer(int capacity) : base(capacity) { }
        #endregion
        #endregion
    }
}
