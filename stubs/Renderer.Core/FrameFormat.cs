// Stand-in for the outside Renderer.Core video renderer: the pixel format a surface is set up with.
namespace Renderer.Core
{
    public enum FrameFormat
    {
        RGB24
    }
}
