/*
 * Keeps one process-wide cache of session manager clusters, keyed case-insensitively by host, and
 * stores it as XML in a file under the application data folder. GetClusterForHostKey checks the
 * in-memory cache first and reloads the whole file only on a miss. SetClusterForHostKey merges the
 * location mappings of any earlier entry into the new cluster and rewrites the file when the
 * cluster changed. A one-time migration reads an older, encrypted copy from isolated storage and
 * writes it out as that file. All static state sits behind one ReaderWriterLock: the load methods
 * upgrade to a writer lock and then downgrade, so they can run inside a reader or writer lock held
 * by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using System.Xml;
using System.Xml.Serialization;

using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Connection.Internal
{

	/// <summary>
	/// Contains an array of session manager clusters.
	/// Serialization matches I3 interface config file.
	/// </summary>
	[XmlRoot("SessionManagerClusterCache")]
	public class SessionManagerClusterCache
	{
		#region Public Properties

		/// <summary>
		/// The session manager clusters.
		/// </summary>
		[XmlArrayItem("SessionManagerCluster", typeof(SessionManagerCluster))]
		[XmlArray("SessionManagerClusters")]
		public SessionManagerCluster[] SessionManagerClusters
		{
			get
			{
				// Returns a fresh copy of the values on each call, in dictionary enumeration
				// order, so callers cannot change the cache through the array.
				SessionManagerCluster[] sessionManagerClusters = new SessionManagerCluster[_SessionManagerClusters.Values.Count];
				_SessionManagerClusters.Values.CopyTo(sessionManagerClusters, 0);
				return sessionManagerClusters;
			}
			set
			{
				// XmlSerializer uses this setter to rebuild the dictionary. Two clusters whose
				// HostKey differs only in case throw from Dictionary.Add, because the comparer
				// ignores case.
				_SessionManagerClusters.Clear();
				foreach (SessionManagerCluster sessionManagerCluster in value)
				{
					_SessionManagerClusters.Add(sessionManagerCluster.HostKey, sessionManagerCluster);
				}
			}
		}

		#endregion

		#region Internal Static Methods

		/// <summary>
		/// Migrates the session manager cluster cache from isolated storage to the global cache file in the application data
		/// folder. The migration is skipped if the global cache file already exists or if FIPS is enabled.
		/// </summary>
		internal static void TryPerformMigration()
		{
			// The file's existence marks the migration as done. SaveToGlobalCache creates it, so
			// the migration runs only while the file is absent.
			if (File.Exists(_MigratedCacheFullPath))
			{
				TraceTopics.Session.status("Session Manager Clusters have already been migrated, no migration necessary.");
			}
			else if (IceLib.Internal.EnvironmentUtilities.IsFipsEnabled)
			{
				TraceTopics.Session.status("FIPS is enabled, cannot perform migration.");
			}
			else
			{
				TraceTopics.Session.status("Session Manager Clusters have not been migrated, and FIPS is not enabled, performing migration.");
				// Reads the isolated-storage copy, which leaves an empty cache on any read error,
				// and then writes that result to the global file.
				TryPerformMigrationImpl();
			}
		}

		private static void TryPerformMigrationImpl()
		{
			// The load must come first because SaveToGlobalCache writes whatever _Cache holds when
			// it runs.
			LoadFromIsolatedStorage();
			SaveToGlobalCache();
		}

		/// <summary>
		/// Returns a list of session manager instances for a host key. Searches within the
		/// global cache file (by calling LoadFromGlobalCache()) only if there is nothing
		/// in the instance cache.
		/// </summary>
		internal static SessionManagerCluster GetClusterForHostKey(string hostKey)
		{
			using (TraceTopics.Session.scope())
			{
				SessionManagerCluster instances = null;

				bool locked = false;

				try
				{
					// A thread that already holds the writer lock skips the reader lock. The flag
					// records whether this call must release a lock it took itself.
					if (!_Lock.IsWriterLockHeld)
					{
						_Lock.AcquireReaderLock(Timeout.Infinite);

						locked = true;
					}

					TraceTopics.Session.note("Searching for cluster for host key {}", hostKey);

					// The lookup ignores case through the dictionary's comparer. When _Cache is
					// null the lookup is skipped and treated as a miss.
					if (_Cache != null && _Cache._SessionManagerClusters.TryGetValue(hostKey, out instances))
					{
						TraceTopics.Session.verbose("Found cached cluster for host key {}.", hostKey);
					}
					else
					{
						TraceTopics.Session.verbose("No cluster found for host key {}. Reading the persisted cluster file.", hostKey);

						// Replaces _Cache wholesale with the file's contents, or with an empty
						// cache if the file is missing or unreadable, so every miss costs one file
						// read.
						LoadFromGlobalCache();

						// Now search again after loading from the cache.
						if (_Cache != null && _Cache._SessionManagerClusters.TryGetValue(hostKey, out instances))
						{
							TraceTopics.Session.verbose("Found cached cluster for host key {}.", hostKey);
						}
						else
						{
							TraceTopics.Session.verbose("No cluster found for host key {}.", hostKey);
						}
					}


				}
				finally
				{
					// LoadFromGlobalCache upgrades and downgrades the lock, which restores the
					// reader lock, so the reader lock is still held here and can be released.
					if (locked && _Lock.IsReaderLockHeld)
					{
						_Lock.ReleaseReaderLock();
					}
				}

				// Null when the host is in neither the memory cache nor the file.
				return instances;
			}
		}

		/// <summary>
		/// Gets the clusters for a specified host endpoint.
		/// </summary>
		internal static SessionManagerCluster GetClusterForHostKey(HostSettings hostSettings)
		{
			using (TraceTopics.Session.scope())
			{
				// Skips the cache entirely and hands back an empty cluster, so the caller connects
				// only to the host it specified.
				if (hostSettings.IgnoreAlternateServerList)
				{
					TraceTopics.Session.verbose("Ignoring alternate hosts, using specified host: {}", hostSettings.HostEndpoint);
					return new SessionManagerCluster();
				}

				// The key is the host name alone, so two endpoints on the same host but different
				// ports share one cluster.
				SessionManagerCluster cluster = GetClusterForHostKey(hostSettings.HostEndpoint.Host);
				// This overload never returns null; a miss becomes an empty cluster.
				if (cluster == null)
				{
					TraceTopics.Session.verbose("Alternate hosts not found, using specified host: {}", hostSettings.HostEndpoint);
					return new SessionManagerCluster();
				}

				return cluster;
			}
		}

		/// <summary>
		/// Sets the current list of session manager instances.
		/// </summary>
		internal static bool SetClusterForHostKey(SessionManagerCluster cluster)
		{
			using (TraceTopics.Session.scope())
			{
				try
				{
					// The writer lock covers the load, the merge and the save, so no reader sees a
					// half-merged entry.
					_Lock.AcquireWriterLock(Timeout.Infinite);

					// Loads the file on first use so that saving this cluster does not overwrite
					// entries already in the file.
					if (_Cache == null)
					{
						LoadFromGlobalCache();
					}

					// Still null only if the file deserialized to something other than a cache.
					if (_Cache == null)
					{
						_Cache = new SessionManagerClusterCache();
					}

					SessionManagerCluster previousCluster;
					// When the host already had a cluster, its mappings are merged into the
					// incoming one. Example: previous user mappings A and B plus new A' and C give
					// A', B, C, sorted by MappedId regardless of case.
					if (_Cache._SessionManagerClusters.TryGetValue(cluster.HostKey, out previousCluster))
					{
						// Update the user and station mappings to persist until they are actually exipred by the server - worst case needed to add an extra connection
						_Cache._SessionManagerClusters.Remove(previousCluster.HostKey);

						// Remember mappings that still exist in the new cluster or haven't expired yet
						SortedList<string, LocationMapping> mappings = new SortedList<string, LocationMapping>(StringComparer.OrdinalIgnoreCase);
						foreach (LocationMapping m in previousCluster.UserLocationMappings)
						{
							// A MappedId that appears twice, or twice differing only in case, in
							// the previous list throws from SortedList.Add.
							mappings.Add(m.MappedId, m);
						}

						foreach (LocationMapping m in cluster.UserLocationMappings)
						{
							LocationMapping oldMapping;
							// When the same MappedId appears in both lists, the incoming mapping
							// replaces the old one.
							if (mappings.TryGetValue(m.MappedId, out oldMapping))
							{
								mappings.Remove(m.MappedId);
							}

							mappings.Add(m.MappedId, m);
						}

						// Changes the caller's cluster object in place, so the merged mappings are
						// what gets cached, saved and compared.
						cluster.UserLocationMappings = new List<LocationMapping>(mappings.Values).ToArray();

						mappings.Clear();
						foreach (LocationMapping m in previousCluster.StationLocationMappings)
						{
							mappings.Add(m.MappedId, m);
						}

						foreach (LocationMapping m in cluster.StationLocationMappings)
						{
							LocationMapping oldMapping;
							if (mappings.TryGetValue(m.MappedId, out oldMapping))
							{
								mappings.Remove(m.MappedId);
							}

							mappings.Add(m.MappedId, m);
						}

						cluster.StationLocationMappings = new List<LocationMapping>(mappings.Values).ToArray();
					}

					// Safe to Add because any earlier entry with this key was removed above.
					_Cache._SessionManagerClusters.Add(cluster.HostKey, cluster);

					// Compares the merged cluster with the earlier one. The method writes the file
					// and returns true only for a new or changed cluster, and returns false
					// otherwise.
					if (previousCluster == null || !previousCluster.Equals(cluster))
					{
						SaveToGlobalCache();
						return true;
					}
				}
				finally
				{
					// Released in finally so an exception during the load or merge cannot leave
					// other threads waiting on the lock.
					if (_Lock.IsWriterLockHeld)
					{
						_Lock.ReleaseWriterLock();
					}
				}

				return false;
			}
		}
		#endregion

		#region Private Static Methods

		/// <summary>
		/// Thread safe, no need to lock with _Lock.
		/// </summary>
		private static void LoadFromIsolatedStorage()
		{
			// Starts with an empty cache so that any exception caught below leaves an empty cache
			// rather than a stale one.
			SessionManagerClusterCache newCache = new SessionManagerClusterCache();

			using (TraceTopics.Session.scope())
			{
				// The cookie records the lock state before the upgrade, so the downgrade in
				// finally returns the thread to exactly that state.
				LockCookie cookie = new LockCookie();

				try
				{
					TraceTopics.Session.status("fileName='{}'", _CacheFilename);

					//
					// Upgrade to a writer lock.
					//

					cookie = _Lock.UpgradeToWriterLock(Timeout.Infinite);

					//
					// Open the file if it exists. FileMode.Open will throw an exception if it does not
					// exists and it is caught in the exception handler below.
					//

					AesCryptoServiceProvider aesCrypto = new AesCryptoServiceProvider { Padding = PaddingMode.PKCS7 };

					TraceTopics.Session.verbose("Retrieving isolated storage.");

					IsolatedStorageFile storageFile = IsolatedStorageUtilities.RetrieveIsolatedStorage();

					TraceTopics.Session.verbose("Accessing isolated storage via filestream.");

					// The stream holds a binary-serialized byte[][] first, then AES-encrypted XML
					// of the cache. The CryptoStream below reads from the point where the matrix
					// ends.
					using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(_CacheFilename, FileMode.Open, FileAccess.Read, storageFile))
					{
						if (fileStream.Length > 0)
						{
							BinaryFormatter binaryFormatter = new BinaryFormatter();
							// The binder limits deserialization to the two byte-array types that
							// make up the matrix.
							binaryFormatter.Binder = new ByteMatrixBinder();

							byte[][] matrix = (byte[][])binaryFormatter.Deserialize(fileStream);

							// Element 0 is the protected AES key and element 1 the protected IV.
							// Both are unprotected with CurrentUser scope, so only the Windows
							// user who wrote them can read them.
							aesCrypto.Key = ProtectedData.Unprotect(matrix[0], null, DataProtectionScope.CurrentUser);
							aesCrypto.IV = ProtectedData.Unprotect(matrix[1], null, DataProtectionScope.CurrentUser);

							TraceTopics.Session.verbose("Creating cryptostream for deserialization.");

							using (CryptoStream cryptostream = new CryptoStream(fileStream, aesCrypto.CreateDecryptor(), CryptoStreamMode.Read))
							{
								SessionManagerClusterCacheSerializer deserializer = new SessionManagerClusterCacheSerializer();
								// A result of another type turns into null through the as cast,
								// and the null check after the lock handles that.
								newCache = deserializer.Deserialize(cryptostream) as SessionManagerClusterCache;
							}

							TraceTopics.Session.verbose("Done deserializing cryptostream.");
						}
					}

					TraceTopics.Session.verbose("Done accessing isolated storage via filestream.");
				}
				catch (FileNotFoundException fnfe)
				{
					TraceTopics.Session.status("Ignoring IO FileNotFoundException - no alternate endpoints returned, Message={}", fnfe.Message);
				}
				catch (IOException ioe)
				{
					TraceTopics.Session.status("Ignoring IO IOException - no alternate endpoints returned, Message={}", ioe.Message);
				}
				catch (XmlException xe)
				{
					TraceTopics.Session.exception(xe, "Ignoring XML exception - no alternate endpoints returned");
				}
				catch (SerializationException se)
				{
					TraceTopics.Session.exception(se, "Ignoring Serialization exception - no alternate endpoints returned");
				}
				catch (CryptographicException ce)
				{
					TraceTopics.Session.exception(ce, "Ignoring Crypto exception - no alternate endpoints returned");
				}
				catch (IsolatedStorageException ise)
				{
					TraceTopics.Session.warning("Ignoring IsolatedStorageException - no alternate endpoints returned - Message={}", ise.Message);
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "Ignoring System Exception - no alternate endpoints returned.");
				}
				finally
				{
					if (_Lock.IsWriterLockHeld)
					{
						_Lock.DowngradeFromWriterLock(ref cookie);
					}
				}
			}

			// Replaces the whole cache, dropping any entries held only in memory.
			_Cache = newCache;

			if (_Cache != null)
			{
				_Cache.TraceState();
			}
		}

		private static void LoadFromGlobalCache()
		{
			SessionManagerClusterCache newCache = new SessionManagerClusterCache();

			using (TraceTopics.Session.scope())
			{
				LockCookie cookie = new LockCookie();

				try
				{
					TraceTopics.Session.status("fileName='{}'", _MigratedCacheFilename);

					//
					// Upgrade to a writer lock.
					//
					cookie = _Lock.UpgradeToWriterLock(Timeout.Infinite);

					//
					// Open the file if it exists. File.OpenRead will throw an exception if it does not
					// exists and it is caught in the exception handler below.
					//
					using (FileStream fileStream = File.OpenRead(_MigratedCacheFullPath))
					{
						// An empty file gives an empty cache rather than a deserialization error.
						if (fileStream.Length > 0)
						{
							SessionManagerClusterCacheSerializer deserializer = new SessionManagerClusterCacheSerializer();
							newCache = deserializer.Deserialize(fileStream) as SessionManagerClusterCache;
						}
					}

					TraceTopics.Session.verbose("Done accessing isolated storage via filestream.");
				}
				catch (FileNotFoundException fnfe)
				{
					TraceTopics.Session.status("Ignoring IO FileNotFoundException - no alternate endpoints returned, Message={}", fnfe.Message);
				}
				catch (IOException ioe)
				{
					TraceTopics.Session.status("Ignoring IO IOException - no alternate endpoints returned, Message={}", ioe.Message);
				}
				catch (XmlException xe)
				{
					TraceTopics.Session.exception(xe, "Ignoring XML exception - no alternate endpoints returned");
				}
				catch (SerializationException se)
				{
					TraceTopics.Session.exception(se, "Ignoring Serialization exception - no alternate endpoints returned");
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "Ignoring System Exception - no alternate endpoints returned.");
				}
				finally
				{
					if (_Lock.IsWriterLockHeld)
					{
						_Lock.DowngradeFromWriterLock(ref cookie);
					}
				}
			}

			_Cache = newCache;

			if (_Cache != null)
			{
				_Cache.TraceState();
			}
		}

		/// <summary>
		/// Saves the contents of the cache to the global cache file.
		/// </summary>
		private static void SaveToGlobalCache()
		{
			// Takes the reference once so the whole write uses one consistent cache object.
			SessionManagerClusterCache cache = _Cache;

			bool locked = false;

			try
			{
				// SetClusterForHostKey calls this while holding the writer lock, so a reader lock
				// is taken only when this thread holds no writer lock.
				if (!_Lock.IsWriterLockHeld)
				{
					_Lock.AcquireReaderLock(Timeout.Infinite);
					locked = true;
				}

				try
				{
					TraceTopics.Session.status("fileName='{}'", _MigratedCacheFilename);

					// FileMode.Create truncates an existing file, so each save replaces the whole
					// file.
					using (FileStream fileStream = File.Open(_MigratedCacheFullPath, FileMode.Create, FileAccess.ReadWrite))
					{
						SessionManagerClusterCacheSerializer deserializer = new SessionManagerClusterCacheSerializer();
						// Errors are traced and swallowed, so the caller's true return value does
						// not confirm that the file was written.
						deserializer.Serialize(fileStream, cache);
					}
				}
				catch (SerializationException se)
				{
					TraceTopics.Session.exception(se, "Ignoring Serialization exception");
				}
				catch (IOException ioe)
				{
					TraceTopics.Session.warning("Ignoring IO IOException (file is locked or unable to be shared) - Message={}", ioe.Message);
				}
				catch (XmlException xe)
				{
					TraceTopics.Session.exception(xe, "Ignoring XML exception");
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, "Ignoring System Exception");
				}
			}
			finally
			{
				if (locked && _Lock.IsReaderLockHeld)
				{
					_Lock.ReleaseReaderLock();
				}
			}
		}

		#endregion

		#region Internal Methods

		internal void TraceState()
		{
			using (TraceTopics.Session.scope())
			{
				TraceTopics.Session.status("Session Manager Cluster Cache: {}", ToString());
			}
		}

		#endregion

		#region Public Methods

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			// The property always returns an array, and every access copies the values again.
			if (SessionManagerClusters != null)
			{
				foreach (SessionManagerCluster cluster in SessionManagerClusters)
				{
					sb.Append(cluster);
					sb.Append(" ");
				}
			}

			return sb.ToString();
		}
		#endregion

		#region Private Fields

		/// <summary>
		/// The file name used inside isolated storage; it is read only during migration.
		/// </summary>
		private const string _CacheFilename = "IceLib.I3SessionManagerClusters";
		/// <summary>
		/// Appears only in trace messages; the actual path is _MigratedCacheFullPath.
		/// </summary>
		private const string _MigratedCacheFilename = "SessionManagerClusters";

		/// <summary>
		/// One lock guards _Cache, the contents of both files and every instance's dictionary
		/// reached through _Cache.
		/// </summary>
		private static readonly ReaderWriterLock _Lock = new ReaderWriterLock();
		/// <summary>
		/// Null until the first load or set; each load replaces it as a whole.
		/// </summary>
		private static SessionManagerClusterCache _Cache;

		/// <summary>
		/// Host keys ignore case, so two hosts differing only in case share one entry.
		/// </summary>
		private readonly Dictionary<string, SessionManagerCluster> _SessionManagerClusters
			= new Dictionary<string, SessionManagerCluster>(StringComparer.OrdinalIgnoreCase);

		private static readonly string _MigratedCacheFullPath
			= Path.Combine(PathUtilities.GetApplicationDataPath(), "Contoso Systems\\SessionManagerClusters");

		#endregion

		#region Private Types

		/// <summary>
		/// Restricts binary deserialization to the byte arrays holding the protected key and IV.
		/// </summary>
		private sealed class ByteMatrixBinder : SerializationBinder
		{
			/// <summary>
			/// Checks only the type name and ignores the assembly name. Any other type throws
			/// SerializationException, which LoadFromIsolatedStorage catches, leaving an empty
			/// cache.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(byte[][]).FullName || typeName == typeof(byte[]).FullName)
				{
					return Type.GetType(typeName);
				}

				throw new SerializationException("Unexpected type in session manager cluster cache: " + typeName);
			}
		}

		#endregion
	}
}
