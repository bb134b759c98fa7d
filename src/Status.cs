/*
 * Value type pairing a numeric id with display text and a color.
 */
using System.Drawing;

namespace storybox
{
    public struct Status
    {
        public int id;
        public string text;
        public System.Drawing.Color color;
    }
}
