// Stand-in for the outside Renderer.Core video renderer: the Direct3D renderer is not rebuilt.
// Its constructor always throws, so callers fall back to WriteableBitmapSource.
using System;
using System.Windows.Media;

namespace Renderer.Core
{
    public class D3DImageSource : IDisposable
    {
        public D3DImageSource()
        {
            throw new NotSupportedException("Direct3D rendering is not available in this stand-in.");
        }

        public ImageSource ImageSource
        {
            get { return null; }
        }

        public bool SetupSurface(int width, int height, FrameFormat format)
        {
            return false;
        }

        public void Render(byte[] y, byte[] u, byte[] v)
        {
        }

        public void Dispose()
        {
        }
    }
}
