/*
 * Supplies one named resource as icons, images, bitmaps and WPF bitmap sources at several sizes.
 * Each getter asks the injected cache for a key built from the resource id plus a size-specific
 * suffix, along with a factory that builds the value. Every sized or converted form is derived
 * from the base Icon or Bitmap getter, so the chain runs: resource lookup, then Icon, then scaled
 * Icon, then Bitmap, then BitmapSource. Resource lookup tries the alternate-suffixed name before
 * the plain id.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace PELMEDEX.ResourcesCommon
{
	public class ImageContainerRes : IImageContainer
	{
		private readonly string _ResourceId;
		/// <summary>
		/// Null when built through the three-argument constructor; appending null to a string adds
		/// nothing, so the first lookup then uses the plain id.
		/// </summary>
		private readonly string _AlternateSuffix;
		private readonly ResourceManager _ResourceManager;
		private readonly IResourcesLazyCache _Cache;

		/// <summary>
		/// Win32 call that frees a GDI object; used to release the HBITMAP created for each
		/// BitmapSource.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		public ImageContainerRes(string resourceId, ResourceManager resourceManager, IResourcesLazyCache cache)
		{
			_ResourceId = resourceId;
			_ResourceManager = resourceManager;
			_Cache = cache;
		}

		public ImageContainerRes(string resourceId, string alternateSuffix, ResourceManager resourceManager, IResourcesLazyCache cache)
		{
			_ResourceId = resourceId;
			_AlternateSuffix = alternateSuffix;
			_ResourceManager = resourceManager;
			_Cache = cache;
		}

		private object GetObjectFromResourceManager(string resourceId)
		{
			// Tries the suffixed name first, e.g. id "Save" with suffix "Dark" looks up
			// "SaveDark".
			var resource = _ResourceManager.GetObject(resourceId + _AlternateSuffix);
			if (resource != null)
			{
				return resource;
			}
			// Falls back to _ResourceId rather than the parameter, which agree for every caller
			// here; yields null when neither name exists.
			return _ResourceManager.GetObject(_ResourceId);
		}

		#region IImageContainer Members

		public Icon Icon
		{
			get
			{
				return _Cache.Get(
					_ResourceId,
					delegate { return GetObjectFromResourceManager(_ResourceId) as Icon; });
			}
		}

		public Icon Icon16
		{
			get
			{
				// The sized Icon constructor picks the image in the source icon that best matches
				// 16x16.
				return _Cache.Get(
					_ResourceId + "16x16",
					delegate { return new Icon(Icon, new Size(16, 16)); });
			}
		}

		public Icon Icon24
		{
			get
			{
				return _Cache.Get(
					_ResourceId + "24x24",
					delegate { return new Icon(Icon, new Size(24, 24)); });
			}
		}

		public Icon Icon32
		{
			get
			{
				return _Cache.Get(
					_ResourceId + "32x32",
					delegate { return new Icon(Icon, new Size(32, 32)); });
			}
		}

		public Icon Icon48
		{
			get
			{
				return _Cache.Get(
					_ResourceId + "48x48",
					delegate { return new Icon(Icon, new Size(48, 48)); });
			}
		}

		public Image Image
		{
			get
			{
				return _Cache.Get<Image>(
					_ResourceId,
					delegate { return Icon.ToBitmap(); });
			}
		}

		public Image Image16
		{
			get
			{
				return _Cache.Get<Image>(
					_ResourceId + "Image16x16",
					delegate { return Icon16.ToBitmap(); });
			}
		}

		public Image Image24
		{
			get
			{
				return _Cache.Get<Image>(
					_ResourceId + "Image24x24",
					delegate { return Icon24.ToBitmap(); });
			}
		}

		public Image Image32
		{
			get
			{
				return _Cache.Get<Image>(
					_ResourceId + "Image32x32",
					delegate { return Icon32.ToBitmap(); });
			}
		}

		public Image Image48
		{
			get
			{
				return _Cache.Get<Image>(
					_ResourceId + "Image48x48",
					delegate { return Icon48.ToBitmap(); });
			}
		}

		public Bitmap Bitmap
		{
			get
			{
				return _Cache.Get(
					_ResourceId,
					delegate
					{
						// An icon resource takes precedence; the bitmap resource is looked up only
						// when no icon is found.
						if (Icon != null)
						{
							return Icon.ToBitmap();
						}
						return GetObjectFromResourceManager(_ResourceId) as Bitmap;
					});
			}
		}

		public Bitmap Bitmap16
		{
			get
			{
				return _Cache.Get(
					_ResourceId + "Bitmap16x16",
					delegate
					{
						if (Icon != null)
						{
							return Icon16.ToBitmap();
						}
						// Without an icon the sized bitmaps return the full-size Bitmap unscaled.
						return Bitmap;
					});
			}
		}

		public Bitmap Bitmap24
		{
			get
			{
				return _Cache.Get(
					_ResourceId + "Bitmap24x24",
					delegate
					{
						if (Icon != null)
						{
							return Icon24.ToBitmap();
						}
						return Bitmap;
					});
			}
		}

		public Bitmap Bitmap32
		{
			get
			{
				return _Cache.Get(
					_ResourceId + "Bitmap32x32",
					delegate
					{
						if (Icon != null)
						{
							return Icon32.ToBitmap();
						}
						return Bitmap;
					});
			}
		}

		public Bitmap Bitmap48
		{
			get
			{
				return _Cache.Get(
					_ResourceId + "Bitmap48x48",
					delegate
					{
						if (Icon != null)
						{
							return Icon48.ToBitmap();
						}
						return Bitmap;
					});
			}
		}

		public BitmapSource BitmapSource
		{
			get
			{
				// GetHbitmap allocates a GDI bitmap handle, which CreateBitmapSource deletes after
				// copying.
				return _Cache.Get(
					_ResourceId + "BitmapImage",
					() => CreateBitmapSource(Bitmap.GetHbitmap()));
			}
		}

		public BitmapSource BitmapSource16
		{
			get
			{
				return _Cache.Get(
					_ResourceId + "BitmapImage16x16",
					() => CreateBitmapSource(Bitmap16.GetHbitmap()));
			}
		}

		public BitmapSource BitmapSource24
		{
			get
			{
				return _Cache.Get(
					_ResourceId + "BitmapImage24x24",
					() => CreateBitmapSource(Bitmap24.GetHbitmap()));
			}
		}

		public BitmapSource BitmapSource32
		{
			get
			{
				return _Cache.Get(
					_ResourceId + "BitmapImage32x32",
					() => CreateBitmapSource(Bitmap32.GetHbitmap()));
			}
		}

		public BitmapSource BitmapSource48
		{
			get
			{
				return _Cache.Get(
					_ResourceId + "BitmapImage48x48",
					() => CreateBitmapSource(Bitmap48.GetHbitmap()));
			}
		}

		#endregion
		private BitmapSource CreateBitmapSource(IntPtr Hbitmap)
		{
			// Copies the HBITMAP pixels into a WPF source with no palette, covering the whole
			// bitmap because the rectangle is empty.
			var retVal = Imaging.CreateBitmapSourceFromHBitmap(Hbitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
			// Freezing makes the source read-only so it can be used from other threads and handed
			// out repeatedly.
			retVal.Freeze();

			if (Hbitmap != IntPtr.Zero)
			{
				// Once copied, the handle is no longer needed; without this step each call would
				// leave a GDI object allocated.
				DeleteObject(Hbitmap);
			}

			return retVal;
		}
	}
}
