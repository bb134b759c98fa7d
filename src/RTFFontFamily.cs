/*
 * Holds a font's RTF family control word; Set accepts only the eight family words, reports whether
 * it took the name, and otherwise keeps the previous value, which starts empty.
 */
namespace storybox
{
    class RTFFontFamily
    {
        public string mFontFamily = "";

        public bool Set(string name)
        {
            if (name == @"\fnil" || name == @"\froman" || name == @"\fswiss" || name == @"\fmodern" ||
                name == @"\fscript" || name == @"\fdecor" || name == @"\ftech" || name == @"\fbidi")
            {
                mFontFamily = name;
                return true;
            }

            return false;
        }

        public bool IsEqual(RTFFontFamily ff)
        { 
            return ff.mFontFamily == mFontFamily;
        }

    }
}
