/*
 * Holds the changeable properties of one status message and works out its icon, while
 * StatusMessageDetails gives a read-only view of it through GetWrapperObject. GetIcon picks the
 * icon source from the session manager version: at 4.0 or later it reads the on-disk file cache
 * and queues a server download through PeopleManager, and below that it searches the install
 * directory and then the configured icon path. Either way it falls back to a stock icon.
 * HelperMergeDiff copies a fresher snapshot into this instance and returns the properties that
 * changed. Finished downloads come back through IconDownloadedAction, which swaps in the new icon
 * and notifies the parent list cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.People
{
	internal class StatusMessageDetailsCache : IWatchedObjectHelper<StatusMessageDetails, StatusMessageProperty>
	{
		public static readonly Icon DefaultAvailableIcon = Resources.Icon_Available;
		public static readonly Icon DefaultUnavailableIcon = Resources.Icon_Unavailable;
		/// <summary>
		/// LoadLocalIcon tries these in order, each placed between the install path and the icon's
		/// file name, e.g. "C:\App" + "\Resources\" + "away.ico", then "C:\App\away.ico".
		/// </summary>
		private static readonly string[] _IconSubDirectories = new[] { @"\Resources\", @"\" };

		#region Perishable Status Message Properties

		public bool IsValid { get; set; }
		public string Key { get; set; }
		public string Text { get; set; }
		public string IconFileName { get; set; }
		/// <summary>
		/// DownloadIcon compares this hash byte by byte with the hash of the cached file to decide
		/// whether a forced download is needed.
		/// </summary>
		public byte[] IconMd5Hash { get; set; }
		public string GroupTag { get; set; }
		public bool CanHaveDate { get; set; }
		public bool CanHaveTime { get; set; }
		public bool IsDNDStatus { get; set; }
		public bool IsSelectableStatus { get; set; }
		public bool IsPersistentStatus { get; set; }
		public bool IsForwardStatus { get; set; }
		public bool IsACWStatus { get; set; }
		public bool IsACDStatus { get; set; }
		public bool IsAllowFollowUpStatus { get; set; }
		public bool IsDeleted { get; set; }
		public int Id { get; set; }

		#endregion Perishable Status Message Properties

		/// <summary>
		/// Once non-null, every later GetIcon call returns it unchanged until IconDownloadedAction
		/// replaces it with a downloaded icon.
		/// </summary>
		private Icon _CachedIcon;
		private readonly PeopleManager _PeopleManager;
		private readonly StatusMessageListCache _ListCacheParent;
		private readonly object _SyncRoot = new object();
		/// <summary>
		/// Shared by all instances and case-insensitive; a directory found missing once is skipped
		/// by every later LoadLocalIcon call. It is created on first use.
		/// </summary>
		private static Dictionary<string, object> _BadDirectories;
		/// <summary>
		/// HelperMergeDiff reads these two flags from the incoming snapshot to choose between
		/// queueing an icon download and just reporting IconFileName; IconDownloadedAction clears
		/// both.
		/// </summary>
		private bool _IconFileChanged;
		private bool _AdditionalIconDataWasRead;

		/// <summary>
		/// Gets a value indicating whether additional icon data was read for this status message.
		/// </summary>
		internal bool AdditionalIconDataWasRead
		{
			get
			{
				return _AdditionalIconDataWasRead;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the master icon file has changed since the last refresh for this status message.
		/// </summary>
		internal bool IconFileChanged
		{
			get
			{
				return _IconFileChanged;
			}
		}

		/// <summary>
		/// Always sets AdditionalIconDataWasRead, so a merge of this snapshot trusts
		/// iconFileChanged rather than queueing a download by default.
		/// </summary>
		internal void SetIconFileChanged(bool iconFileChanged)
		{
			_IconFileChanged = iconFileChanged;
			_AdditionalIconDataWasRead = true;
		}

		/// <summary>
		/// The parameterless constructor leaves both references null, and GetIcon handles that case
		/// by using the stock icon.
		/// </summary>
		public StatusMessageDetailsCache(PeopleManager peopleManager, StatusMessageListCache listCacheParent)
		{
			Guard.ArgumentNotNull(peopleManager, "peopleManager");
			Guard.ArgumentNotNull(listCacheParent, "listCacheParent");
			_PeopleManager = peopleManager;
			_ListCacheParent = listCacheParent;
		}

		public Icon GetIcon()
		{
			// Session manager 4.0 is the threshold: at or above it icons come from the server,
			// below it from local files.
			var reqVer = new Version(4, 0);

			// No session to ask, as in instances built by the parameterless constructor: keep any
			// cached icon, otherwise use the stock one.
			if ((_PeopleManager == null) || (_PeopleManager.Session == null))
			{
				TraceTopics.People.warning("Could not determine Session Manager version.");

				// If we have a cached icon, then by all means use it.
				if (_CachedIcon == null)
				{
					SetToDefaultIcon();
				}
			} else if (_PeopleManager.Session.SessionManagerVersion >= reqVer)
			{
				DownloadIcon();
			} else
			{
				LoadLocalIcon();
			}

			return _CachedIcon;
		}

		private void SetToDefaultIcon()
		{
			TraceTopics.People.warning("Using stock object");
			Icon icon;
			// Only a valid status that is not do-not-disturb gets the available icon; invalid,
			// empty and DND statuses get the unavailable icon.
			if (IsValid && !IsDNDStatus)
			{
				icon = DefaultAvailableIcon;
			} else
			{
				icon = DefaultUnavailableIcon;
			}

			_CachedIcon = icon;
		}

		private void DownloadIcon()
		{
			// A stock fallback set earlier also counts, so no new download is queued until
			// IconDownloadedAction delivers one.
			if (_CachedIcon != null)
			{
				TraceTopics.People.note("Icon has not been changed since last download, returning cached icon.");
				return;
			}

			// The same sanitized path is used for the cache lookup and passed to
			// QueueIconDownload.
			String path = PathUtilities.SanitizePath(Key);
			Icon icon = null;
			byte[] cachedFileMd5Hash = null;

			bool forceDownload = false;
			// The file-cache read and the assignment of _CachedIcon run under this instance's
			// lock.
			lock (_SyncRoot) {
				// Check the downloaded file cache
				using (FileStream fs = FileCacheHelper.GetFromFileCache(_PeopleManager.Session, FileCacheHelper.CacheFileType.Icons, path)) {
					if (fs != null) {
						TraceTopics.People.note("Attempting to get cached icon from disk from \"{}\".", fs.Name);
						try {
							cachedFileMd5Hash = FileTransfer.GetMd5Hash(fs);
						} catch (Exception e) {
							TraceTopics.People.exception(e, "Could not determine the cached icon's MD5 hash.");
						}

						try {
							// Rewinds so the icon is decoded from the first byte, wherever hashing
							// left the stream.
							fs.Position = 0;
							icon = new Icon(fs);
						} catch (Exception e) {
							TraceTopics.People.exception(e, "Could not create an icon image from the data cached on disk.");
						}
					}
				}

				// With no usable cached file, the stock icon shows for now and forceDownload stays
				// false, so an ordinary download is queued.
				if (icon == null) {
					TraceTopics.People.note("Setting icon to default icon.");
					SetToDefaultIcon();
				} else {
					TraceTopics.People.note("Setting icon to cached icon.");
					_CachedIcon = icon;

					// If the hashes match, the method returns without a download. If they differ,
					// or either is missing, a download is forced and the cached icon shows
					// meanwhile.
					bool hashesAreValid = (IconMd5Hash != null && cachedFileMd5Hash != null);
					if (hashesAreValid) {
						if (IconMd5Hash.SequenceEqual(cachedFileMd5Hash)) {
							TraceTopics.People.verbose("The cached icon named '{}' has an MD5 hash value that matches the hash provided by the server. Not issuing a download request at this time.", Text);
							return;
						}

						TraceTopics.People.verbose("The cached icon named '{}' has an MD5 hash value that does not match the hash provided by the server. Forcing a download of the new icon.", Text);
						forceDownload = true;
					}

					if (IconMd5Hash == null || cachedFileMd5Hash == null) {
						TraceTopics.People.status("The server icon named '{}' has a null MD5 hash value. Forcing a download of the new icon.", Text);
						forceDownload = true;
					}
				}
			}

			// Reached when no usable cached file exists or the hashes did not prove it current;
			// the result is delivered to IconDownloadedAction as an Icon change.
			_PeopleManager.QueueIconDownload(IconFileName, path, forceDownload, IconDownloadedAction, new[] { StatusMessageProperty.Icon });
		}

		private void IconDownloadedAction(IconDownloadedInfo e)
		{
			// A null result keeps whatever icon, cached or stock, is already in place.
			if (e.Icon == null) {
				return;
			}

			_CachedIcon = e.Icon;
			// Both flags are reset because the icon now comes from the finished download.
			_IconFileChanged = false;
			_AdditionalIconDataWasRead = false;
			_ListCacheParent.NotifyChangedIcon(e);
		}

		private void LoadLocalIcon()
		{
			try {
				string file = IconFileName;

				TraceTopics.People.note("Invoked. Icon File: {}", file);
				if (_CachedIcon != null) {
					// Icon has already been loaded, bail early.
					return;
				}

				// search for standalone and packed (by file name, without the directory)
				string fileName = Path.GetFileName(file);
				// Example: IconFileName "D:\Icons\away.ico" yields "away.ico". That name is tried
				// under the install path's Resources folder, then the install path itself, and
				// only then is "D:\Icons\away.ico" itself tried.
				if (!string.IsNullOrEmpty(fileName)) {
					// packaged configurations
					string installedPath = GetInstalledPath();
					foreach (var subDir in _IconSubDirectories) {
						string packagedPath = string.Format("{0}{1}{2}", installedPath, subDir, fileName);
						if (File.Exists(packagedPath)) {
							_CachedIcon = new Icon(packagedPath);
							TraceTopics.People.verbose("Using icon file from: {}", packagedPath);
							return;
						}
					}

					// standalone configuration
					string dir = Path.GetDirectoryName(file);
					if (!string.IsNullOrEmpty(dir)) {
						// A directory that exists but lacks the file is not recorded, so it is
						// checked again next time; only missing directories are remembered.
						if (_BadDirectories == null || !_BadDirectories.ContainsKey(dir)) {
							if (Directory.Exists(dir)) {
								if (File.Exists(file)) {
									_CachedIcon = new Icon(file);
									TraceTopics.People.verbose("Using icon file from: {}", file);
									return;
								}
							} else {
								// Create a dictionary, if we haven't already
								if (_BadDirectories == null) {
									_BadDirectories = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
								}

								// Directory doesn't (now) exist, record the fact
								_BadDirectories[dir] = null;
								TraceTopics.People.status("Icon directory not found, don't try it again: {}", dir);
							}
						}
					}
				}

				// Only valid statuses log the missing file.
				if (IsValid) {
					TraceTopics.People.status("Unable to find icon file '{}' locally, using stock object", fileName);
				}
			} catch (Exception e) {
				TraceTopics.People.exception(e);
			}

			// Every path that did not return, including a caught exception, ends at the stock
			// icon.
			SetToDefaultIcon();

		}

		public StatusMessageDetailsCache()
		{
			Key = string.Empty;
			Text = string.Empty;
			IconFileName = string.Empty;
			GroupTag = string.Empty;
		}

		private static string _InstalledPath;
		/// <summary>
		/// Resolved once per process. _InstalledPath is set to "" before resolving, so a failure
		/// leaves an empty path that is never retried. Exceptions are logged and rethrown;
		/// LoadLocalIcon catches them and falls back to the stock icon.
		/// </summary>
		private static string GetInstalledPath()
		{
			try {
				if (_InstalledPath == null) {
					_InstalledPath = "";

					// normal appdomain
					string installedPath = null;
					// Without shadow copying, the first module's file location is the install
					// directory.
					if (!AppDomain.CurrentDomain.ShadowCopyFiles) {
						Module[] ar = Assembly.GetExecutingAssembly().GetModules();
						if (ar.Length > 0) {
							installedPath = Path.GetDirectoryName(ar[0].FullyQualifiedName);
						}
					}

					// shadow copied appdomain
					else {
						// With shadow copying, module files live in the shadow-copy location, so
						// the assembly's CodeBase URI is used instead.
						TraceTopics.People.note("Running in an AppDomain with shadow copied files.");
						Assembly ass = Assembly.GetExecutingAssembly();
						string codebase = ass.CodeBase;
						TraceTopics.People.note("Found codebase as {}", codebase);
						UriBuilder ub = new UriBuilder(codebase);
						// UriBuilder.Path is URL-escaped, so sequences such as %20 are unescaped
						// before the directory is taken.
						installedPath = Uri.UnescapeDataString(ub.Path);
						installedPath = Path.GetDirectoryName(installedPath);
					}

					if (!string.IsNullOrEmpty(installedPath)) {
						_InstalledPath = installedPath;
						TraceTopics.People.note("Installed Path is '{}'", _InstalledPath);
					} else {
						TraceTopics.People.error("Unable to find installed path. Returning empty path name.");
					}
				}

				return _InstalledPath;
			} catch (Exception e) {
				TraceTopics.People.exception(e);
				throw;
			}
		}

		/// <summary>
		/// Each call makes a new wrapper that reads through to this instance, so later merges show
		/// up in it; wrappers compare equal by Key.
		/// </summary>
		public StatusMessageDetails GetWrapperObject()
		{
			return new StatusMessageDetails(Key, this);
		}

		/// <summary>
		/// Returns null if the snapshot's Key differs, ignoring case; otherwise it returns the
		/// properties whose values changed. IsValid is copied but never reported. A newObject of
		/// another type throws after being logged.
		/// </summary>
		public List<StatusMessageProperty> HelperMergeDiff(object newObject)
		{
			using (TraceTopics.People.scope()) {
				try {
					StatusMessageDetailsCache csmd = (StatusMessageDetailsCache)newObject;

					List<StatusMessageProperty> properties;

					if (String.Compare(csmd.Key, Key, StringComparison.OrdinalIgnoreCase) != 0) {
						TraceTopics.People.error("Status message detail names do not line up!  Expected '{}', but got '{}'.", Key, csmd.Key);
						return null;
					}

					TraceTopics.People.status("Status Message='{}'", Key);

					properties = new List<StatusMessageProperty>(16);

					IsValid = csmd.IsValid;
					if (Text != csmd.Text) {
						properties.Add(StatusMessageProperty.MessageText);
						Text = csmd.Text;
					}
					if (GroupTag != csmd.GroupTag) {
						properties.Add(StatusMessageProperty.GroupTag);
						GroupTag = csmd.GroupTag;
					}
					if (CanHaveDate != csmd.CanHaveDate) {
						properties.Add(StatusMessageProperty.CanHaveDate);
						CanHaveDate = csmd.CanHaveDate;
					}
					if (CanHaveTime != csmd.CanHaveTime) {
						properties.Add(StatusMessageProperty.CanHaveTime);
						CanHaveTime = csmd.CanHaveTime;
					}
					if (IsDNDStatus != csmd.IsDNDStatus) {
						properties.Add(StatusMessageProperty.IsDoNotDisturbStatus);
						IsDNDStatus = csmd.IsDNDStatus;
					}
					if (IsSelectableStatus != csmd.IsSelectableStatus) {
						properties.Add(StatusMessageProperty.IsSelectableStatus);
						IsSelectableStatus = csmd.IsSelectableStatus;
					}
					if (IsPersistentStatus != csmd.IsPersistentStatus) {
						properties.Add(StatusMessageProperty.IsPersistentStatus);
						IsPersistentStatus = csmd.IsPersistentStatus;
					}
					if (IsForwardStatus != csmd.IsForwardStatus) {
						properties.Add(StatusMessageProperty.IsForwardStatus);
						IsForwardStatus = csmd.IsForwardStatus;
					}
					if (IsACWStatus != csmd.IsACWStatus) {
						properties.Add(StatusMessageProperty.IsAfterCallWorkStatus);
						IsACWStatus = csmd.IsACWStatus;
					}
					if (IsACDStatus != csmd.IsACDStatus) {
						properties.Add(StatusMessageProperty.IsAcdStatus);
						IsACDStatus = csmd.IsACDStatus;
					}
					if (IsAllowFollowUpStatus != csmd.IsAllowFollowUpStatus) {
						properties.Add(StatusMessageProperty.IsAllowFollowUpStatus);
						IsAllowFollowUpStatus = csmd.IsAllowFollowUpStatus;
					}
					if (Id != csmd.Id) {
						properties.Add(StatusMessageProperty.SystemId);
						Id = csmd.Id;
					}
					// If the file changed, or the name changed and the snapshot lacks extra icon
					// data, a download is queued that reports Icon and IconFileName when done. If
					// the name changed and extra data says the file did not, only IconFileName is
					// reported now.
					if (csmd.IconFileChanged || IconFileName != csmd.IconFileName) {
						IconFileName = csmd.IconFileName;
						_IconFileChanged = csmd.IconFileChanged;
						if (_IconFileChanged || !csmd.AdditionalIconDataWasRead) {
							_PeopleManager.QueueIconDownload(IconFileName, Key, _IconFileChanged, IconDownloadedAction, new[] { StatusMessageProperty.Icon, StatusMessageProperty.IconFileName });
						} else {
							properties.Add(StatusMessageProperty.IconFileName);
						}
					}

					return properties;
				} catch (Exception e) {
					TraceTopics.People.exception(e);
					throw;
				}
			}
		}
	}
}
