using System;
using System.Collections.Generic;
using System.IO;


namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// This class describes an image file used 
    /// by the server.  ImageResource instances belong to ImageResourceCategoryConfiguration 
    /// instances that are sets of restriction limits for ImageResource members.  If 
    /// any want to add a new ImageResource they much do so within the constraints described
    /// in the category.
    /// </summary>
    public class ImageResource : IDeepCloneable, IEditableProvider
    {
        /// <summary>
        /// The chunk size only bounds each read; the total image size is unlimited because the
        /// chunks accumulate in a list.
        /// </summary>
        private const int _ReadBuffer = 5 * 1024; //5KB
        private bool _IsEditable;
        private bool _IgnoreEditable;

        /// <summary>
        /// Shared by every caller; it holds a zero-length array, so ImageStream on it yields an
        /// empty stream.
        /// </summary>
        internal static ImageResource Empty = new ImageResource(new byte[0]);

        internal byte[] ImageBytes;

		/// <summary>
        /// Returns the current image as a stream. Each time this method is called, 
        /// a new stream is returned. The caller is responsible for disposing the stream.
        /// </summary>
        public Stream ImageStream 
		{ 
			get 
			{ 
				// Not writable, and wraps the internal array without copying, so every stream sees
				// the current bytes until ImageBytes is replaced.
				return new MemoryStream(ImageBytes, false);
			} 
		}

        /// <summary>
        /// Returns true if read/write properties have been changed and confguration is editable.
        /// </summary>
        public bool HasChanged { get; private set; }

        /// <summary>
        /// Copies the bytes so that the clone and the source never share an array; the editability
        /// flags and HasChanged start out false.
        /// </summary>
        private ImageResource(ImageResource copy)
        {
            PELMEDEX.Guard.ArgumentNotNull(copy, "copy");

            byte[] imageBytes = new byte[copy.ImageBytes.Length];
            Array.Copy(copy.ImageBytes, imageBytes, imageBytes.Length);
            ImageBytes = imageBytes;
        }

        private ImageResource(byte[] imageBytes)
        {
            PELMEDEX.Guard.ArgumentNotNull(imageBytes, "imageBytes");
            // Keeps the caller's array without copying, so later changes to that array show
            // through this instance.
            ImageBytes = imageBytes;
        }

        /// <summary>
        /// Sets the value of the image property used by ImageStream property.
        /// </summary>
        /// <param name="filePath">The full path to a image file.</param>
        public void SetImage(string filePath)
        {
            CheckIsEditable();

            // Checked before reading so that a missing file raises FileNotFoundException rather
            // than leaving an empty image.
            if (!File.Exists(filePath)) throw new FileNotFoundException();
            ImageBytes = ReadFileBytes(filePath);
            HasChanged = true;
        }

        /// <summary>
        /// Sets the value of the image property used by ImageStream property.
        /// </summary>
        /// <param name="imageStream">The stream of a loaded image.</param>
        public void SetImage(Stream imageStream)
        {
            // The editability check comes before argument validation, so a read-only resource
            // throws even when imageStream is null.
            CheckIsEditable();

            PELMEDEX.Guard.ArgumentNotNull(imageStream, "imageStream");
            if (!imageStream.CanRead) throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("READ_STREAM_ERROR"));
            // The BinaryReader in ReadStreamBytes disposes the caller's stream once it has been
            // read.
            ImageBytes = ReadStreamBytes(imageStream);
            HasChanged = true;
        }

        private static byte[] ReadFileBytes(string filePath)
        {
            byte[] fileBytes = new byte[0];
            // When the file vanishes between the checks, an empty array results instead of an
            // exception.
            if (File.Exists(filePath))
            {
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    fileBytes = ReadStreamBytes(fileStream);
                }
            }
            return fileBytes;
        }

        private static byte[] ReadStreamBytes(Stream stream)
        {
            List<byte> bytes = new List<byte>();
            using (BinaryReader binaryReader = new BinaryReader(stream))
            {
                byte[] buffer = binaryReader.ReadBytes(_ReadBuffer);
                // ReadBytes returns fewer bytes only at the end of the stream and an empty array
                // once it is exhausted, which ends the loop.
                while (buffer.Length > 0)
                {
                    bytes.AddRange(buffer);
                    buffer = binaryReader.ReadBytes(_ReadBuffer);
                }
            }
            return bytes.ToArray();
        }

        internal static ImageResource FromBytes(byte[] imageBytes)
        {
            return new ImageResource(imageBytes);
        }

        #region -IEditableProvider & Creator-
        private void CheckIsEditable()
        {
            // IgnoreEditable lets internal code set images even when the resource has not been
            // flagged editable.
            if (!_IsEditable && !_IgnoreEditable)
                throw new InvalidOperationException(Localization.LoadStringWithThreadCulture("PROPERTY_SET_NOT_ALLOWED"));
        }

        internal void FlagAsUnchanged()
        {
            HasChanged = false;
        }

        internal void IgnoreEditable(bool ignoreEditable)
        {
            _IgnoreEditable = ignoreEditable;
        }

        /// <summary>
        /// Creates a copy of the current ImageResource.
        /// </summary>
        /// <returns>
        /// A copy of the ImageResource.
        /// </returns>
        public object Clone()
        {
            // A deep copy of the bytes only; the clone has HasChanged false and is not editable
            // until it is flagged.
            return new ImageResource(this);
        }

        void IEditableProvider.FlagEditable(bool isEditable)
        {
            _IsEditable = isEditable;
        }
        bool IEditableProvider.IsEditable { get { return _IsEditable; } }
        #endregion

        
    }
}
