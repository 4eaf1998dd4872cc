using System;

namespace PELMEDEX.IceLib.QualityManagement
{
    /// <summary>
    /// Defines the current state of progress for a policy.
    /// </summary>
    internal class ProgressState
    {
        /// <summary>
        /// The type of the policy.
        /// </summary>
        public ERecorderPolicyType Type
        {
            get; 
            private set;
        }
        /// <summary>
        /// The state the apply is in.
        /// </summary>
        public EPolicyApplyState State
        {
            get;
            private set;
        }
        /// <summary>
        /// The total number of ticks that apply to this operation (determinate).
        /// </summary>
        public ulong Total
        {
            get; 
            internal set;
        }
        /// <summary>
        /// The number of ticks that have completed so far (determinate).
        /// </summary>
        public ulong Progress
        {
            get; 
            internal set;
        }
        /// <summary>
        /// Timestamp that the last message was received for this policy.
        /// </summary>
        public DateTime Timestamp
        {
            get; 
            internal set;
        }

        /// <summary>
        /// Defines a new instance of ProgressState
        /// </summary>
        /// <param name="progress">The PolicyStartWatchResponse.policyProgress specifying the properties to store in this object.</param>
        public ProgressState(PolicyProgressStartWatchResponse.policyProgress progress)
        {
            // A snapshot of a start-watch entry. Type and State cannot change after construction.
            Type = progress.type;
            State = progress.state;
            Total = progress.total;
            Progress = progress.progress;
            Timestamp = progress.timestamp;
        }

        /// <summary>
        /// Defines a new instance of ProgressState
        /// </summary>
        /// <param name="state">The PolicyApplyProgressEvent specifying the properties to store in this object.</param>
        public ProgressState(PolicyApplyProgressEvent state)
        {
            // The same snapshot is built from a live progress event.
            Type = state.type;
            State = state.state;
            Total = state.total;
            Progress = state.progress;
            Timestamp = state.timestamp;
        }

        /// <summary>
        /// Compares if a and b are equal.
        /// </summary>
        /// <param name="a">First object to compare.</param>
        /// <param name="b">Second object to compare.</param>
        /// <returns>True if they are equal, false otherwise.</returns>
        public static bool operator ==(ProgressState a, ProgressState b)
        {
            // Casting to object avoids calling this operator recursively. Two nulls count as
            // equal.
            if ((object)a == null && (object)b == null)
            {
                return true;
            }
            if ((object)a == null || (object)b == null)
            {
                return false;
            }
            // Equal only when all five fields match, including Timestamp.
            return (
                a.Type == b.Type &&
                a.Timestamp == b.Timestamp &&
                a.State == b.State &&
                a.Total == b.Total &&
                a.Progress == b.Progress
            );
        }

        /// <summary>
        /// Compares if a and b are not equal.
        /// </summary>
        /// <param name="a">First object to compare.</param>
        /// <param name="b">Second object to compare.</param>
        /// <returns>True if they are not equal, false otherwise.</returns>
        public static bool operator !=(ProgressState a, ProgressState b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Compares if a is less than b.
        /// </summary>
        /// <param name="a">First object to compare.</param>
        /// <param name="b">Second object to compare.</param>
        /// <returns>True if a is less than b, false otherwise.</returns>
        public static bool operator <(ProgressState a,
                                      ProgressState b)
        {
            // Null sorts before any instance.
            if ((object)a == null && (object)b == null)
            {
                return false;
            }
            if ((object)a == null)
            {
                return true;
            }
            if ((object)b == null)
            {
                return false;
            }

            // The ordering is Type first, then Timestamp, State, Total and Progress. The first
            // field that differs decides.
            if (a.Type != b.Type)
            {
                return a.Type < b.Type;
            }
            if (a.Timestamp != b.Timestamp)
            {
                return a.Timestamp < b.Timestamp;
            }
            if (a.State != b.State)
            {
                return a.State < b.State;
            }
            if (a.Total != b.Total)
            {
                return a.Total < b.Total;
            }
            if (a.Progress != b.Progress)
            {
                return a.Progress < b.Progress;
            }
            return false;
        }

        /// <summary>
        /// Compares if a is greater than b.
        /// </summary>
        /// <param name="a">First object to compare.</param>
        /// <param name="b">Second object to compare.</param>
        /// <returns>True if a is greater than b, false otherwise.</returns>
        public static bool operator >(ProgressState a,
                                      ProgressState b)
        {
            // Null sorts before any instance, so it is never greater.
            if ((object)a == null && (object)b == null)
            {
                return false;
            }
            if ((object)a == null)
            {
                return false;
            }
            if ((object)b == null)
            {
                return true;
            }

            // The fields are compared in the same order as the < operator.
            if (a.Type != b.Type)
            {
                return a.Type > b.Type;
            }
            if (a.Timestamp != b.Timestamp)
            {
                return a.Timestamp > b.Timestamp;
            }
            if (a.State != b.State)
            {
                return a.State > b.State;
            }
            if (a.Total != b.Total)
            {
                return a.Total > b.Total;
            }
            if (a.Progress != b.Progress)
            {
                return a.Progress > b.Progress;
            }
            return false;
        }

        /// <summary>
        /// Compares if a is less than or equal to b.
        /// </summary>
        /// <param name="a">First object to compare.</param>
        /// <param name="b">Second object to compare.</param>
        /// <returns>True if a is less than or equal to b, false otherwise.</returns>
        public static bool operator <=(ProgressState a,
                                      ProgressState b)
        {
            // Two nulls count as equal, so this returns true.
            if ((object)a == null && (object)b == null)
            {
                return true;
            }
            if ((object)a == null)
            {
                return true;
            }
            if ((object)b == null)
            {
                return false;
            }

            // The fields are compared in the same order as <. The result is true when all fields
            // are equal.
            if (a.Type != b.Type)
            {
                return a.Type < b.Type;
            }
            if (a.Timestamp != b.Timestamp)
            {
                return a.Timestamp < b.Timestamp;
            }
            if (a.State != b.State)
            {
                return a.State < b.State;
            }
            if (a.Total != b.Total)
            {
                return a.Total < b.Total;
            }
            if (a.Progress != b.Progress)
            {
                return a.Progress < b.Progress;
            }
            return true;
        }

        /// <summary>
        /// Compares if a is greater than or equal to b.
        /// </summary>
        /// <param name="a">First object to compare.</param>
        /// <param name="b">Second object to compare.</param>
        /// <returns>True if a is greater than or equal to b, false otherwise.</returns>
        public static bool operator >=(ProgressState a,
                                      ProgressState b)
        {
            // Two nulls count as equal. An instance is at least as large as null.
            if ((object)a == null && (object)b == null)
            {
                return true;
            }
            if ((object)a == null)
            {
                return false;
            }
            if ((object)b == null)
            {
                return true;
            }           

            // The fields are compared in the same order as >. The result is true when all fields
            // are equal.
            if (a.Type != b.Type)
            {
                return a.Type > b.Type;
            }
            if (a.Timestamp != b.Timestamp)
            {
                return a.Timestamp > b.Timestamp;
            }
            if (a.State != b.State)
            {
                return a.State > b.State;
            }
            if (a.Total != b.Total)
            {
                return a.Total > b.Total;
            }
            if (a.Progress != b.Progress)
            {
                return a.Progress > b.Progress;
            }
            return true;
        }

        /// <summary>
        /// Compares this to another object.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>The result of comparing the two together.</returns>
        public override bool Equals(object obj)
        {
            // The check goes through == and compares values. Any other type falls back to
            // reference equality.
            if (obj is ProgressState)
            {
                return (this == obj as ProgressState);
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
