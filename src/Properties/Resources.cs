using System.Drawing;

namespace storybox.Properties
{
    /// <summary>The tab images of the document view; the art is missing, so each is a blank placeholder.</summary>
    internal static class Resources
    {
        internal static Bitmap Document { get { return new Bitmap(16, 16); } }
        internal static Bitmap Photo { get { return new Bitmap(16, 16); } }
        internal static Bitmap Bubble6 { get { return new Bitmap(16, 16); } }
        internal static Bitmap AlignRight { get { return new Bitmap(16, 16); } }
    }
}
