#pragma warning disable 169, 649

using System;

namespace PELMEDEX.ThinBridge
{
  [Obsolete("Use our private instance of DynamicWorkerPool instead")]
  internal class MessageQueueWorkerPool
  {
    private static readonly object _SyncRoot = new object();

    private static DynamicWorkerPool _Instance;

    /// <summary>
    /// Lazy creation with double-checked locking so concurrent first calls make only one pool.
    /// </summary>
    public static DynamicWorkerPool Instance
    {
      get
      {
        if (_Instance == null)
        {
          lock (_SyncRoot)
          {
            if (_Instance == null)
            {
              _Instance = new DynamicWorkerPool("MessageQueue");
            }
          }
        }

        return _Instance;
      }
    }
  }
}
