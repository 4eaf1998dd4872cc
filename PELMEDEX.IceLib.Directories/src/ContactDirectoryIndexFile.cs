using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Xml;
using PELMEDEX.IceLib.Internal;



namespace PELMEDEX.IceLib.Directories
{
    /// <summary>
    /// Maps directory names (case-insensitive) to positive integers used to name cache files,
    /// persisted as an XML NameMap file in the migration folder and first copied out of isolated
    /// storage.
    /// </summary>
    internal class ContactDirectoryIndexFile
    {
        private const string _FileExtension = ".inindx";
        private readonly string _FileName;

        private readonly string _FormatSpec;


        /// <summary>
        /// Full path to load the file from after a migration is performed. This is kept separate to maintain
        /// performance and clarity.
        /// </summary>
        private readonly string _MigratedCacheFullPath;

        /// <summary>
        /// Keys compare ordinal ignore-case, so "Sales" and "sales" share one index; a file holding
        /// both spellings makes Add in ReadXmlFile throw.
        /// </summary>
        private readonly Dictionary<string, int> _NameMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Highest index seen so far; new keys get this plus one, so indexes stay unique only while
        /// every load rebuilds it from the whole file.
        /// </summary>
        private int _LastIndexVal;


        internal ContactDirectoryIndexFile(string baseName, string formatSpec)
        {
            _FileName = baseName + _FileExtension;
            _FormatSpec = formatSpec;

            try
            {
                _MigratedCacheFullPath = Path.Combine(ContactDirectoryFileHelper.BaseMigrationPath, _FileName);
                // Migration runs once per construction; an IOException is swallowed quietly and
                // anything else is traced, so construction never fails because of migration.
                TryPerformMigration();
            }
            catch (IOException) //Disk is full?
            {
                // No nothing. This type of exception is expected by the developers and is not an error.
            }
            catch (Exception ex)
            {
                TraceTopics.Session.exception(ex);
            }
        }


        /// <summary>
        /// This performs the migration operations if they are needed.
        /// </summary>
        private void TryPerformMigration()
        {
            // Check if already migrated
            if (File.Exists(_MigratedCacheFullPath))
            {
                TraceTopics.Session.status("Contact Directory Index File has already been migrated, no migration necessary.");
                return;
            }

            // Check for FIPS
            if (Internal.EnvironmentUtilities.IsFipsEnabled)
            {
                TraceTopics.Session.status("FIPS is enabled, cannot perform migration.");
                return;
            }

            // Need to do the actual migration
            TraceTopics.Session.status("Contact Directory Index File has not been migrated, and FIPS is not enabled, performing migration.");

            // Check for a valid base path
            if (ContactDirectoryFileHelper.BaseMigrationPath == null)
            {
                TraceTopics.Directories.error("Unable to migrate the Contact Directory Index File, there was a problem getting the save folder path.");
                return;
            }

            if (!ContactDirectoryFileHelper.EnsureBaseMigrationPathExists())
            {
                TraceTopics.Directories.error("Unable to migrate the Contact Directory Index File, there was a problem creating the save folder path.");
                return;
            }

            // Perform the actual migration
            // They are being referenced here since this class is not static and will be constructed first.
            TryReadContactDirectoryIndexFileFromIsolatedStorage(); // Try to read the data from existing isolated storage
            // Writes with a null key: the map read from isolated storage is saved as is, with no
            // file read first and no new index allocated.
            TryWriteContactDirectoryIndexFile(null); // Write the file to the new location
        }


        /// <summary>
        /// Tries to read the Contact Directory Index file from the Isolated Storage. This function will only try one time. Errors
        /// are eated - look in the D|D logs for them.
        /// </summary>
        private void TryReadContactDirectoryIndexFileFromIsolatedStorage()
        {
            using (TraceTopics.Directories.scope())
            {
                EggTimer timer = new EggTimer();
                bool success = false;

                // Up to 10 attempts, 100 ms apart, and only IOException retries; every other
                // exception ends the loop at once with success false.
                var tryAgain = false;
                var retryCount = 10;

                do
                {
                    tryAgain = false;
                    try
                    {
                        // Set to success only if no exceptions - post-increment/decrement will
                        // evaluate the value first, then perform the operation.  Thus, if we
                        // use the pre-use value with (x > 0), we will never execute the last
                        // retried attempt.
                        TraceTopics.Directories.status("Reading cached directory index file: fileName={}, retryCount={}", _FileName, retryCount);

                        // If this read fails partway, _NameMap may already have been cleared, so
                        // the write after it can save an empty or partial map.
                        using (var fs = new IsolatedStorageFileStream(_FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            ReadXmlFile(fs);
                        }

                        success = true;
                    }
                    catch (SerializationException ex)
                    {
                        TraceTopics.Directories.exception(ex, "Ignoring SerializationException exception");
                    }
                    catch (FileNotFoundException ex)
                    {
                        TraceTopics.Directories.exception(ex, "Ignoring FileNotFoundException");
                    }
                    catch (PathTooLongException ex)
                    {
                        TraceTopics.Directories.exception(ex, "Ignoring PathTooLongException");
                    }
                    catch (IOException ex) // Possible another process is writing the file - retry
                    {
                        TraceTopics.Directories.exception(ex, "System.IO.IOException - ignoring...");
                        
                        // Decrease retryCount; if non-zero; try again!
                        tryAgain = --retryCount > 0;

                        // Tiny time to retry just in case something else is touching
                        // the files or if the underlying drive was slow.
                        if (tryAgain)
                        {
                            TraceTopics.Directories.status("Writing contact directory file trying again in {} ms: {}", 100, _FileName);
                            Thread.Sleep(100);
                        }
                    }
                    catch (IsolatedStorageException ex)
                    {
                        TraceTopics.Directories.exception(ex, "Ignoring IsolatedStorageException");
                    }
                    catch (XmlException ex)
                    {
                        TraceTopics.Directories.exception(ex, "Ignoring XmlException");
                    }
                    catch (Exception ex) // Exception more or less moot here.
                    {
                        TraceTopics.Directories.exception(ex, "Ignoring Exception");
                    }
                    finally
                    {
                        TraceTopics.Directories.status("CDIndexFile read file={}; success={}; elapsed time={}", _FileName, success, timer.ElapsedTime);
                    }
                }
                while (tryAgain);
            }
        }

        /// <summary>
        /// Write out the Contact Directory Index file to the migrated cache path.
        /// </summary>
        /// <param name="newTargetKey">If not null, add an index pair.</param>
        /// <returns>success of operation.</returns>
        private bool TryWriteContactDirectoryIndexFile(string newTargetKey)
        {
            using (TraceTopics.Directories.scope())
            {
                var timer = new EggTimer();
                var success = false;
                var tryAgain = false;
                var retryCount = 10;

                do
                {
                    tryAgain = false;
                    try
                    {
                        // Set to success only if no exceptions
                        using (var fs = File.Open(_MigratedCacheFullPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                        {
                            if (newTargetKey != null)
                            {
                                // we are about to write the file anyway; first read in current
                                // so we don't accidentally overwrite with bad index.
                                TraceTopics.Directories.status("Reading in current file to allocate new target key: {}", newTargetKey);
                                // The file is reread under the lock before allocating, so indexes
                                // added by another process since this object loaded are kept.
                                ReadXmlFile(fs);

                                int ignored;
                                if (_NameMap.TryGetValue(newTargetKey, out ignored))
                                {
                                    TraceTopics.Directories.status("New target {} already has index value: {}. No need to write out file. Bye.", newTargetKey, ignored);
                                    // Returning from inside the using closes the file unchanged,
                                    // and the finally still traces success as false even though
                                    // the key exists.
                                    return true;
                                }

                                var newValue = Interlocked.Increment(ref _LastIndexVal);
                                _NameMap[newTargetKey] = newValue;
                                TraceTopics.Directories.status("New target {} has a new index value: {}", newTargetKey, newValue);
                            }

                            // Truncates before rewriting, because OpenOrCreate keeps old bytes and
                            // a shorter document would leave trailing garbage.
                            fs.SetLength(0);
                            TraceTopics.Directories.status("Writing out index file: ", _FileName);
                            using (var xmlWriter = new XmlTextWriter(fs, Encoding.UTF8))
                            {
                                xmlWriter.WriteStartDocument();
                                xmlWriter.Formatting = Formatting.Indented;

                                xmlWriter.WriteStartElement("NameMap");
                                foreach (var pair in _NameMap)
                                {
                                    xmlWriter.WriteStartElement("Item");

                                    // Written as the "Val" attribute of each Item with a child
                                    // "Key" element, the layout ReadXmlFile expects.
                                    xmlWriter.WriteAttributeString("Val", Convert.ToString(pair.Value));
                                    xmlWriter.WriteElementString("Key", pair.Key);

                                    xmlWriter.WriteEndElement();
                                }
                                xmlWriter.WriteEndElement();

                                xmlWriter.WriteEndDocument();
                                xmlWriter.Flush();
                            }
                        }

                        success = true;
                    }
                    catch (PathTooLongException ex)
                    {
                        TraceTopics.Directories.exception(ex, "Ignoring PathTooLongException");
                    }
                    catch (IOException ex) 
                    {
                        // This is normal in the case where another process is using the file
                        // via the exclusive lock.  Sleep a tiny amount of time and try
                        // again just in case.
                        TraceTopics.Directories.exception(ex, "Ignoring IOException - trying write again in case it's locked");

                        // Decrease retryCount; if non-zero; try again!
                        tryAgain = --retryCount > 0;

                        // Tiny time to retry just in case something else is touching
                        // the files or if the underlying drive was slow.
                        if (tryAgain)
                        {
                            TraceTopics.Directories.status("Writing contact directory file trying again in {} ms: {}", 100, _FileName);
                            Thread.Sleep(100);
                        }
                    }
                    catch (IsolatedStorageException ex)
                    {
                        TraceTopics.Directories.exception(ex, "Ignoring IsolatedStorageException");
                    }
                    catch (XmlException ex)
                    {
                        TraceTopics.Directories.exception(ex, "Ignoring XmlException");
                    }
                    catch (Exception ex) 
                    {
                        TraceTopics.Directories.exception(ex, "Ignoring Exception - no .inindx file written");
                    }
                    finally
                    {
                        TraceTopics.Directories.status("CDIndexFile read file={}; success={}; elapsed time={}", _FileName, success, timer.ElapsedTime);
                    }
                }
                while (tryAgain);

                return success;
            }
        }


        /// <summary>
        /// Returns the key's index formatted with the format spec, e.g. a format spec of "D4" turns
        /// 7 into "0007"; an unknown key gets a new index persisted to disk first.
        /// </summary>
        public bool TryGetEncodedValName(string targetKey, out string partName)
        {
            partName = string.Empty;

            int val;
            if (_NameMap.TryGetValue(targetKey, out val))
            {
                partName = val.ToString(_FormatSpec);
                return true;
            }

            // We did not find it, we need to try to create it. First ensure the base migration  path exists
            if (!ContactDirectoryFileHelper.EnsureBaseMigrationPathExists())
            {
                TraceTopics.Directories.error("Unable to create the Contact Directory Index File, there was a problem creating the save folder path.");
                return false;
            }

            // The second lookup is needed because the write reloads _NameMap from disk; on failure
            // partName stays empty.
            if (!TryWriteContactDirectoryIndexFile(targetKey) || !_NameMap.TryGetValue(targetKey, out val))
            {
                // We could not write out the file. Yuck.
                return false;
            }

            partName = val.ToString(_FormatSpec);
            return true;
        }

        /// <summary>
        /// Replaces the in-memory map with the stream's contents; an empty stream gives an empty
        /// map and _LastIndexVal of 0.
        /// </summary>
        private void ReadXmlFile(Stream fs)
        {
            using (TraceTopics.Directories.scope())
            {
                try
                {
                    _NameMap.Clear();
                    // Reset so the highest index is recomputed from the file alone and never
                    // carries over from an earlier load.
                    _LastIndexVal = 0; // Just to be safe we always read everything in, we'll reset the last value

                    if (fs.Length == 0)
                    {
                        return;
                    }

                    // CloseInput false keeps the caller's stream open, since the writer goes on to
                    // truncate and reuse the same stream.
                    var settings = new XmlReaderSettings
                    {
                        CloseInput = false,
                        IgnoreWhitespace = true,
                        IgnoreComments = true,
                    };

                    using (var xmlReader = XmlReader.Create(fs, settings))
                    {
                        if (!xmlReader.ReadToFollowing("NameMap"))
                        {
                            return;
                        }

                        if (!xmlReader.ReadToFollowing("Item"))
                        {
                            return;
                        }

                        do
                        {
                            var val = 0;
                            var name = string.Empty;

                            for (var x = 0; x < xmlReader.AttributeCount; x++)
                            {
                                xmlReader.MoveToAttribute(x);

                                if (xmlReader.Name == "Val")
                                {
                                    val = Convert.ToInt32(xmlReader.Value);
                                }
                            }

                            // ReadToFollowing searches forward past the Item, so an Item with no
                            // Key can pick up the next Item's Key.
                            if (xmlReader.ReadToFollowing("Key"))
                            {
                                name = xmlReader.ReadString();
                            }

                            // Items with an empty name or a missing or non-positive Val are
                            // skipped, so indexes start at 1.
                            if (name.Length > 0 && val > 0)
                            {
                                if (val > _LastIndexVal)
                                {
                                    _LastIndexVal = val;
                                }

                                // Add throws on a duplicate key; the exception is traced and
                                // rethrown to the caller's retry logic.
                                _NameMap.Add(name, val);
                            }
                        }
                        while (xmlReader.ReadToFollowing("Item"));
                    }
                }
                catch (Exception ex)
                {
                    TraceTopics.Directories.exception(ex);
                    throw;
                }
            }
        }
    }
}
