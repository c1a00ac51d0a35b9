// Stand-in for the outside Renderer.Core video renderer: draws planar YUV 4:2:0 frames into a
// WriteableBitmap.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Renderer.Core
{
    public class WriteableBitmapSource : IDisposable
    {
        WriteableBitmap _bitmap;
        int _width;
        int _height;

        public ImageSource ImageSource
        {
            get { return _bitmap; }
        }

        /// <summary>
        /// Makes the bitmap; call it on the thread that shows the picture.
        /// </summary>
        public bool SetupSurface(int width, int height, FrameFormat format)
        {
            if (width <= 0 || height <= 0)
            {
                return false;
            }
            _width = width;
            _height = height;
            _bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Rgb24, null);
            return true;
        }

        /// <summary>
        /// Converts one frame (full-size Y, quarter-size U and V) to RGB and posts it to the bitmap's
        /// own thread, so the caller never waits for that thread.
        /// </summary>
        public void Render(byte[] y, byte[] u, byte[] v)
        {
            WriteableBitmap bitmap = _bitmap;
            if (null == bitmap)
            {
                return;
            }
            int width = _width;
            int height = _height;
            byte[] rgb = new byte[width * height * 3];
            int halfWidth = (width + 1) / 2;
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    int c = (row / 2) * halfWidth + col / 2;
                    double yy = y[row * width + col];
                    double uu = u[c] - 128;
                    double vv = v[c] - 128;
                    int i = (row * width + col) * 3;
                    rgb[i] = Clamp(yy + 1.402 * vv);
                    rgb[i + 1] = Clamp(yy - 0.344 * uu - 0.714 * vv);
                    rgb[i + 2] = Clamp(yy + 1.772 * uu);
                }
            }
            bitmap.Dispatcher.BeginInvoke(new Action(() =>
            {
                bitmap.WritePixels(new Int32Rect(0, 0, width, height), rgb, width * 3, 0);
            }));
        }

        static byte Clamp(double value)
        {
            return (byte)Math.Max(0, Math.Min(255, value));
        }

        public void Dispose()
        {
            _bitmap = null;
        }
    }
}
