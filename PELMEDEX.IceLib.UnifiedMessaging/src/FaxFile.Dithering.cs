using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace PELMEDEX.IceLib.UnifiedMessaging
{
	public partial class FaxFile
	{
		partial class FaxPageImageTracker
		{
			#region Private Methods

			/// <summary>
			/// Reduces an image of any depth to a black and white 1bpp bitmap of the same size and
			/// resolution. Each pixel's gray value (the average of R, G and B) is set to black below
			/// 128 and to white otherwise, and the difference is spread to the unvisited neighbours
			/// with the Floyd-Steinberg weights: 7/16 right, 3/16 below left, 5/16 below and 1/16
			/// below right. A mid-gray area thus comes out as an even mix of black and white dots.
			/// </summary>
			private Image FloydSteinbergDither1bpp(Image image)
			{
				Bitmap source = image as Bitmap;
				bool ownsSource = source == null;
				if (ownsSource)
				{
					source = new Bitmap(image);
				}

				try
				{
					int width = source.Width;
					int height = source.Height;
					int[,] ditheringArray = new int[height, width];
					InitDitheringArray(width, height, source, ref ditheringArray);

					Bitmap result = new Bitmap(width, height, PixelFormat.Format1bppIndexed);
					// An image without a resolution (0 dpi) keeps the new bitmap's default.
					if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
					{
						result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
					}

					BitmapData data = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
					try
					{
						int stride = Math.Abs(data.Stride);
						byte[] row = new byte[stride];
						for (int y = 0; y < height; ++y)
						{
							Array.Clear(row, 0, stride);
							for (int x = 0; x < width; ++x)
							{
								int oldValue = ditheringArray[y, x];
								int newValue = oldValue < 128 ? 0 : 255;
								// In the default 1bpp palette index 1 is white; the leftmost pixel
								// is the high bit of its byte.
								if (newValue == 255)
								{
									row[x >> 3] |= (byte)(0x80 >> (x & 7));
								}

								int error = oldValue - newValue;
								if (x + 1 < width)
								{
									ditheringArray[y, x + 1] += error * 7 / 16;
								}
								if (y + 1 < height)
								{
									if (x > 0)
									{
										ditheringArray[y + 1, x - 1] += error * 3 / 16;
									}
									ditheringArray[y + 1, x] += error * 5 / 16;
									if (x + 1 < width)
									{
										ditheringArray[y + 1, x + 1] += error / 16;
									}
								}
							}
							Marshal.Copy(row, 0, IntPtr.Add(data.Scan0, y * data.Stride), stride);
						}
					}
					finally
					{
						result.UnlockBits(data);
					}

					return result;
				}
				finally
				{
					if (ownsSource)
					{
						source.Dispose();
					}
				}
			}

			/// <summary>
			/// Fills ditheringArray[row, column] with the gray value (R + G + B) / 3 of each pixel,
			/// reading whole scan lines of a 24bpp or 32bpp bitmap instead of calling GetPixel.
			/// Pixels are stored blue, green, red (and alpha) in that order.
			/// </summary>
			private void InitDitheringArrayFast(int width, int height, Bitmap bitmap, ref int[,] ditheringArray)
			{
				int bytesPerPixel = bitmap.PixelFormat == PixelFormat.Format24bppRgb ? 3 : 4;
				BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
				try
				{
					byte[] row = new byte[width * bytesPerPixel];
					for (int y = 0; y < height; ++y)
					{
						Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), row, 0, row.Length);
						for (int x = 0; x < width; ++x)
						{
							int offset = x * bytesPerPixel;
							ditheringArray[y, x] = (row[offset] + row[offset + 1] + row[offset + 2]) / 3;
						}
					}
				}
				finally
				{
					bitmap.UnlockBits(data);
				}
			}

			#endregion
		}
	}
}
