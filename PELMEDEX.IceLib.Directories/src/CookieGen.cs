namespace PELMEDEX.IceLib.Directories
{
	/// <summary>
	/// Generates cookie Ids for StartWatch requests.
	/// </summary>
    class CookieGen
    {
		private uint _NextCookieId;
		private readonly object _SyncRoot = new object();
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="startCookie">The beginning of the range for the cookie Id.</param>
		public CookieGen(uint startCookie)
		{
			_NextCookieId = startCookie;
		}

		/// <summary>
		/// GetNextCookie
		/// </summary>
		/// <returns></returns>
		public uint GetNextCookie()
		{
			uint cookieId = 0;
			lock (_SyncRoot)
			{
				// Zero is reserved for NotSet, so after wrapping past uint.MaxValue the counter
				// restarts at 1 and 0 is never handed out.
				if (_NextCookieId == NotSet)
				{
					_NextCookieId = 1;
				}
				cookieId = _NextCookieId;
				// The increment happens inside the lock, so concurrent callers never receive the
				// same id before the counter wraps.
				_NextCookieId = cookieId + 1;
			}
			return cookieId;
		}

		/// <summary>
		/// The value use for a cookie ported that has not been set.
		/// </summary>
		public static uint NotSet { get { return 0; } }
    }
}
