using System.Drawing;
using System.Windows.Media.Imaging;

namespace PELMEDEX.ResourcesCommon
{
    /// <summary>
    ///     Contract for a class that exposes graphic images.
    /// </summary>
    /// <seealso cref="Icon" />
    /// <seealso cref="Image" />
    /// <seealso cref="Bitmap" />
    /// <seealso cref="BitmapSource" />
    public interface IImageContainer
    {
        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>The icon.</value>
        Icon Icon { get; }

        /// <summary>
        /// Gets the 16x16 icon.
        /// </summary>
        /// <value>The 16x16 icon.</value>
        Icon Icon16 { get; }

        /// <summary>
        /// Gets the 24x24 icon.
        /// </summary>
        /// <value>The 24x24 icon.</value>
        Icon Icon24 { get; }

        /// <summary>
        /// Gets the 32x32 icon.
        /// </summary>
        /// <value>The 32x32 icon.</value>
        Icon Icon32 { get; }

        /// <summary>
        /// Gets the 48x48 icon.
        /// </summary>
        /// <value>The 48x48 icon.</value>
        Icon Icon48 { get; }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>The image.</value>
        Image Image { get; }

        /// <summary>
        /// Gets the 16x16 image.
        /// </summary>
        /// <value>The 16x16 image.</value>
        Image Image16 { get; }

        /// <summary>
        /// Gets the 24x24 image.
        /// </summary>
        /// <value>The 24x24 image.</value>
        Image Image24 { get; }

        /// <summary>
        /// Gets the 32x32 image.
        /// </summary>
        /// <value>The 32x32 image.</value>
        Image Image32 { get; }

        /// <summary>
        /// Gets the 48x48 image.
        /// </summary>
        /// <value>The 48x48 image.</value>
        Image Image48 { get; }

        /// <summary>
        /// Gets the bitmap.
        /// </summary>
        /// <value>The bitmap.</value>
        Bitmap Bitmap { get; }

        /// <summary>
        /// Gets the 16x16 bitmap.
        /// </summary>
        /// <value>The 16x16 bitmap.</value>
        Bitmap Bitmap16 { get; }

        /// <summary>
        /// Gets the 24x24 bitmap.
        /// </summary>
        /// <value>The 24x24 bitmap.</value>
        Bitmap Bitmap24 { get; }

        /// <summary>
        /// Gets the 32x32 bitmap.
        /// </summary>
        /// <value>The 32x32 bitmap.</value>
        Bitmap Bitmap32 { get; }

        /// <summary>
        /// Gets the 48x48 bitmap.
        /// </summary>
        /// <value>The 48x48 bitmap.</value>
        Bitmap Bitmap48 { get; }

        /// <summary>
        /// Gets the bitmap source.
        /// </summary>
        /// <value>The bitmap source.</value>
        BitmapSource BitmapSource { get; }

        /// <summary>
        /// Gets the 16x16 bitmap source.
        /// </summary>
        /// <value>The 16x16 bitmap source.</value>
        BitmapSource BitmapSource16 { get; }

        /// <summary>
        /// Gets the 24x24 bitmap source.
        /// </summary>
        /// <value>The 24x24 bitmap source.</value>
        BitmapSource BitmapSource24 { get; }

        /// <summary>
        /// Gets the 32x32 bitmap source.
        /// </summary>
        /// <value>The 32x32 bitmap source.</value>
        BitmapSource BitmapSource32 { get; }

        /// <summary>
        /// Gets the 48x48 bitmap source.
        /// </summary>
        /// <value>The 48x48 bitmap source.</value>
        BitmapSource BitmapSource48 { get; }
    }
}
