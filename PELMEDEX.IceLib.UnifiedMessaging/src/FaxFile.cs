/*
 * Keeps a fax document as page images, per-page attributes and envelopes, all backed by a
 * temporary structured-storage scratch file that each instance creates when it is constructed.
 * LoadFrom fills the scratch file from an I3F storage, or splits a 1bpp TIFF into one stream per
 * page, and then rebuilds the sorted tracker lists and the ordered _pages list from the scratch
 * streams. Edits change only in-memory trackers, flagging them Dirty or Deleted. SaveAs then
 * purges, rewrites and creates scratch streams in a fixed order before copying scratch to an I3F
 * file or encoding the pages as CCITT4 TIFF. Added images are scaled by ApplyFaxPageSettings and
 * reduced to 1bpp by the image tracker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Encoder = System.Drawing.Imaging.Encoder;

using PELMEDEX;
using PELMEDEX.IceLib;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;


namespace PELMEDEX.IceLib.UnifiedMessaging
{
	/// <summary>FaxFile class</summary>
	public partial class FaxFile : IDisposable
	{
		#region Constructors and Destructors
		/// <summary>
		/// Scratch storage exists from construction, so every instance holds a temporary file until
		/// Dispose deletes it.
		/// </summary>
		public FaxFile()
		{
			CreateScratchStorage();
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Replaces the whole document: page images are disposed, all lists are cleared and a fresh
		/// scratch file is created before reading. If reading then fails, the previous content is
		/// already gone and the object keeps whatever was read so far.
		/// </summary>
		public void LoadFrom(string fileName, StorageFormat storageFormat)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					TraceTopics.UnifiedMessaging.status("Invoked. fileName={}, storageFormat={}", fileName, storageFormat);

					if (storageFormat == StorageFormat.ByExtension)
					{
						// Case-insensitive match on the final extension, so "FAX.I3F" maps to I3F
						// and "scan.TIFF" or "scan.tif" maps to Tiff.
						if (Regex.IsMatch(fileName, @"^.*\.i3f$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant))
							storageFormat = StorageFormat.I3F;
						else if (Regex.IsMatch(fileName, @"^.*\.tif(f)?$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant))
							storageFormat = StorageFormat.Tiff;
						else
							throw new ArgumentException(string.Format("Extension {0} does not map to a known storage format", Path.GetExtension(fileName)), "storageFormat");
					}

					// get rid of the old page images
					DisposePageImages();

					// scrub the current lists
					_pageAttributes.Clear();
					// Attributes, envelopes and page order are rebuilt from the scratch streams
					// below, so stale keys here would cause Add to throw on duplicates.
					_envelopes.Clear();
					_pages.Clear();


					// Deletes the old scratch file and opens an empty one, so streams from the
					// previous document cannot be picked up by the scan below.
					CreateScratchStorage();

					if (storageFormat == StorageFormat.I3F)
					{
						// The whole source storage is copied into scratch and the wrapper is
						// disposed, so later edits and saves touch only the scratch file.
						using (IStorageWrapper storageWrapper = IStorageWrapper.Open(fileName, true))
							storageWrapper.CopyTo(_scratchStorage);
					}
					else // StorageFormat.Tiff
					{
						// The second argument asks GDI+ to use embedded color management while
						// decoding.
						using (Image image = Image.FromFile(fileName, true))
						{
						// Only a 1bpp indexed image whose raw format is TIFF is accepted; anything
						// else throws before any page stream is written.
						if (image.PixelFormat != PixelFormat.Format1bppIndexed || image.RawFormat.Guid != ImageFormat.Tiff.Guid)
							throw new ArgumentException(string.Format("The TIF image stored in {0} is not a valid 1bpp fax encoded image", Path.GetFileName(fileName)), "fileName");

						// Every frame becomes a stream inside this folder, which is the same
						// layout that the scan below and CommitDirtyStreams expect for page
						// images.
						_scratchStorage.CreateStorage("Page Images");

						// Counts pages along the page dimension; each one is selected in turn and
						// saved as a single-frame TIFF.
						int frameCount = image.GetFrameCount(FrameDimension.Page);
						EncoderParameters encoderParams = new EncoderParameters(1);
						// Each page stream is CCITT Group 4 compressed, the same encoding used by
						// every other save path in this class.
						encoderParams.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT4);

						ImageCodecInfo tiffCodecInfo = GetEncoderInfo("image/tiff");

						for (int i = 0; i < frameCount; i++)
						{
							image.SelectActiveFrame(FrameDimension.Page, i);

							// The frame index is zero-padded to eight digits, so frame 3 becomes
							// "Page Images\00000003.TIF".
							string pageImageName = string.Format(@"{0}\{1:00000000}.TIF", "Page Images", i);
							FileObject storageStream = _scratchStorage.CreateStream(pageImageName);
							try
							{
								// An encoding failure is only traced, and the loop moves on to the
								// next frame.
								image.Save(storageStream, tiffCodecInfo, encoderParams);
							}
							catch (Exception e)
							{
								TraceTopics.UnifiedMessaging.error("Failed to write fax page image {} into scratch file: {}", i, e.ToString());
							}
							try
							{
								// The flush runs whether or not the save succeeded; a disposed
								// stream is traced and skipped.
								storageStream.Flush();
							}
							catch (ObjectDisposedException)
							{
								TraceTopics.UnifiedMessaging.error("Flush() called on previously disposed object");
							}
						}
						}
					}
				
					// Each scratch stream is classified by its name or folder path, and this is
					// the only place where the trackers are rebuilt from storage.
					foreach (FileObject foundObject in _scratchStorage.foCollection)
					{
						if (foundObject.CanRead)
						{
							// An attributes stream sits in a folder named after its page, so a
							// path ending in "00000003.TIF" gives page id "00000003.TIF".
							if (foundObject.FileName == "PageInfo")
							{
								// This is a fax attributes record
								string pageId = string.Empty;
								string[] pageFolders = foundObject.FilePath.Split('\\');
								if (pageFolders.Length > 0)
								{
									if (pageFolders[pageFolders.Length - 1].EndsWith(".TIF"))
										pageId = pageFolders[pageFolders.Length - 1];
								}

								// An attributes stream whose folder name does not end in ".TIF" is
								// treated as a corrupt document.
								if (pageId.Length == 0)
									throw new FileLoadException(Localization.LoadStringWithThreadCulture("INVALID_ISTORAGE_DIR_ERROR"), fileName);

								// Loaded attributes start clean; the tracker marks them Dirty only
								// if they later raise AttributeChange.
								FaxAttributesTracker attributesTracker = new FaxAttributesTracker(FaxPageAttributes.FromStream(foundObject));
						
								// Indexed by page id
								_pageAttributes.Add(pageId, attributesTracker);
							}
							else if (foundObject.FilePath == "Page Images")
							{
								// A stream that sits directly in "Page Images" is decoded as a
								// page image and keyed by its stream name, matching the keys used
								// for attributes.
								FaxPageImageTracker imageTracker = new FaxPageImageTracker(Image.FromStream(foundObject, useEmbeddedColorManagement:true));
								_pageImages.Add(foundObject.FileName, imageTracker);
							}
							else if (foundObject.FileName == "Envelope Data")
							{
								// This is an envelope record
								string envelopeId = String.Empty;
								// Envelope records are found the same way as attributes, with the
								// folder name ending in ".ENV" as the envelope id.
								string[] envelopeFolders = foundObject.FilePath.Split('\\');
								if (envelopeFolders.Length > 0)
								{
									if (envelopeFolders[envelopeFolders.Length - 1].EndsWith(".ENV"))
										envelopeId = envelopeFolders[envelopeFolders.Length - 1];
								}

								if (envelopeId.Length == 0)
									throw new FileLoadException(Localization.LoadStringWithThreadCulture("INVALID_ISTORAGE_DIR_ERROR"), fileName);

								// Loaded envelopes start clean and are written again only if
								// something later sets their Dirty flag.
								FaxEnvelopeTracker envelopeTracker = new FaxEnvelopeTracker(FaxEnvelope.FromStream(foundObject));

								// Indexed by envelope id
								_envelopes.Add(envelopeId, envelopeTracker);
							}
							else if (foundObject.FileName == "Page Stream List")
							{
								// This is the page stream list record
								BinaryReader pageReader = new BinaryReader(foundObject);
								// The page list layout is an Int32 count followed by that many
								// CStrings, the same layout UpdatePageStreamList writes.
								int pageCount = pageReader.ReadInt32();

								for (int i = 0; i < pageCount; ++i)
								{
									String pageId = CStringSerializer.FromStream(foundObject);
									// The order of this list, not the key order of _pageImages,
									// defines the page order.
									_pages.Add(pageId);
								}
							}
						}
					}
					// A TIFF load has no page list stream, so this step falls back to page image
					// key order.
					VerifyPagesArray();
				}
				catch (Exception e)
				{
					// Traces the exception and rethrows the original; SaveAs is the method that
					// wraps exceptions instead.
					TraceTopics.UnifiedMessaging.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Brings scratch up to date with the in-memory edits and then exports it. Scratch
		/// therefore matches the document after every save, whichever format is chosen.
		/// </summary>
		public void SaveAs(string fileName, StorageFormat storageFormat)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					TraceTopics.UnifiedMessaging.status("Invoked. fileName={}, storageFormat={}", fileName, storageFormat);

					if (storageFormat == StorageFormat.ByExtension)
					{
						if (Regex.IsMatch(fileName, @"^.*\.i3f$", RegexOptions.IgnoreCase))
							storageFormat = StorageFormat.I3F;
						else if (Regex.IsMatch(fileName, @"^.*\.tif(f)?$", RegexOptions.IgnoreCase))
							storageFormat = StorageFormat.Tiff;
						else
							throw new ArgumentException(string.Format("Extension {0} does not map to a known storage format", Path.GetExtension(fileName)), "storageFormat");
					}

					// Runs first so that streams of removed pages are gone before anything is
					// rewritten.
					PurgeDeletedStreams();
					// Rewrites the existing streams of dirty trackers and clears their Dirty
					// flags, so a tracker that is still dirty afterwards has no stream yet.
					CommitDirtyStreams();
					// Depends on the step above: it creates streams for exactly the trackers left
					// dirty.
					InsertNewStreams();
					// The page order is written last, after every page it names has a stream.
					UpdatePageStreamList();

					// I3F output is a copy of the scratch storage; TIFF output is encoded from the
					// page images alone, so attributes and envelopes are not part of it.
					if (storageFormat == StorageFormat.I3F)
						Savei3f(fileName);
					else // StorageFormat.Tiff
						SaveTiff(fileName);
				}
				catch (Exception e)
				{
					TraceTopics.UnifiedMessaging.exception(e);
					// Every failure reaches the caller as an IceLibException carrying the original
					// as its inner exception.
					IceLibException ex = new IceLibException(e.Message, e);
					throw ex;
				}
			}
		}

		// Purge the deleted storage streams
		private void PurgeDeletedStreams()
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				// Remove deleted page images
				for (int index = 0; index < _pageImages.Count; /*Index will be incremented inside loop*/ )
				{
					string key = _pageImages.Keys[index];
					FaxPageImageTracker pageImage = _pageImages[key];

					if (pageImage.Deleted)
					{
						// A deleted page that was never saved has no stream here, so it stays in
						// the list, still flagged Deleted.
						FileObject foundObject = _scratchStorage.FindObject(string.Format(@"Page Images\{0}", key), StgElementType.Stream);

						if (foundObject != null)
						{
							_scratchStorage.DestroyStream(foundObject);
							_pageImages.RemoveAt(index);
						}
						else
						{
							index++;
						}
					}
					else
					{
						index++;
					}
				}

				// Remove deleted fax attributes
				for (int index = 0; index < _pageAttributes.Count; /*Index will be incremented inside loop*/ )
				{
					string key = _pageAttributes.Keys[index];
					FaxAttributesTracker faxAttributes = _pageAttributes[key];

					if (faxAttributes.Deleted)
					{
						// Attributes are stored at "FaxView\<page id>\PageInfo", the same path
						// InsertNewStreams creates.
						FileObject foundObject = _scratchStorage.FindObject(string.Format(@"FaxView\{0}\PageInfo", key), StgElementType.Stream);

						if (foundObject != null)
						{
							_scratchStorage.DestroyStream(foundObject);
							_pageAttributes.RemoveAt(index);
						}
						else
						{
							index++;
						}
					}
					else
					{
						index++;
					}
				}
			}
		}

		private void CommitDirtyStreams()
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				// Only trackers that already have a scratch stream are handled here; new ones are
				// left to InsertNewStreams.
				foreach (FileObject foundObject in _scratchStorage.foCollection)
				{
					if (foundObject.CanRead)
					{
						if (foundObject.FileName == "PageInfo")
						{
							// Image Attributes
							string pageId = string.Empty;
							string[] pageFolders = foundObject.FilePath.Split('\\');
							if (pageFolders.Length > 0)
							{
								if (pageFolders[pageFolders.Length - 1].EndsWith(".TIF"))
									pageId = pageFolders[pageFolders.Length - 1];
							}

							// An attributes stream in a folder without a ".TIF" name is skipped
							// here, while LoadFrom throws on the same case.
							if (pageId.Length > 0)
							{
								FaxAttributesTracker attributes = null;
								if (_pageAttributes.ContainsKey(pageId))
									attributes = _pageAttributes[pageId];

								if (attributes != null && attributes.Dirty)
								{
									((FaxPageAttributes)attributes).Serialize(foundObject);
									// Clearing Dirty here is what stops InsertNewStreams from
									// creating a second stream for this page.
									attributes.Dirty = false;
									try
									{
										foundObject.Flush();
									}
									catch (ObjectDisposedException)
									{
										TraceTopics.UnifiedMessaging.error("Flush() called on previously disposed object");
									}
								}
							}
						}
						else if (foundObject.FilePath == "Page Images")
						{
							// Image Data
							string pageImageName = foundObject.FileName;

							FaxPageImageTracker pageImage = null;
							if (_pageImages.ContainsKey(pageImageName))
								pageImage = _pageImages[pageImageName];

							if (pageImage != null && pageImage.Dirty)
							{
								try
								{
									// The implicit operator unwraps the tracker's stored image.
									Image image = pageImage;
									EncoderParameters encoderParams = new EncoderParameters(1);
									encoderParams.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT4);

									ImageCodecInfo tiffCodecInfo = GetEncoderInfo("image/tiff");
									image.Save(foundObject, tiffCodecInfo, encoderParams);

									// Reached only when encoding succeeds, so a page whose save
									// failed stays dirty.
									pageImage.Dirty = false;
								}
								catch (Exception e)
								{
									TraceTopics.UnifiedMessaging.error("Failed to write updated fax page image to file: {}", e.ToString());
								}
								try
								{
									foundObject.Flush();
								}
								catch (ObjectDisposedException)
								{
									TraceTopics.UnifiedMessaging.error("Flush() called on previously disposed object");
								}
							}
						}
					}
				}
			}
		}

		private void InsertNewStreams()
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				// Save attributes for new pages
				foreach (KeyValuePair<string, FaxAttributesTracker> entry in _pageAttributes)
				{
					FaxAttributesTracker pageAttributes = entry.Value;

					// Any tracker still dirty after CommitDirtyStreams has no stream in scratch
					// yet, so unless it is deleted a folder and stream are created for it here.
					if (pageAttributes.Dirty && !pageAttributes.Deleted)
					{
						// For page "00000004.TIF" this builds the folder "FaxView\00000004.TIF"
						// and then the stream "FaxView\00000004.TIF\PageInfo".
						StringBuilder keyBuilder = new StringBuilder(@"FaxView\");
						keyBuilder.Append(entry.Key);
						// Create a page folder
						_scratchStorage.CreateStorage(keyBuilder.ToString());
						// Add the PageInfo attributes to this folder
						keyBuilder.Append(@"\PageInfo");
						FileObject infoObject = _scratchStorage.CreateStream(keyBuilder.ToString());

						((FaxPageAttributes)pageAttributes).Serialize(infoObject);
						pageAttributes.Dirty = false;
						try
						{
							infoObject.Flush();
						}
						catch (ObjectDisposedException)
						{
							TraceTopics.UnifiedMessaging.error("Flush() called on previously disposed object");
						}
					}
				}

				// Save the new page images
				foreach (KeyValuePair<string, FaxPageImageTracker> entry in _pageImages)
				{
					FaxPageImageTracker pageImage = entry.Value;

					if (pageImage.Dirty && !pageImage.Deleted)
					{
						// The folder is requested again for each new image, because a document
						// built only through AddPage has no "Page Images" folder yet.
						_scratchStorage.CreateStorage("Page Images");
						// The stream name is the page id, which is the layout LoadFrom and
						// CommitDirtyStreams read back.
						FileObject imageObject = _scratchStorage.CreateStream(string.Format(@"Page Images\{0}", entry.Key));

						try
						{
							Image image = pageImage;
							EncoderParameters encoderParams = new EncoderParameters(1);
							encoderParams.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT4);

							ImageCodecInfo tiffCodecInfo = GetEncoderInfo("image/tiff");
							image.Save(imageObject, tiffCodecInfo, encoderParams);
					
							// Left set on an encoding failure, so the image is tried again on the
							// next save.
							pageImage.Dirty = false;
						}
						catch (Exception e)
						{
							TraceTopics.UnifiedMessaging.error("Failed to write new fax page image to file: {}", e.ToString());
						}
						try
						{
							imageObject.Flush();
						}
						catch (ObjectDisposedException)
						{
							TraceTopics.UnifiedMessaging.error("Flush() called on previously disposed object");
						}
					}
				}

				// Save envelopes
				foreach (KeyValuePair<string, FaxEnvelopeTracker> entry in _envelopes)
				{
					FaxEnvelopeTracker envelope = entry.Value;

					// Envelopes have no Deleted check, because RemoveEnvelope drops them from the
					// list and from scratch straight away.
					if (envelope.Dirty)
					{
						// Envelope 0 lands in "Envelopes\00000000.ENV\Envelope Data", the path
						// whose folder name LoadFrom parses back into the id.
						string folderName = string.Format(@"Envelopes\{0}", entry.Key);
						_scratchStorage.CreateStorage(folderName);
						FileObject envelopeObject = _scratchStorage.CreateStream(string.Format(@"{0}{1}", folderName, @"\Envelope Data"));
						((FaxEnvelope)envelope).Serialize(envelopeObject);
						envelope.Dirty = false;
						try
						{
							envelopeObject.Flush();
							// The "Valid" stream is created only after the envelope data has
							// flushed.
							_scratchStorage.CreateStream(string.Format(@"{0}{1}", folderName, @"\Valid"));
						}
						catch (ObjectDisposedException)
						{
							TraceTopics.UnifiedMessaging.error("Flush() called on previously disposed object");
						}
					}
				}
			}
		}

		private void UpdatePageStreamList()
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				// An existing list stream is reused and overwritten from the start instead of
				// being recreated.
				FileObject pageListObject = _scratchStorage.FindObject("Page Stream List", StgElementType.Stream);

				if (pageListObject == null)
					pageListObject = _scratchStorage.CreateStream("Page Stream List");

				try
				{
					BinaryWriter pageWriter = new BinaryWriter(pageListObject);

					// For pages [A, B] this writes the Int32 2 followed by the CStrings A and B,
					// which is what LoadFrom reads.
					pageWriter.Seek(0, SeekOrigin.Begin);
					pageWriter.Write(_pages.Count);
					for (int index = 0; index < _pages.Count; ++index)
					{
						string pageId = _pages[index];

						// Use custom ser/de to keep _pages.Count and CString 1 to 1
						CStringSerializer.Serialize(pageId, pageListObject);
					}
				}
				catch (Exception e)
				{
					// A failure while writing the list is only traced, so SaveAs continues and
					// exports the scratch storage.
					TraceTopics.UnifiedMessaging.error("Failed to write updated page stream list to file: {}", e.ToString());
				}
				try
				{
					pageListObject.Flush();
				}
				catch (ObjectDisposedException)
				{
					TraceTopics.UnifiedMessaging.error("Flush() called on previously disposed object");
				}
			}
		}

		private void Savei3f(string fileName)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				// Creates the target storage and copies every scratch stream into it, including
				// any that TIFF export ignores.
				using (IStorageWrapper storageWrapper = IStorageWrapper.Create(fileName))
					_scratchStorage.CopyTo(storageWrapper);
			}
		}

		private void SaveTiff(string fileName)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				// Pages are taken in _pages order and looked up in _pageImages; a missing image
				// throws KeyNotFoundException, which is traced and rethrown.
				if (_pages.Count == 1)
				{
					// Single-frame tiffs
					try
					{
						FaxPageImageTracker pageImageTracker = _pageImages[PageId(0)];

						Image image = pageImageTracker;
						EncoderParameters encoderParams = new EncoderParameters(1);
						encoderParams.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT4);

						ImageCodecInfo tiffCodecInfo = GetEncoderInfo("image/tiff");
						image.Save(fileName, tiffCodecInfo, encoderParams);
					}
					catch (Exception e)
					{
						TraceTopics.UnifiedMessaging.error("Failed to save fax to file: {}", e.ToString());
						throw;
					}
				}
				else if (_pages.Count > 1)
				{
					// Multi-frame tiff
					EncoderParameters encoderParams = new EncoderParameters(2);
					encoderParams.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionCCITT4);

					ImageCodecInfo tiffCodecInfo = GetEncoderInfo("image/tiff");

					Image multiFrameImage = null;

					for (int index = 0; index < _pages.Count; ++index)
					{
						FaxPageImageTracker pageImageTracker = _pageImages[PageId(index)];

						try
						{
							if (index == 0)
							{
								// The first page opens the file in multi-frame mode and stays the
								// anchor image for every later frame.
								encoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
								multiFrameImage = pageImageTracker;
								multiFrameImage.Save(fileName, tiffCodecInfo, encoderParams);
							}
							else
							{
								// Each later page is appended as a new frame of the anchor image.
								encoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
								Image frame = pageImageTracker;
								multiFrameImage.SaveAdd(frame, encoderParams);
							}

							if (index == (_pages.Count - 1))
							{
								// After the last page, a Flush save flag closes the file. With
								// three pages the calls are Save(MultiFrame), SaveAdd(page 1),
								// SaveAdd(page 2) and then SaveAdd(Flush).
								encoderParams.Param[1] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
								multiFrameImage.SaveAdd(encoderParams);
							}
						}
						catch (Exception e)
						{
							TraceTopics.UnifiedMessaging.error("Failed to write new fax page image to file: {}", e.ToString());
							throw;
						}					
					}
				}
				else
				{
					// No frames; this will produce a zero-length file.
					try
					{
						// An empty document still produces a zero-length file; a failure to create
						// it is traced, not thrown.
						File.Create(fileName).Dispose();
					}
					catch (Exception e)
					{
						TraceTopics.UnifiedMessaging.error("Failed to create empty fax file: {}", e.ToString());
					}
				}
			}
		}

		private void VerifyPagesArray()
		{
			// Handle the case where set of fax images does not fully belong to a fax document
			if (_pages.Count == 0)
			{
				// Pages are taken in the sorted key order of _pageImages, for example
				// "00000000.TIF", "00000001.TIF" and so on.
				for (int i = 0; i < _pageImages.Count; ++i)
					_pages.Add(_pageImages.Keys[i]);
			}
		}

		private static ImageCodecInfo GetEncoderInfo(string mimeType)
		{
			// Searches the installed GDI+ encoders linearly and throws if none matches the MIME
			// type.
			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

            for (int index = 0; index < encoders.Length; ++index)
            {
                if (encoders[index].MimeType == mimeType)
                    return encoders[index];
            }

            throw new ArgumentException(Localization.LoadStringWithThreadCulture("MIMETYPE_NOT_FOUND_ERROR"), "mimeType");
		}

		public void AddEnvelope(FaxEnvelope envelope)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					Guard.ArgumentNotNull(envelope, "envelope");

					// The id is derived from the last existing key, so it follows every envelope
					// already present.
					string envelopeId = NextEnvelopeId();

					// The envelope is cloned, so later changes to the caller's object do not reach
					// the stored copy.
					FaxEnvelopeTracker envelopeTracker = new FaxEnvelopeTracker((FaxEnvelope)envelope.Clone());
					// Marked dirty so the next save writes it through InsertNewStreams.
					envelopeTracker.Dirty = true;
					_envelopes.Add(envelopeId, envelopeTracker);
				}
				catch (Exception e)
				{
					TraceTopics.UnifiedMessaging.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Returns a page image sized to the fax page: either a 1bpp clone when the input already
		/// matches exactly, or a new 24bpp white page with the input drawn onto it. The 24bpp
		/// result is later dithered by FaxPageImageTracker.
		/// </summary>
		private Image ApplyFaxPageSettings(Image image, FaxPageSettings settings)
		{
			TraceTopics.UnifiedMessaging.verbose("Original image before processing: Width={}, Height={}, H-Resolution={}, V-Resolution={}{}",
				image.Width, image.Height, image.HorizontalResolution, image.VerticalResolution, Environment.NewLine);

			// If it looks like a huge 1bpp image, pre-scale it to the standard fax width
			if (image.PixelFormat == PixelFormat.Format1bppIndexed)
			{
				// Estimates the row size at three bytes per pixel; a width of 1728 gives (5184 +
				// 2) / 4 * 4 = 5184 bytes.
				int scanLineStride = (image.Width * 3 + 2) / 4 * 4;
				// The limit is 90 percent of int.MaxValue, about 1.93 billion bytes.
				int qTotalBytes = (int)Math.Round(int.MaxValue * 0.9);
				// A 20000 by 33000 image gives 60000 * 33000 = 1.98 billion, over the limit, so it
				// is scaled by 1728 / 20000 = 0.0864 to 1728 by 2851.
				if (scanLineStride * image.Height > qTotalBytes)
				{
					// Rescale the image down to the standard fax width
					double sizeMultiplier = StandardFaxImageWidth / (double)image.Width;
					image = new Bitmap(image, new Size((int)Math.Round(image.Width * sizeMultiplier), (int)Math.Round(image.Height * sizeMultiplier)));
				}
			}

			int hRes;
			int vRes;
			int pageWidth = StandardFaxImageWidth;
			int pageHeight;
			double imageWidth = image.Width;
			double imageHeight = image.Height;
			double dstImageWidth = image.Width;
			double dstImageHeight = image.Height;
			// Both quality levels use 204 horizontal dpi and differ only in vertical dpi: 98 for
			// Standard and 196 for Fine. Unknown values fall back to Standard.
			switch (settings.FaxImageQuality)
			{
				case FaxImageQuality.Standard:
					hRes = 204; 
					vRes = 98;
					break;
				case FaxImageQuality.Fine:
					hRes = 204; 
					vRes = 196;
					break;
				default:
					TraceTopics.UnifiedMessaging.warning("Unknown fax quality setting.  Using standard resolution (204x98).");
					hRes = 204; 
					vRes = 98;
					break;
			}
			// The page height in rows is vRes times settings.PageHeight; a value of 11 at Standard
			// gives 98 * 11 = 1078 rows.
			pageHeight = (int)(vRes * settings.PageHeight);

			if ((settings.FaxImageSettings & FaxImageSettings.FitToPage) == FaxImageSettings.FitToPage)
			{
				if ((settings.FaxImageSettings & FaxImageSettings.MaintainAspectRatio) == FaxImageSettings.MaintainAspectRatio)
				{
					// fit to page and maintain aspect ratio
					float targetHeightIfWidthIsScaled = image.Height * ((float)pageWidth / hRes / (image.Width / image.HorizontalResolution));
					float targetWidthIfHeightIsScaled = image.Width * ((float)pageHeight / vRes / (image.Height / image.VerticalResolution));;

					// Width fills the page when the matching height fits; in the 1728 by 800
					// example, 800 is at most 1078, so the image is drawn 1728 wide and 800 tall,
					// and the rest of the page stays white.
					if (targetHeightIfWidthIsScaled <= pageHeight)
					{
						imageWidth = pageWidth;
						imageHeight = targetHeightIfWidthIsScaled;
					}
					else
					{
						imageHeight = pageHeight;
						imageWidth = targetWidthIfHeightIsScaled;
					}
				}
				else
				{
					// fit to page, but DON'T maintain aspect ratio
					imageWidth = pageWidth;
					// Both page dimensions are filled independently, so the image can be stretched
					// unevenly.
					imageHeight = pageHeight;
				}
			}
			else if ((settings.FaxImageSettings & FaxImageSettings.FitToPage) == 0)
			{
				// don't fit to page

				// Don't fit to larger than page
				if (image.Width > pageWidth)
					dstImageWidth = imageWidth = pageWidth;

				// Don't fit to larger than page
				if (image.Height > pageHeight)
					dstImageHeight = imageHeight = pageHeight;
			}

			// An image already at fax size, resolution and 1bpp is returned as a 1bpp copy of
			// its current frame.
			if (image.Width == pageWidth && image.Height == pageHeight && image.HorizontalResolution == hRes && image.VerticalResolution == vRes && image.PixelFormat == PixelFormat.Format1bppIndexed)
			{
				Bitmap frameCopy = ((Bitmap)image).Clone(new Rectangle(0, 0, image.Width, image.Height), PixelFormat.Format1bppIndexed);
				frameCopy.SetResolution(hRes, vRes);
				return frameCopy;
			}

			// Every other case draws onto a fresh page of the full fax size, cleared to white
			// first.
			Bitmap pageImage = new Bitmap(pageWidth, pageHeight, PixelFormat.Format24bppRgb);
			pageImage.SetResolution(hRes, vRes);

			Graphics g = Graphics.FromImage(pageImage);

			// Draw the image with high quality resampling
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			g.Clear(Color.White);

			// In fit-to-page mode the source rectangle is the whole image, which is scaled into
			// dstRect. Without fitting, both rectangles are clipped to the page, so an oversized
			// image is cropped, not scaled.
			Rectangle srcRect = new Rectangle(0, 0, (int)dstImageWidth, (int)dstImageHeight);
			Rectangle dstRect = new Rectangle(0, 0, (int)imageWidth, (int)imageHeight);

			g.DrawImage(image, dstRect, srcRect, GraphicsUnit.Pixel);
			g.Dispose();

			TraceTopics.UnifiedMessaging.verbose("New image after processing: Width={}, Height={}, H-Resolution={}, V-Resolution={}{}",
				pageImage.Width, pageImage.Height, pageImage.HorizontalResolution, pageImage.VerticalResolution, Environment.NewLine);

			return pageImage;
		}

		/// <summary>
		/// Width in pixels of every fax page built here; InferFaxPageSettingsFromImage uses it to
		/// recognise images that are already fax-sized.
		/// </summary>
		public readonly static int StandardFaxImageWidth = 1728;
		/// <summary>
		/// Used when no settings are given or none can be inferred: fit to page keeping the aspect
		/// ratio, Standard quality, Letter size.
		/// </summary>
		private readonly static FaxPageSettings defaultFaxPageSettings = new FaxPageSettings(FaxImageSettings.FitToPage|FaxImageSettings.MaintainAspectRatio, FaxImageQuality.Standard, FaxPageSize.Letter);

		/// <summary>
		/// Extra heights that InferFaxPageSettingsFromImage accepts as A4 Fine, besides the value
		/// from GetPageHeightInPixels.
		/// </summary>
		private const int _IncorrectA4FineFaxHeight = 2273;
		/// <summary>
		/// Extra height accepted as A4 Standard in the same way.
		/// </summary>
		private const int _IncorrectA4StandardFaxHeight = 1136;

		/// <summary>
		/// Only an image exactly 1728 wide is matched. Its height is compared against Letter, Legal
		/// and then A4 in both qualities, the first match wins, and any other size keeps the
		/// default settings.
		/// </summary>
		private static FaxPageSettings InferFaxPageSettingsFromImage(Image image)
		{
			FaxPageSettings result = new FaxPageSettings(defaultFaxPageSettings);

			if (image.Width == StandardFaxImageWidth)
			{
				if (image.Height == FaxPageSettings.GetPageHeightInPixels(FaxPageSize.Letter, FaxImageQuality.Standard))
				{
					result.FaxPageSize = FaxPageSize.Letter;
					result.FaxImageQuality = FaxImageQuality.Standard;
				}
				else if (image.Height == FaxPageSettings.GetPageHeightInPixels(FaxPageSize.Letter, FaxImageQuality.Fine))
				{
					result.FaxPageSize = FaxPageSize.Letter;
					result.FaxImageQuality = FaxImageQuality.Fine;
				}
				else if (image.Height == FaxPageSettings.GetPageHeightInPixels(FaxPageSize.Legal, FaxImageQuality.Standard))
				{
					result.FaxPageSize = FaxPageSize.Legal;
					result.FaxImageQuality = FaxImageQuality.Standard;
				}
				else if (image.Height == FaxPageSettings.GetPageHeightInPixels(FaxPageSize.Legal, FaxImageQuality.Fine))
				{
					result.FaxPageSize = FaxPageSize.Legal;
					result.FaxImageQuality = FaxImageQuality.Fine;
				}
				else if (image.Height == FaxPageSettings.GetPageHeightInPixels(FaxPageSize.A4, FaxImageQuality.Standard) || image.Height == _IncorrectA4StandardFaxHeight)
				{
					result.FaxPageSize = FaxPageSize.A4;
					result.FaxImageQuality = FaxImageQuality.Standard;
				}
				else if (image.Height == FaxPageSettings.GetPageHeightInPixels(FaxPageSize.A4, FaxImageQuality.Fine) || image.Height == _IncorrectA4FineFaxHeight)
				{
					result.FaxPageSize = FaxPageSize.A4;
					result.FaxImageQuality = FaxImageQuality.Fine;
				}
			}

			return result;
		}

		/// <summary>
		/// Appends the page using settings inferred from the image's size.
		/// </summary>
		public void AddPage(Image pageImage, FaxPageAttributes faxPageAttributes)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					TraceTopics.UnifiedMessaging.status("Invoked. {}", faxPageAttributes);

					Guard.ArgumentNotNull(pageImage, "pageImage");
					Guard.ArgumentNotNull(faxPageAttributes, "faxPageAttributes");

					FaxPageSettings settings = InferFaxPageSettingsFromImage(pageImage);
					InsertPageImpl(-1, pageImage, faxPageAttributes, settings);
				}
				catch (Exception e)
				{
					TraceTopics.UnifiedMessaging.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Appends using the caller's settings, so AddAllFrames can be used to add every frame.
		/// </summary>
		public void AddPage(Image pageImage, FaxPageAttributes faxPageAttributes, FaxPageSettings faxPageSettings)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					TraceTopics.UnifiedMessaging.status("Invoked. {} {}", faxPageAttributes, faxPageSettings);

					Guard.ArgumentNotNull(pageImage, "pageImage");
					Guard.ArgumentNotNull(faxPageAttributes, "faxPageAttributes");
					Guard.ArgumentNotNull(faxPageSettings, "faxPageSettings");

					InsertPageImpl(-1, pageImage, faxPageAttributes, faxPageSettings);
				}
				catch (Exception e)
				{
					TraceTopics.UnifiedMessaging.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Uses the fixed default settings, not settings inferred from the image. Both -1 and
		/// PageCount append.
		/// </summary>
		public void InsertPage(int pageIndex, Image pageImage, FaxPageAttributes faxPageAttributes)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					TraceTopics.UnifiedMessaging.status("Invoked. pageIndex: {} {}", pageIndex, faxPageAttributes);

					Guard.ArgumentNotNull(pageImage, "pageImage");
					Guard.ArgumentNotNull(faxPageAttributes, "faxPageAttributes");

					if (pageIndex > _pages.Count || pageIndex < -1)
						throw new ArgumentOutOfRangeException("pageIndex");

					InsertPageImpl(pageIndex, pageImage, faxPageAttributes, defaultFaxPageSettings);
				}
				catch (Exception e)
				{
					TraceTopics.UnifiedMessaging.exception(e);
					throw;
				}
			}
		}

		public void InsertPage(int pageIndex, Image faxPageImage, FaxPageAttributes faxPageAttributes, FaxPageSettings faxPageSettings)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					TraceTopics.UnifiedMessaging.status("Invoked. pageIndex: {} {} {}", pageIndex, faxPageAttributes, faxPageSettings);

					Guard.ArgumentNotNull(faxPageImage, "faxPageImage");
					Guard.ArgumentNotNull(faxPageAttributes, "faxPageAttributes");
					Guard.ArgumentNotNull(faxPageSettings, "faxPageSettings");

					if (pageIndex > _pages.Count || pageIndex < -1)
						throw new ArgumentOutOfRangeException("pageIndex");

					InsertPageImpl(pageIndex, faxPageImage, faxPageAttributes, faxPageSettings);
				}
				catch (Exception e)
				{
					TraceTopics.UnifiedMessaging.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Adds one page, or one page per frame when AddAllFrames is set. Each page gets a new id
		/// and trackers already marked dirty, so the next SaveAs writes them as new streams.
		/// </summary>
		private void InsertPageImpl(int pageIndex, Image pageImage, FaxPageAttributes pageAttributes, FaxPageSettings faxPageSettings)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					TraceTopics.UnifiedMessaging.status("Invoked. pageIndex={}", pageIndex);

					Guard.ArgumentNotNull(pageImage, "pageImage");
					Guard.ArgumentNotNull(pageAttributes, "pageAttributes");

					if (pageIndex > _pages.Count || pageIndex < -1)
						throw new ArgumentOutOfRangeException("pageIndex");

					// The caller's image is cloned, so selecting frames here never changes it and
					// the caller keeps ownership of it.
					Image clonedPageImage = (Image)pageImage.Clone();
					int frameLimit = 0;

					// Without AddAllFrames the limit stays 0 and only frame 0 is added; a
					// three-frame TIFF with the flag gives a limit of 2 and three pages.
					if ((faxPageSettings.FaxImageSettings & FaxImageSettings.AddAllFrames) == FaxImageSettings.AddAllFrames)
						frameLimit = clonedPageImage.GetFrameCount(FrameDimension.Page) - 1;

					// Each frame gets its own copy of the attributes object, so an edit to one
					// page's attributes affects only that page.
					for (int currentFrame = 0; currentFrame <= frameLimit; ++currentFrame)
					{
						// Each id depends on the last key of _pageImages, so it must be taken
						// before this frame's image is added below.
						string pageId = NextPageId();
						clonedPageImage.SelectActiveFrame(FrameDimension.Page, currentFrame);
						Image scaledPageImage = ApplyFaxPageSettings(clonedPageImage, faxPageSettings);

						// A tracker given a non-1bpp image stores a dithered 1bpp version of it.
						FaxPageImageTracker pageImageTracker = new FaxPageImageTracker(scaledPageImage);
						pageImageTracker.Dirty = true;
						FaxAttributesTracker pageAttributesTracker = new FaxAttributesTracker((FaxPageAttributes)pageAttributes.Clone());
						pageAttributesTracker.Dirty = true;
						_pageImages.Add(pageId, pageImageTracker);
						_pageAttributes.Add(pageId, pageAttributesTracker);

						// When inserting at a fixed index, each later frame is inserted right
						// after the previous one, keeping the frame order.
						if (pageIndex == -1 || pageIndex == _pages.Count)
							_pages.Add(pageId);
						else
							_pages.Insert(pageIndex + currentFrame, pageId);
					}
				}
				catch (Exception e)
				{
					TraceTopics.UnifiedMessaging.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// The index is resolved through _pages; an out-of-range index throws from the list
		/// indexer.
		/// </summary>
		public void UpdatePage(int pageIndex, Image pageImage, FaxPageAttributes faxPageAttributes)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					TraceTopics.UnifiedMessaging.status("Invoked. pageIndex: {} {}", pageIndex, faxPageAttributes);

					UpdatePage(_pages[pageIndex], pageImage, faxPageAttributes);
				}
				catch (Exception e)
				{
					TraceTopics.UnifiedMessaging.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Checks that the page exists before inferring settings from the new image's size.
		/// </summary>
		public void UpdatePage(string pageId, Image pageImage, FaxPageAttributes faxPageAttributes)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					TraceTopics.UnifiedMessaging.status("Invoked. pageId={} {}", pageId, faxPageAttributes);

					Guard.ArgumentNotNull(pageImage, "pageImage");
					Guard.ArgumentNotNull(faxPageAttributes, "faxPageAttributes");

					if (!_pageImages.ContainsKey(pageId))
						throw new ArgumentException(string.Format(Localization.LoadStringWithThreadCulture("PAGE_NOT_FOUND_ERROR"), pageId));

					UpdatePage(pageId, pageImage, faxPageAttributes, InferFaxPageSettingsFromImage(pageImage));
				}
				catch (Exception e)
				{
					TraceTopics.UnifiedMessaging.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Replaces the page's image in place under the same id and marks it dirty, so the next
		/// save rewrites the existing stream.
		/// </summary>
		public void UpdatePage(string pageId, Image pageImage, FaxPageAttributes faxPageAttributes, FaxPageSettings faxPageSettings)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					TraceTopics.UnifiedMessaging.status("Invoked. pageId={} {} {}", pageId, faxPageAttributes, faxPageSettings);

					Guard.ArgumentNotNull(pageImage, "pageImage");
					Guard.ArgumentNotNull(faxPageAttributes, "faxPageAttributes");
					Guard.ArgumentNotNull(faxPageSettings, "faxPageSettings");

					if (_pageImages.ContainsKey(pageId))
					{
						FaxPageImageTracker tracker = _pageImages[pageId];
						// Cloning before the old tracker is disposed lets a caller pass back the
						// image returned by PageImage, which is the tracker's own object.
						Image clonedImage = (Image)pageImage.Clone();
						tracker.Dispose();

						// Only the first frame of the new image is kept. The replacement is
						// passed through ApplyFaxPageSettings, and the tracker dithers it if it is
						// not 1bpp.
						clonedImage.SelectActiveFrame(FrameDimension.Page, 0);
						tracker = new FaxPageImageTracker(ApplyFaxPageSettings(clonedImage, faxPageSettings));
						tracker.Dirty = true;
						_pageImages[pageId] = tracker;

						// PageAttributes creates fallback attributes if none exist; the caller's
						// object replaces them, as a clone, only when the != comparison finds it
						// is not the stored one.
						if ((FaxPageAttributes)PageAttributes(pageId) != faxPageAttributes)
						{
							FaxAttributesTracker attributesTracker = new FaxAttributesTracker((FaxPageAttributes)faxPageAttributes.Clone());
							attributesTracker.Dirty = true;
							_pageAttributes[pageId] = attributesTracker;
						}
					}
					else
					{
						throw new ArgumentException(string.Format(Localization.LoadStringWithThreadCulture("PAGE_NOT_FOUND_ERROR"), pageId));
					}
				}
				catch (Exception e)
				{
					TraceTopics.UnifiedMessaging.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Takes effect at once, both in memory and in scratch, unlike RemovePage, which waits for
		/// SaveAs. An unknown id is ignored.
		/// </summary>
		public void RemoveEnvelope(string envelopeId)
		{
			_envelopes.Remove(envelopeId);
			FileObject foundObject = _scratchStorage.FindObject(string.Format(@"Envelopes\{0}\Envelope Data", envelopeId), StgElementType.Stream);
			if (foundObject != null)
				_scratchStorage.DestroyStream(foundObject);
		}

		public void RemoveEnvelope(int envelopeIndex)
		{
			RemoveEnvelope(_envelopes.Keys[envelopeIndex]);
		}

		/// <summary>
		/// Only flags the trackers and drops the id from the page order; the streams are destroyed
		/// by the next SaveAs. An unknown id throws KeyNotFoundException.
		/// </summary>
		public void RemovePage(string pageId)
		{
			FaxPageImageTracker pageImage = _pageImages[pageId];
			pageImage.Deleted = true;

			if (_pageAttributes.ContainsKey(pageId))
			{
				FaxAttributesTracker attributes = _pageAttributes[pageId];
				attributes.Deleted = true;
			}

			_pages.Remove(pageId);
		}

		public void RemovePage(int pageIndex)
		{
			RemovePage(_pages[pageIndex]);
		}

		/// <summary>
		/// Reorders _pages only; the images, attributes and their ids are not changed.
		/// </summary>
		public void MovePage(int pageIndex, int newIndex)
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				try
				{
					TraceTopics.UnifiedMessaging.status("Invoked. pageIndex={}, newIndex={}", pageIndex, newIndex);

					if (pageIndex > _pages.Count)
						throw new ArgumentOutOfRangeException("pageIndex");

					if (newIndex > _pages.Count)
						throw new ArgumentOutOfRangeException("newIndex");

					if (pageIndex != newIndex)
					{
						// Moving up
						if (newIndex > pageIndex)
						{
							// Inserting before removing keeps pageIndex valid. With [A,B,C,D] and
							// MovePage(0,2), Insert gives [A,B,A,C,D] and RemoveAt(0) gives
							// [B,A,C,D]; a newIndex equal to the count moves the page to the end.
							_pages.Insert(newIndex, _pages[pageIndex]);
							_pages.RemoveAt(pageIndex);
						}
						else
						{
							// Moving to the end
							if (newIndex == -1 || newIndex == _pages.Count)
							{
								// A newIndex of -1 also means move to the end.
								_pages.Add(_pages[pageIndex]);
								_pages.RemoveAt(pageIndex);
							}
							else
							{
								// Just moving to a lower spot
								string pageId = _pages[pageIndex].ToString();
								// Removing first is correct here because newIndex is before
								// pageIndex. With [A,B,C,D] and MovePage(3,1), the result is
								// [A,D,B,C].
								_pages.RemoveAt(pageIndex);
								_pages.Insert(newIndex, pageId);
							}
						}
					}
				}
				catch (Exception e)
				{
					TraceTopics.UnifiedMessaging.exception(e);
					throw;
				}
			}
		}

		/// <summary>
		/// A page with an image but no attributes gets new attributes whose resolution is taken
		/// from its image. They are added as a clean tracker, so they are written only if they
		/// later change. An unknown id returns null.
		/// </summary>
		public FaxPageAttributes PageAttributes(string pageId)
		{
			if (!_pageAttributes.ContainsKey(pageId))
			{
				if (_pageImages.ContainsKey(pageId))
				{
					FaxPageAttributes attributes = new FaxPageAttributes();

					// Supply the page resolution based on the image as a fallback
					Image image = PageImage(pageId);
					// Convert.ToInt32 rounds the float dpi to the nearest integer, so 203.9
					// becomes 204.
					attributes.Resolution = new PageResolution(Convert.ToInt32(image.HorizontalResolution), Convert.ToInt32(image.VerticalResolution));

					FaxAttributesTracker trackedAttributes = new FaxAttributesTracker(attributes);
					_pageAttributes.Add(pageId, trackedAttributes);

					return (FaxPageAttributes)trackedAttributes;
				}
				else
				{
					return null;
				}
			}
			else
			{
				return (FaxPageAttributes)_pageAttributes[pageId];
			}
		}

		public FaxPageAttributes PageAttributes(int pageIndex)
		{
			return PageAttributes(_pages[pageIndex]);
		}

		/// <summary>
		/// Returns the tracker's own image, not a copy; it is disposed by UpdatePage, LoadFrom and
		/// Dispose, so callers must not keep it past those calls.
		/// </summary>
		public Image PageImage(string pageId)
		{
			if (!_pageImages.ContainsKey(pageId))
				return null;

			return _pageImages[pageId];
		}

		public Image PageImage(int pageIndex)
		{
			return PageImage(_pages[pageIndex]);
		}

		/// <summary>
		/// Returns null for an out-of-range index instead of throwing.
		/// </summary>
		public FaxEnvelope Envelope(int envelopeIndex)
		{
			if ((envelopeIndex < 0) || (envelopeIndex >= _envelopes.Keys.Count))
				return null;

			string envelopeId = _envelopes.Keys[envelopeIndex];
			if (!_envelopes.ContainsKey(envelopeId))
				return null;

			return (FaxEnvelope)_envelopes[envelopeId];
		}

		public string PageId(int pageIndex)
		{
			return _pages[pageIndex];
		}

		public string EnvelopeId(int envelopeIndex)
		{
			return _envelopes.Keys[envelopeIndex];
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Parses the hexadecimal part of the last, highest sorted key and adds one: "0000000A.TIF"
		/// gives "0000000B.TIF", and an empty list gives "00000000.TIF". A last key that is not
		/// hexadecimal throws FormatException.
		/// </summary>
		private string NextPageId()
		{
			int id = 0;

			if (_pageImages.Count > 0)
			{
				string currentId = _pageImages.Keys[_pageImages.Count - 1];
				id = Convert.ToInt32(Path.GetFileNameWithoutExtension(currentId), 16);
				id++;
			}

			return String.Format("{0:X8}.TIF", id);
		}

		/// <summary>
		/// Same scheme for envelopes, producing names such as "00000000.ENV".
		/// </summary>
		private string NextEnvelopeId()
		{
			int id = 0;

			if (_envelopes.Count > 0)
			{
				string currentId = _envelopes.Keys[_envelopes.Count - 1];
				id = Convert.ToInt32(Path.GetFileNameWithoutExtension(currentId), 16);
				id++;
			}

			return String.Format("{0:X8}.ENV", id);
		}

		/// <summary>
		/// Any earlier scratch file is closed and deleted first. A failure to get a temp name is
		/// turned into an IOException, traced and rethrown before any storage is created.
		/// </summary>
		private void CreateScratchStorage()
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				if (_scratchStorage != null)
					DeleteScratchStorage();

				try
				{
					if (!PathUtilities.TryGetSafeTempFileName(out _scratchFileName))
						throw new IOException();

					TraceTopics.Session.verbose("Scratch file created: {}", _scratchFileName);
				}
				catch (Exception e)
				{
					TraceTopics.Session.exception(e, Localization.LoadStringWithThreadCulture("TEMPFILE_CREATE_FAILED"));
					throw;
				}

				_scratchStorage = IStorageWrapper.Create(_scratchFileName);
			}
		}

		/// <summary>
		/// The storage must be disposed before File.Delete, which would otherwise find the file
		/// still open. Only an IOException from the delete is swallowed, as a warning.
		/// </summary>
		private void DeleteScratchStorage()
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				if (_scratchStorage != null)
				{
					_scratchStorage.Dispose();
					_scratchStorage = null;

					try
					{
						File.Delete(_scratchFileName);
					}
					catch (IOException e)
					{
						TraceTopics.UnifiedMessaging.warning("Unable to delete scratch storage file: {}", e.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Releases every page image and empties the list; attributes and envelopes are left as
		/// they are.
		/// </summary>
		private void DisposePageImages()
		{
			using (ScopeTrace methodScope = TraceTopics.UnifiedMessaging.scope())
			{
				foreach (KeyValuePair<string, FaxPageImageTracker> entry in _pageImages)
				{
					entry.Value.Dispose();
				}

				_pageImages.Clear();
			}
		}

		#endregion

		#region Private Methods (Nested)
		/// <summary>
		/// Base Tracker class - contains common properties
		/// </summary>
		abstract class StorageTracker
		{
			#region Constructors and Destructors
			protected StorageTracker()
			{
			}
			#endregion
			#region Public Properties
			/// <summary>
			/// True when the in-memory object is newer than its scratch stream, or has no stream
			/// yet; the save steps clear it after writing.
			/// </summary>
			public bool Dirty
			{
				set
				{
					_bIsDirty = value;
				}
				get
				{
					return _bIsDirty;
				}
			}

			/// <summary>
			/// Set by RemovePage; PurgeDeletedStreams destroys the stream and drops the tracker
			/// only when a stream exists.
			/// </summary>
			public bool Deleted
			{
				set
				{
					_bIsDeleted = value;
				}
				get
				{
					return _bIsDeleted;
				}
			}
			#endregion

			#region Protected Fields
			/// <summary>
			/// Holds the wrapped attributes, image or envelope; each subclass's implicit operator
			/// casts it back to its own type.
			/// </summary>
			protected object _storageObject;
			bool _bIsDirty;
			bool _bIsDeleted;
			#endregion
		}

		/// <summary>
		/// Attributes Tracker Class 
		/// </summary>
		/// <remarks>
		/// This class attaches to the AttributeChange event handler
		/// </remarks>
		class FaxAttributesTracker : StorageTracker
		{
			#region Constructors and Destructors
			/// <summary>
			/// Starts clean and subscribes to AttributeChange, so any later edit of the wrapped
			/// attributes marks them Dirty without the caller doing so.
			/// </summary>
			public FaxAttributesTracker(FaxPageAttributes pageAttributes)
			{
				_storageObject = pageAttributes;
				Dirty = false;
				Deleted = false;

				// Attach the dirty flag to the AttributeChange handler
				pageAttributes.AttributeChange += new EventHandler<AttributeEventArgs>(pageAttributes_AttributeChange);
			}

			public static implicit operator FaxPageAttributes(FaxAttributesTracker from)
			{
				return (FaxPageAttributes)from._storageObject;
			}

			#endregion

			#region Event Handlers
			void pageAttributes_AttributeChange(object sender, AttributeEventArgs e)
			{
				// Set Dirty flag
				Dirty = true;
			}
			#endregion
		}

		/// <summary>
		/// Fax image tracker subclass
		/// </summary>
		partial class FaxPageImageTracker : StorageTracker, IDisposable
		{
			#region Constructors and Destructors
			/// <summary>
			/// A non-1bpp image is not stored itself; FloydSteinbergDither1bpp's result is stored
			/// in its place.
			/// </summary>
			public FaxPageImageTracker(Image pageImage)
			{
				if (pageImage.PixelFormat != PixelFormat.Format1bppIndexed)
				{
					TraceTopics.UnifiedMessaging.verbose("The color depth of pageImage is not 1 bit-per-pixel.  Dithering will occur.");
					_storageObject = FloydSteinbergDither1bpp(pageImage);
				}
				else
				{
					_storageObject = pageImage;
				}
				Dirty = false;
				Deleted = false;
			}

			public static implicit operator Image(FaxPageImageTracker from)
			{
				return (Image)from._storageObject;
			}

			#endregion

			#region Private Methods
			
			/// <summary>
			/// Fills ditheringArray[y, x] with the average of R, G and B, so a pure red pixel (255,
			/// 0, 0) gives 85.
			/// </summary>
			private void InitDitheringArray(int width, int height, Bitmap bitmap, ref int[,] ditheringArray)
			{			
				// GetPixel is slow; 24bpp and 32bpp images use the fast path.
				switch (bitmap.PixelFormat)
				{
					case PixelFormat.Format24bppRgb:
					case PixelFormat.Format32bppRgb:
					case PixelFormat.Format32bppArgb:
						InitDitheringArrayFast(width, height, bitmap, ref ditheringArray);
						return;
					default:
						break;  // control will continue to the GetPixel version
				}

				// The fallback reads every pixel through GetPixel, column by column.
				for (int x = 0; x < width; ++x)
				{
					for (int y = 0; y < height; ++y)
					{
						Color pixel = bitmap.GetPixel(x, y);
						int rgb = (pixel.R + pixel.G + pixel.B) / 3;
						ditheringArray[y, x] = rgb;
					}
				}
			}

			#endregion

			#region IDisposable Members

			/// <summary>
			/// Setting the field to null makes a second Dispose do nothing; after this, the
			/// implicit operator returns null.
			/// </summary>
			public void Dispose()
			{
				if (_storageObject != null)
				{
					((Image)_storageObject).Dispose();
					_storageObject = null;
				}
			}

			#endregion
		}

		/// <summary>
		/// Envelope tracker class
		/// </summary>
		class FaxEnvelopeTracker : StorageTracker
		{
			#region Constructors and Destructors
			/// <summary>
			/// Starts clean; AddEnvelope sets Dirty after wrapping a new envelope.
			/// </summary>
			public FaxEnvelopeTracker(FaxEnvelope faxEnvelope)
			{
				_storageObject = faxEnvelope;
				Dirty = false;
			}
			#endregion

			#region Public Operators
			public static implicit operator FaxEnvelope(FaxEnvelopeTracker from)
			{
				return (FaxEnvelope)from._storageObject;
			}
			#endregion
		}
		#endregion
	
		#region Private Fields
		/// <summary>
		/// Replaced on every load; Dispose deletes its backing file.
		/// </summary>
		private IStorageWrapper _scratchStorage;
		/// <summary>
		/// Keyed by page id ("XXXXXXXX.TIF" in hexadecimal). The sorted keys drive NextPageId and
		/// the fallback page order.
		/// </summary>
		readonly SortedList<string, FaxPageImageTracker> _pageImages = new SortedList<string, FaxPageImageTracker>();
		/// <summary>
		/// Uses the same page ids as _pageImages, but a page may have no entry until PageAttributes
		/// creates one.
		/// </summary>
		readonly SortedList<string, FaxAttributesTracker> _pageAttributes = new SortedList<string, FaxAttributesTracker>();
		/// <summary>
		/// Keyed by envelope id ("XXXXXXXX.ENV"), and indexed by position through Envelope and
		/// EnvelopeId.
		/// </summary>
		readonly SortedList<string, FaxEnvelopeTracker> _envelopes = new SortedList<string, FaxEnvelopeTracker>();
		/// <summary>
		/// The document's page order; every index-based page method resolves through this list.
		/// </summary>
		readonly List<string> _pages = new List<string>();
		/// <summary>
		/// Path of the scratch file, kept so DeleteScratchStorage can delete it after closing the
		/// storage.
		/// </summary>
		string _scratchFileName = String.Empty;
		#endregion

		#region Public Properties
		/// <summary>
		/// Counts entries in the page order, so pages removed with RemovePage are excluded even
		/// before their streams are purged.
		/// </summary>
		public int PageCount
		{
			get
			{
				return _pages.Count;
			}
		}

		public int EnvelopeCount
		{
			get
			{
				return _envelopes.Count;
			}
		}
		#endregion

		#region IDisposable Members
		bool is_disposed = false;

		/// <summary>
		/// Managed cleanup runs only when disposing is true and only the first time; is_disposed is
		/// set in every case.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!is_disposed)
			{
				if (disposing)
				{
					DisposePageImages();
					DeleteScratchStorage();
				}
			}

			is_disposed = true;
		}

		/// <summary>
		/// SuppressFinalize is called so the runtime does not also finalize this object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
