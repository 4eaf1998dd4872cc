/*
 * Supplies the server's public key bytes for each network endpoint from three sources in turn: an
 * in-memory dictionary, a file in isolated storage, and a request sent over the endpoint's own
 * stream. GetPublicKeyData holds a reader lock throughout and upgrades to a writer briefly
 * whenever it changes the dictionary. DownloadLiveKeyIfNeeded reads the file and, failing that,
 * calls DiscoverLiveKey with ProvidePublicBytesForEndpoint as its callback, which caches the key
 * and rewrites the file. Memory entries and files older than 30 minutes are thrown away and
 * fetched again, and StoreNewPublicKey feeds key bytes obtained elsewhere through the same
 * cache-and-file path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;
using System.Threading;

namespace PELMEDEX.ThinBridge
{
  internal static class KeyMaster
  {
    /// <summary>
    /// Read timeout in milliseconds, two minutes, applied to the stream only while waiting for the
    /// key reply.
    /// </summary>
    private const int KeyBytesTimeout = 120000;

    /// <summary>
    /// Maximum age for both cached entries and stored files; anything older is fetched again.
    /// </summary>
    private static readonly int _MaxKeyAgeMinutes = 30;

    /// <summary>
    /// Keyed by EndpointInfo, so its equality decides which connections share a key.
    /// </summary>
    private static readonly Dictionary<EndpointInfo, KeyInfo> _EndpointKeys =
      new Dictionary<EndpointInfo, KeyInfo>();

    /// <summary>
    /// Guards _EndpointKeys. Writers may run while the reader lock from GetPublicKeyData is held,
    /// which is why they upgrade instead of taking a writer lock.
    /// </summary>
    private static readonly ReaderWriterLock _EndpointKeysLock = new ReaderWriterLock();

    public static void StoreNewPublicKey(NetworkAbstractionLayer networkLayer, byte[] keyBytes)
    {
      ProvidePublicBytesForEndpoint(networkLayer.EndpointInfo, keyBytes);
    }

    /// <summary>
    /// Returns fresh cached bytes if there are any; otherwise it makes up to three attempts to load
    /// or discover them and returns null if all three fail. Example: an entry cached 31 minutes ago
    /// is removed, the file is tried next, and then the server is asked.
    /// </summary>
    public static byte[] GetPublicKeyData(NetworkAbstractionLayer networkLayer)
    {
      _EndpointKeysLock.AcquireReaderLock(-1);
      try
      {
        KeyInfo keyInfo;

        //try the memory store
        if (_EndpointKeys.TryGetValue(networkLayer.EndpointInfo, out keyInfo) && keyInfo != null)
        {
          if ((DateTime.Now - keyInfo.LastUpdate) < TimeSpan.FromMinutes(_MaxKeyAgeMinutes))
          {
            TraceTopics.BridgeClient.verbose("Returning cached key data for {}.", networkLayer.EndpointInfo);
            return keyInfo.Bytes;
          }
          else
          {
            TraceTopics.BridgeClient.note("Cached key data is too old for {}, updating.", networkLayer.EndpointInfo);
            // The stale entry is removed under a temporary writer lock, so the retry loop below
            // cannot return it.
            var lockCookie = _EndpointKeysLock.UpgradeToWriterLock(-1);
            try
            {
              _EndpointKeys.Remove(networkLayer.EndpointInfo);
            }
            finally
            {
              _EndpointKeysLock.DowngradeFromWriterLock(ref lockCookie);
            }
          }
        }
        else
        {
          TraceTopics.BridgeClient.verbose("Found no cached key data for {}.", networkLayer.EndpointInfo);
        }


        // Each attempt reads the dictionary again because DownloadLiveKeyIfNeeded fills it through
        // a lock upgrade, and an upgrade lets other writers run in between. An exception ends only
        // the current attempt.
        for (var i = 0; i < 3; ++i)
        {
          try
          {
            DownloadLiveKeyIfNeeded(networkLayer);

            keyInfo = null;

            if (_EndpointKeys.TryGetValue(networkLayer.EndpointInfo, out keyInfo) && keyInfo != null)
            {
              TraceTopics.BridgeClient.verbose("Cached key data for {} now available.", networkLayer.EndpointInfo);
              return keyInfo.Bytes;
            }
          }
          catch (Exception e)
          {
            TraceTopics.BridgeClient.exception(e, "Exception while reading [any] key file");
          }

          TraceTopics.BridgeClient.verbose("Unable to download live key. Will Retry if {} < 3.", (i + 1));
        }

        return null;
      }
      finally
      {
        _EndpointKeysLock.ReleaseReaderLock();
      }
    }

    /// <summary>
    /// One file per endpoint address in isolated storage.
    /// </summary>
    private static string IsolatedStorageFileName(string endpoint)
    {
      return string.Format("BridgeClient.publickey.{0}.live.dat", endpoint);
    }

    /// <summary>
    /// Version tag written at the start of each file; a file with a different tag is ignored on
    /// read.
    /// </summary>
    private static string IsolatedStorageRevision()
    {
      return "1";
    }

    /// <summary>
    /// Loads the key from the endpoint's file when the file exists, has the current revision, is
    /// under 30 minutes old and declares fewer than 20000 bytes. A file that is too old is deleted.
    /// Every read failure is caught and traced, and if no key was loaded the server is asked for
    /// one.
    /// </summary>
    private static void DownloadLiveKeyIfNeeded(NetworkAbstractionLayer networkLayer)
    {
      string isolatedStorageFileName = IsolatedStorageFileName(networkLayer.EndpointInfo.Address);

      var foundLiveKey = false;
      var existingLiveKeyIsTooOld = false;

      try
      {
        IsolatedStorageFile store;

        try
        {
          // Falls back to the machine store when the user store cannot be opened; the writer tries
          // the stores in the same order.
          store = IsolatedStorageFile.GetUserStoreForAssembly();
        }
        catch (Exception)
        {
          TraceTopics.BridgeClient.note("Failed to get UserAssembly store...trying MachineAssembly instead.");
          store =
            IsolatedStorageFile.GetMachineStoreForAssembly();
        }

        using (var stream = new IsolatedStorageFileStream(isolatedStorageFileName, FileMode.Open, FileAccess.Read, store))
        using (var br = new BinaryReader(stream))
        {
          // The layout matches what ProvidePublicBytesForEndpoint writes: revision string,
          // DateTime.ToBinary timestamp, Int32 length, then the key bytes. The revision is
          // compared without regard to case.
          var readRevision = br.ReadString();

          if (string.Compare(readRevision, IsolatedStorageRevision(), true) == 0)
          {
            var age = br.ReadInt64();

            var lastUpdate = DateTime.FromBinary(age);

            existingLiveKeyIsTooOld = (DateTime.Now - lastUpdate) >
                                      TimeSpan.FromMinutes(_MaxKeyAgeMinutes);

            TraceTopics.BridgeClient.note("live key exists, file is {}older than {} minutes", existingLiveKeyIsTooOld ? "" : "not ", _MaxKeyAgeMinutes);

            if (!existingLiveKeyIsTooOld)
            {
              var size = br.ReadInt32();

              // A size of 20000 or more is treated as corrupt, and the file is left as it is.
              if (size < 20000)
              {
                var newBytes = br.ReadBytes(size);

                // Reached from GetPublicKeyData while its reader lock is held, so this upgrades
                // instead of taking a writer lock.
                var lockCookie = _EndpointKeysLock.UpgradeToWriterLock(-1);

                try
                {
                  TraceTopics.BridgeClient.note("Setting cached key data for {}.", networkLayer.EndpointInfo);
                  _EndpointKeys[networkLayer.EndpointInfo] = new KeyInfo(newBytes);

                  foundLiveKey = true;
                }
                finally
                {
                  _EndpointKeysLock.DowngradeFromWriterLock(ref lockCookie);
                }
              }
              else
              {
                TraceTopics.BridgeClient.warning("Cached key data file {} included bogus size, ignoring.",
                                       isolatedStorageFileName);
              }
            }
          }
          else
          {
            TraceTopics.BridgeClient.warning("Found invalid LiveKey revision '{}', but expected '{}'", readRevision, IsolatedStorageRevision());
          }
        }

        //clear old keys
        if (existingLiveKeyIsTooOld)
        {
          TraceTopics.BridgeClient.note("Deleting {}. Its older than {} minutes", isolatedStorageFileName, _MaxKeyAgeMinutes);
          // This runs after the using blocks have closed the file, so the file is no longer open
          // when it is deleted.
          store.DeleteFile(isolatedStorageFileName);
        }
      }
      catch (FileNotFoundException e)
      {
        // An endpoint with no stored file ends here. This handler comes before the IOException one
        // because FileNotFoundException derives from IOException.
        TraceTopics.BridgeClient.status("No live key found, Message={}", e.Message);
      }
      catch (IOException f)
      {
        TraceTopics.BridgeClient.status("Ignoring IO IOException - no live key found, Message={}", f.Message);
      }
      catch (SerializationException g)
      {
        TraceTopics.BridgeClient.exception(g, "Ignoring Serialization exception - no live key found");
      }
      catch (IsolatedStorageException h)
      {
        TraceTopics.BridgeClient.warning("Ignoring IsolatedStorageException - no live key found - Message={}", h.Message);
      }
      catch (Exception i)
      {
        TraceTopics.BridgeClient.exception(i, "Ignoring System Exception - no live key found.");
      }
      
      // Any failure above, or a stale, oversized or wrong-revision file, leads to asking the
      // server; ProvidePublicBytesForEndpoint then caches and stores its reply.
      if (!foundLiveKey)
      {
        foundLiveKey = DiscoverLiveKey(networkLayer, ProvidePublicBytesForEndpoint);
      }

      TraceTopics.BridgeClient.note("DiscoverLiveKey: {}", foundLiveKey);
    }

    /// <summary>
    /// Caches the bytes in memory with a new timestamp, then rewrites the endpoint's file. It
    /// upgrades when the calling thread already holds the reader lock, as on the GetPublicKeyData
    /// path, and otherwise takes the writer lock outright; the finally undoes whichever of these
    /// was done. File errors are traced and ignored, so the memory entry stays even if the write
    /// fails.
    /// </summary>
    private static void ProvidePublicBytesForEndpoint(EndpointInfo endpointInfo, byte[] keyBytes)
    {
      using (TraceTopics.BridgeClient.scope())
      {
        bool dowgradeLock = false;
        LockCookie lockCookie = default(LockCookie);
        try
        {
          TraceTopics.BridgeClient.verbose("Setting cached key data for {}.", endpointInfo);
          if (_EndpointKeysLock.IsReaderLockHeld)
          {
            lockCookie = _EndpointKeysLock.UpgradeToWriterLock(-1);
            dowgradeLock = true;
          }
          else
          {
            _EndpointKeysLock.AcquireWriterLock(-1);
          }
          _EndpointKeys[endpointInfo] = new KeyInfo(keyBytes);

        }
        finally
        {
          if (dowgradeLock)
          {
            _EndpointKeysLock.DowngradeFromWriterLock(ref lockCookie);
          }
          else
          {
            _EndpointKeysLock.ReleaseWriterLock();
          }
        }


        var isolatedStorageFileName = IsolatedStorageFileName(endpointInfo.Address);

        try
        {
          IsolatedStorageFile store;

          try
          {
            store = IsolatedStorageFile.GetUserStoreForAssembly();
          }
          catch (Exception)
          {
            TraceTopics.BridgeClient.note("Failed to get UserAssembly store...trying MachineAssembly instead.");
            store =
              IsolatedStorageFile.GetMachineStoreForAssembly();
          }
          using (
            var stream = new IsolatedStorageFileStream(isolatedStorageFileName, FileMode.Create, FileAccess.ReadWrite,
                                                       store))
          {
            using (var bw = new BinaryWriter(stream))
            {
              // Writes the fields in the order DownloadLiveKeyIfNeeded reads them back;
              // FileMode.Create replaces any earlier file.
              bw.Write(IsolatedStorageRevision());
              bw.Write(DateTime.Now.ToBinary());
              bw.Write(keyBytes.Length);
              bw.Write(keyBytes);
              TraceTopics.BridgeClient.note("Successfully wrote the live key to {}", isolatedStorageFileName);
            }
          }
        }
        catch (IOException e)
        {
          TraceTopics.BridgeClient.warning("Ignoring IO IOException (file is locked or unable to be shared) - Message={}", e.Message);
        }
        catch (IsolatedStorageException e)
        {
          TraceTopics.BridgeClient.warning("Ignoring IsolatedStorageException (perhaps exceeded quota) - Message={}", e.Message);
        }
        catch (Exception e)
        {
          TraceTopics.BridgeClient.exception(e, "Ignoring exception writing the discovered public key file, {}", isolatedStorageFileName);
        }
      }
    }

    /// <summary>
    /// Reads one reply: a BridgeHeader, then, for version 3 with a payload of 16 to 1023 bytes, a
    /// 12-byte tag and the rest as key bytes. Example: a PayloadSize of 300 gives a 288-byte key.
    /// In that branch both parts are read before the tag is checked, and the method returns true
    /// only when the tag decodes as RSAKEY in UTF-16; the key is then passed to the callback if one
    /// was given.
    /// </summary>
    private static bool HandleKeyInfo(NetworkAbstractionLayer networkLayer,
                                      ProvidePublicBytesForEndpointCallback providePublicBytesForEndpointCallback)
    {
      var payload = new byte[BridgeHeader.GetSize()];
      networkLayer.ReadFromNetworkStream(payload, BridgeHeader.GetSize());
      var bridgeHeader = new BridgeHeader(payload);
      if (bridgeHeader.Version == 3 && bridgeHeader.PayloadSize < 1024 && bridgeHeader.PayloadSize > 15)
      {
        var responseHeader = new byte[12];
        var keyBytes = new byte[bridgeHeader.PayloadSize - 12];
        networkLayer.ReadFromNetworkStream(responseHeader, 12);
        networkLayer.ReadFromNetworkStream(keyBytes, bridgeHeader.PayloadSize - 12);

        var ue = new System.Text.UnicodeEncoding();
        if (ue.GetString(responseHeader) == "RSAKEY")
        {
          if (providePublicBytesForEndpointCallback != null)
          {
            providePublicBytesForEndpointCallback(networkLayer.EndpointInfo, keyBytes);
          }
          return true;
        }

        TraceTopics.BridgeClient.warning("The SessionManager returned an unexpected response header.");
      }
      else if (bridgeHeader.Version == 1)
      {
        TraceTopics.BridgeClient.warning("The SessionManager returned a plain message of {} bytes in response to our request for the RSA key, most likely it's an older version", bridgeHeader.PayloadSize);
      }
      else
      {
        TraceTopics.BridgeClient.warning("The SessionManager returned an unknown result while fetching the public key");
      }

      return false;
    }

    /// <summary>
    /// Asks the server for its key over the endpoint's own stream and reads the reply on this
    /// thread. It returns false at once while networkLayer reports a read operation running. A
    /// failed or unexpected reply, or any exception, ends with Reconnect, so the next use starts on
    /// a new connection.
    /// </summary>
    internal static bool DiscoverLiveKey(NetworkAbstractionLayer networkLayer,
                                         ProvidePublicBytesForEndpointCallback providePublicBytesForEndpointCallback)
    {
      if (networkLayer.ReadOperationRunning)
      {
        return false;
      }

      try
      {
        TraceTopics.BridgeClient.note("I'm going to try to auto-discover the public key from the server");

        // The request is a version 3 header announcing 12 payload bytes, followed by RSAKEY
        // encoded as UTF-16: 6 characters of 2 bytes each.
        var bridgeHeader = new BridgeHeader(3, 12);

        var requestBytes = new byte[12];

        var ue = new System.Text.UnicodeEncoding();
        ue.GetBytes("RSAKEY", 0, 6, requestBytes, 0);

        // Holding StreamLocker keeps the request and its reply together on the stream.
        lock (networkLayer.StreamLocker)
        {
          TraceTopics.BridgeClient.verbose("Requesting public key.");

          networkLayer.Stream.Write(bridgeHeader.ToArray(), 0, BridgeHeader.GetSize());
          networkLayer.Stream.Write(requestBytes, 0, bridgeHeader.PayloadSize);

          bool keyObtained;
          try
          {
            // The two-minute limit applies only to this reply; the finally sets it back to -1, an
            // infinite timeout, even if the read throws.
            if (networkLayer.Stream.CanTimeout)
            {
              networkLayer.Stream.ReadTimeout = KeyBytesTimeout;
            }
            keyObtained = HandleKeyInfo(networkLayer, providePublicBytesForEndpointCallback);
          }
          finally
          {
            if (networkLayer.Stream.CanTimeout)
            {
              networkLayer.Stream.ReadTimeout = -1;
            }
          }

          if (!keyObtained)
          {
            TraceTopics.BridgeClient.note("HandleKeyInfo returned false. It means we could not download the key. Reopening the socket.");
            networkLayer.Reconnect();
          }

          return keyObtained;
        }
      }
      catch (Exception e)
      {
        TraceTopics.BridgeClient.exception(e, "Catching exception while auto-discovering public key. Reopening the socket");
      }

      networkLayer.Reconnect();

      return false;
    }

    #region Nested type: KeyInfo

    /// <summary>
    /// A cached key with the time it was created; GetPublicKeyData compares LastUpdate against the
    /// 30-minute limit.
    /// </summary>
    private class KeyInfo
    {
      private readonly byte[] _Bytes;

      private readonly DateTime _LastUpdate = DateTime.Now;

      public KeyInfo(byte[] bytes)
      {
        _Bytes = bytes;
        _LastUpdate = DateTime.Now;
      }

      public byte[] Bytes
      {
        get { return _Bytes; }
      }

      public DateTime LastUpdate
      {
        get { return _LastUpdate; }
      }
    }

    #endregion
  }
}
