/*
 * Provides the cache that hands out image containers by id, plus a container that derives every
 * size and format from one Icon. ImageContainerCache creates each ImageContainerRes or
 * CompositeImageContainer once per id and hands itself to them, so their derived images land in
 * the same dictionary. ImageContainerIcon caches nothing: each property builds a new Icon, Bitmap
 * or BitmapSource from the base icon on every read.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace PELMEDEX.ResourcesCommon
{
    public class ImageContainerCache : ResourcesLazyCache
    {
        private readonly ResourceManager _resourceManager;
        /// <summary>
        /// Passed through to ImageContainerRes; it stays null when the single-argument constructor
        /// is used.
        /// </summary>
        private readonly string _alternateSuffix;

        #region ctors
        public ImageContainerCache(ResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
        }
        public ImageContainerCache(ResourceManager resourceManager, string alternateSuffix)
        {
            _resourceManager = resourceManager; 
            _alternateSuffix = alternateSuffix;
        }
        #endregion

        public IImageContainer Get(string id)
        {
            // The factory runs only on the first request for this id; later calls return the
            // stored container, so one container per id exists for the cache's lifetime.
            return Get(id, () => new ImageContainerRes(id, _alternateSuffix, _resourceManager, this));
        }

        public IImageContainer GetComposite(string id, IImageContainer original, IImageContainer badge)
        {
            // Badges default to the bottom-right quarter.
            return GetComposite(id, original, badge, ImageOverlayPosition.BottomRight);
        }            

        public IImageContainer GetComposite(string id, 
                                            IImageContainer original, 
                                            IImageContainer badge,
                                            ImageOverlayPosition imageOverlayPosition)
        {
            // Composite ids share the key space of Get, since both store an IImageContainer. A Get
            // and a GetComposite with the same id return whichever was created first, and any
            // later original, badge or position arguments are ignored.
            return Get(id, () => new CompositeImageContainer(id, this, original, badge, imageOverlayPosition));
        }
    }

    public class ImageContainerIcon : IImageContainer
    {
        private readonly Icon _baseIcon;

        public ImageContainerIcon(Icon baseIcon)
        {
            _baseIcon = baseIcon;
        }

        public Icon Icon
        {
            get { return _baseIcon; }
        }

        public Icon Icon16
        {
            // Icon(Icon, Size) picks the image in the base icon closest to the requested size; a
            // new Icon is built on every read.
            get { return new Icon(_baseIcon, new Size(16, 16)); }
        }

        public Icon Icon24
        {
            get { return new Icon(_baseIcon, new Size(24, 24)); }
        }

        public Icon Icon32
        {
            get { return new Icon(_baseIcon, new Size(32, 32)); }
        }

        public Icon Icon48
        {
            get { return new Icon(_baseIcon, new Size(48, 48)); }
        }

        public Image Image
        {
            // Each read makes a new Bitmap that the caller owns.
            get { return Icon.ToBitmap(); }
        }

        public Image Image16
        {
            get { return Icon16.ToBitmap(); }
        }

        public Image Image24
        {
            get { return Icon24.ToBitmap(); }
        }

        public Image Image32
        {
            get { return Icon32.ToBitmap(); }
        }

        public Image Image48
        {
            get { return Icon48.ToBitmap(); }
        }


        /// <summary>
        /// Will produce a stretched Image.
        /// </summary>
        public Bitmap Bitmap
        {
            // Full-size icon as a Bitmap, with the same content as Image.
            get { return Icon.ToBitmap(); }
        }

        /// <summary>
        /// Produce a 16x16 Image.
        /// </summary>
        public Bitmap Bitmap16
        {
            get { return Icon16.ToBitmap(); }
        }

        /// <summary>
        /// Produce a 24x24 Image.
        /// </summary>
        public Bitmap Bitmap24
        {
            get { return Icon24.ToBitmap(); }
        }

        /// <summary>
        /// Produce a 32x32 Image.
        /// </summary>
        public Bitmap Bitmap32
        {
            get { return Icon32.ToBitmap(); }
        }

        /// <summary>
        /// Produce a 48x48 Image.
        /// </summary>
        public Bitmap Bitmap48
        {
            get { return Icon48.ToBitmap(); }
        }

        /// <summary>
        /// Will return a BitmapSource (most often used in WPF).
        /// </summary>
        public BitmapSource BitmapSource
        {
            // Runs Icon, ToBitmap and GetHbitmap on each read, so every BitmapSource is a fresh
            // frozen copy.
            get { return CreateBitmapSource(Bitmap.GetHbitmap()); }
        }

        /// <summary>
        /// Produce a 16x16 BitmapSource (most often used in WPF).
        /// </summary>
        public BitmapSource BitmapSource16
        {
            get { return CreateBitmapSource(Bitmap16.GetHbitmap()); }
        }

        /// <summary>
        /// Produce a 24x24 BitmapSource (most often used in WPF).
        /// </summary>
        public BitmapSource BitmapSource24
        {
            get { return CreateBitmapSource(Bitmap24.GetHbitmap()); }
        }

        /// <summary>
        /// Produce a 32x32 BitmapSource (most often used in WPF).
        /// </summary>
        public BitmapSource BitmapSource32
        {
            get { return CreateBitmapSource(Bitmap32.GetHbitmap()); }
        }

        /// <summary>
        /// Produce a 48x48 BitmapSource (most often used in WPF).
        /// </summary>
        public BitmapSource BitmapSource48
        {
            get { return CreateBitmapSource(Bitmap48.GetHbitmap()); }
        }


        private BitmapSource CreateBitmapSource(System.IntPtr Hbitmap)
        {
            try
            {
                var result = Imaging.CreateBitmapSourceFromHBitmap(Hbitmap, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

                result.Freeze();

                return result;
            }
            finally
            {
                // The finally releases the GDI handle even when the conversion or Freeze throws.
                ImageContainerRes.DeleteObject(Hbitmap);
            }
        }
    }
}
