/*
 * Builds badged variants of an image by drawing one container's picture over another's, and
 * memoizes each result in the shared lazy cache. Every property asks _Cache for a key made of the
 * resource id plus a size-and-kind suffix, and runs its factory only on a miss. Icons are composed
 * first through AddBadge. The Image, Bitmap and BitmapSource variants are then derived from those
 * cached icons, so reading BitmapSource16 first also fills the Icon, Icon16 and Bitmap16 entries.
 * GetImagePlacement decides where, and how large, the badge is drawn on the original.
 */
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace PELMEDEX.ResourcesCommon
{
    public class CompositeImageContainer : IImageContainer
    {
        /// <summary>
        /// Base of every cache key this container uses; the suffixes appended below keep the
        /// per-size and per-kind entries apart.
        /// </summary>
        protected readonly string _ResourceId;
        /// <summary>
        /// Cache shared with the creator; ImageContainerCache passes itself, so composite results
        /// live in the same dictionary as the plain containers.
        /// </summary>
        protected readonly IResourcesLazyCache _Cache;

        /// <summary>
        /// The picture underneath and the one drawn on top; both are read per size, so each must
        /// supply the sizes requested from this container.
        /// </summary>
        private readonly IImageContainer _Original;
        private readonly IImageContainer _Badge;
        private readonly ImageOverlayPosition _Position;

        #region ctors
        public CompositeImageContainer(string resourceId, IResourcesLazyCache cache, IImageContainer original, IImageContainer badge, ImageOverlayPosition position)
        {
            // Position is validated by Guard before any field is set.
            Guard.ArgumentIsValidEnumValue<ImageOverlayPosition>(position, "position");

            _ResourceId = resourceId;
            _Cache = cache;
            _Original = original;
            _Badge = badge;
            _Position = position;
        }

        #endregion

        public Icon Icon
        {
            get
            {
                // Composes at the sources' own size; with position None, AddBadge returns the
                // original's icon unchanged and that instance is what gets cached.
                return _Cache.Get(_ResourceId, () => AddBadge(_Original.Icon, _Badge.Icon, _Position));
            }
        }

        /// <summary>
        /// An Icon obtained from the source with the specified size.
        /// </summary>
        public Icon Icon16
        {
            get
            {
                // The size suffix separates this entry from Icon's, which uses the bare id.
                return _Cache.Get(_ResourceId + "16x16", () => AddBadge(_Original.Icon16, _Badge.Icon16, _Position));

            }
        }

        /// <summary>
        /// An Icon obtained from the source with the specified size.
        /// </summary>
        public Icon Icon24
        {
            get
            {
                return _Cache.Get(_ResourceId + "24x24", () => AddBadge(_Original.Icon24, _Badge.Icon24, _Position));

            }
        }

        /// <summary>
        /// An Icon obtained from the source with the specified size.
        /// </summary>
        public Icon Icon32
        {
            get
            {
                return _Cache.Get(_ResourceId + "32x32", () => AddBadge(_Original.Icon32, _Badge.Icon16, _Position));

            }
        }

        /// <summary>
        /// An Icon obtained from the source with the specified size.
        /// </summary>
        public Icon Icon48
        {
            get
            {
                return _Cache.Get(_ResourceId + "48x48", () => AddBadge(_Original.Icon48, _Badge.Icon48, _Position));

            }
        }

        public Image Image
        {
            get
            {
                // Shares the bare id with Icon, yet it stays a separate entry with a
                // ResourcesLazyCache, whose keys are prefixed with the type's full name (Image
                // versus Icon).
                return _Cache.Get(_ResourceId, () => Icon.ToBitmap() as Image);
            }
        }

        public Image Image16
        {
            get
            {
                // Converts the cached badged Icon16, so the badge is drawn once per size however
                // many formats are read.
                return _Cache.Get(_ResourceId + "Image16x16", () => Icon16.ToBitmap() as Image);
            }
        }

        public Image Image24
        {
            get
            {
                return _Cache.Get(_ResourceId + "Image24x24", () => Icon24.ToBitmap() as Image);
            }
        }

        public Image Image32
        {
            get
            {
                return _Cache.Get(_ResourceId + "Image32x32", () => Icon32.ToBitmap() as Image);
            }
        }

        public Image Image48
        {
            get
            {
                return _Cache.Get(_ResourceId + "Image48x48", () => Icon48.ToBitmap() as Image);
            }
        }


        /// <summary>
        /// Will produce a stretched Image.
        /// </summary>
        public Bitmap Bitmap
        {
            get
            {
                // Prefers the composed icon; only when Icon is null are the two containers'
                // Bitmaps badged directly, which keeps icon-less sources working.
                return _Cache.Get(_ResourceId, () => Icon != null ? Icon.ToBitmap() : AddBadge(_Original.Bitmap, _Badge.Bitmap, _Position) as Bitmap);
            }
        }

        /// <summary>
        /// Produce a 16x16 Image.
        /// </summary>
        public Bitmap Bitmap16
        {
            get
            {
                // Without an icon there is no sized source, so the full Bitmap is returned instead
                // of a 16x16 one; the same fallback applies to the 24, 32 and 48 variants.
                return _Cache.Get(_ResourceId + "Bitmap16x16", () => Icon != null ? Icon16.ToBitmap() : Bitmap);
            }
        }

        /// <summary>
        /// Produce a 24x24 Image.
        /// </summary>
        public Bitmap Bitmap24
        {
            get
            {
                return _Cache.Get(_ResourceId + "Bitmap24x24", () => Icon != null ? Icon24.ToBitmap() : Bitmap);
            }
        }

        /// <summary>
        /// Produce a 32x32 Image.
        /// </summary>
        public Bitmap Bitmap32
        {
            get
            {
                return _Cache.Get(_ResourceId + "Bitmap32x32", () => Icon != null ? Icon32.ToBitmap() : Bitmap);
            }
        }

        /// <summary>
        /// Produce a 48x48 Image.
        /// </summary>
        public Bitmap Bitmap48
        {
            get
            {
                return _Cache.Get(_ResourceId + "Bitmap48x48", () => Icon != null ? Icon48.ToBitmap() : Bitmap);
            }
        }

        /// <summary>
        /// Will return a BitmapSource (most often used in WPF).
        /// </summary>
        public BitmapSource BitmapSource
        {
            get
            {
                // GetHbitmap creates a GDI bitmap handle that the caller must release;
                // CreateBitmapSource does that after converting.
                return _Cache.Get(_ResourceId + "BitmapImage", () => CreateBitmapSource(Bitmap.GetHbitmap()));
            }
        }

        /// <summary>
        /// Produce a 16x16 BitmapSource (most often used in WPF).
        /// </summary>
        public BitmapSource BitmapSource16
        {
            get
            {
                return _Cache.Get(_ResourceId + "BitmapImage16x16", () => CreateBitmapSource(Bitmap16.GetHbitmap()));
            }
        }

        /// <summary>
        /// Produce a 24x24 BitmapSource (most often used in WPF).
        /// </summary>
        public BitmapSource BitmapSource24
        {
            get
            {
                return _Cache.Get(_ResourceId + "BitmapImage24x24", () => CreateBitmapSource(Bitmap24.GetHbitmap()));
            }
        }

        /// <summary>
        /// Produce a 32x32 BitmapSource (most often used in WPF).
        /// </summary>
        public BitmapSource BitmapSource32
        {
            get
            {
                return _Cache.Get(_ResourceId + "BitmapImage32x32", () => CreateBitmapSource(Bitmap32.GetHbitmap()));
            }
        }

        /// <summary>
        /// Produce a 48x48 BitmapSource (most often used in WPF).
        /// </summary>
        public BitmapSource BitmapSource48
        {
            get
            {
                return _Cache.Get(_ResourceId + "BitmapImage48x48", () => CreateBitmapSource(Bitmap48.GetHbitmap()));
            }
        }


        private BitmapSource CreateBitmapSource(System.IntPtr Hbitmap)
        {
            // Converts the whole bitmap with no palette and no resizing.
            var result = Imaging.CreateBitmapSourceFromHBitmap(Hbitmap, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

            // Freezing makes the source immutable, so the single cached instance can be shared and
            // used from threads other than the one that created it.
            result.Freeze();
            // Releases the GDI handle passed in once the conversion is done.
            ImageContainerRes.DeleteObject(Hbitmap);

            return result;
        }
        #region Helpers
        /// <summary>
        /// Draws the badge onto a bitmap copy of the original icon and turns the result back into
        /// an Icon; None skips all drawing and returns the original instance itself.
        /// </summary>
        private static Icon AddBadge(Icon originalIcon, Icon badgeIcon, ImageOverlayPosition imageOverlayPosition)
        {
            if (imageOverlayPosition == ImageOverlayPosition.None)
                return originalIcon;

            var bitmap = originalIcon.ToBitmap();
            var badge = badgeIcon.ToBitmap();

            var canvas = Graphics.FromImage(bitmap);

            Size size;
            Point point;
            GetImagePlacement(imageOverlayPosition, bitmap.Size, out size, out point);

            canvas.DrawImage(badge, point.X, point.Y, size.Width, size.Height);
            canvas.Save();

            // GetHicon creates a new icon handle from the drawn bitmap, and Icon.FromHandle wraps
            // that handle without taking ownership of it.
            return Icon.FromHandle(bitmap.GetHicon());
        }

        /// <summary>
        /// Bitmap counterpart, used when the source has no icon; new Bitmap(original) makes a copy,
        /// so the original container's bitmap is never drawn on.
        /// </summary>
        private static Bitmap AddBadge(Bitmap originalBitmap, Bitmap badgeBitmap, ImageOverlayPosition imageOverlayPosition)
        {
            if (imageOverlayPosition == ImageOverlayPosition.None)
                return originalBitmap;

            var bitmap = new Bitmap(originalBitmap);

            var canvas = Graphics.FromImage(bitmap);

            Size size;
            Point point;
            GetImagePlacement(imageOverlayPosition, bitmap.Size, out size, out point);

            canvas.DrawImage(badgeBitmap, point.X, point.Y, size.Width, size.Height);
            canvas.Save();

            return bitmap;
        }


        /// <summary>
        /// The badge box defaults to the top-left quarter of the canvas; the position moves it to
        /// another quarter or, for Fill, stretches it over the whole canvas. On a 16x16 canvas,
        /// BottomRight gives size 8x8 at (8,8). On a 15x15 canvas the halves round down to 7, so
        /// the badge sits at (7,7) and leaves a one-pixel strip on the right and bottom.
        /// </summary>
        private static void GetImagePlacement(ImageOverlayPosition imageOverlayPosition, Size canvasSize, out Size size, out Point location)
        {
            var halfWidth = canvasSize.Width / 2;
            var halfHeight = canvasSize.Height / 2;

            size = new Size(halfWidth, halfHeight);
            location = new Point(0, 0);

            // Values not listed keep the top-left quarter at (0,0).
            switch (imageOverlayPosition)
            {
                case ImageOverlayPosition.Fill:
                    size = canvasSize;
                    break;
                case ImageOverlayPosition.BottomLeft:
                    location = new Point(0, halfHeight);
                    break;
                case ImageOverlayPosition.BottomRight:
                    location = new Point(halfWidth, halfHeight);
                    break;
                case ImageOverlayPosition.TopRight:
                    location = new Point(halfWidth, 0);
                    break;
            }
        }
        #endregion
    }
}
