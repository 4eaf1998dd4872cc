/*
 * Hands out increasing uint ids under a lock, so concurrent callers never receive the same value.
 * Zero is never returned because NotSet uses it to mean no id.
 */
namespace PELMEDEX.IceLib.ProcessAutomation
{

    internal class SimpleIdGen
    {
        // Constructor
        public SimpleIdGen(uint startCookie)
        {
            _NextCookieId = startCookie;
        }

        // Private
        private uint _NextCookieId;

        // Defence
        private readonly object _SyncRoot = new object();  // Object to lock on to accomplish is safeness

        public uint GetNextId()
        {
            uint result;

            lock (_SyncRoot)
            {
                // A start cookie of 0 gives 1 first. After uint.MaxValue, result + 1 wraps to 0 in
                // an unchecked context, and the next call skips it to 1.
                if (_NextCookieId == 0)
                    ++_NextCookieId;
                result = _NextCookieId;

                _NextCookieId = result + 1;
            }

            return result;
        }

        public static uint NotSet
        {
            get { return 0; }
        }

    }
}
