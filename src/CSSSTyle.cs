/*
 * Builds CSS text for one paragraph style, either as a named class rule through Style and
 * StyleString or as a bare declaration list through ToInlineString. The public fields hold the raw
 * values: font size and first-line indent as numeric strings, and margins as em values. Both
 * outputs use the same conversions: the font size is halved and divided by
 * Program.DocumentFont.Size, and the indent is divided by 150. The zeroCenterIndents flag passed
 * to StyleString or ToInlineString stays stored, so it also affects later reads of Style.
 */
using System;

namespace storybox
{
    public class CSSSTyle
    {
        public String name;
        public String alignment;
        public String firstLineIndent;
        public String fontSize;
        public float topMargin;
        public float bottomMargin;
        private Boolean mKindleFix;
        public Boolean generateListStyle;
        /// <summary>
        /// Defaults to true, so a centred style gets a zero text-indent unless a caller passes
        /// false. Unlike mKindleFix, it is not reset at the end of each call.
        /// </summary>
        private Boolean mZeroCenterIndents = true;

        public CSSSTyle()
        {
        }

        /// <summary>
        /// Copies every value except name and mZeroCenterIndents, so the copy needs its own name. A
        /// null template leaves all values at their defaults.
        /// </summary>
        public CSSSTyle(CSSSTyle template)
        {
            if (template != null)
            {
                alignment = template.alignment;
                firstLineIndent = template.firstLineIndent;
                fontSize = template.fontSize;
                topMargin = template.topMargin;
                bottomMargin = template.bottomMargin;
                mKindleFix = template.mKindleFix;
                generateListStyle = template.generateListStyle;
            }
        }

        /// <summary>
        /// Sets both flags, reads Style, then resets mKindleFix to false. mZeroCenterIndents keeps
        /// the value given here.
        /// </summary>
        public String StyleString(Boolean kindleFix, Boolean zeroCenterIndents = true)
        {
            mZeroCenterIndents = zeroCenterIndents;
            mKindleFix = kindleFix;
            String retVal = Style;
            mKindleFix = false;
            return retVal;
        }

        public String ToInlineString(Boolean KindleFix, Boolean zeroCenterIndents = true)
        {
            mZeroCenterIndents = zeroCenterIndents;
            mKindleFix = KindleFix;

            float firstLineIndentF = 0f;
            String retVal = "";

            // A size is written only when half of fontSize differs from the document font size.
            // Convert.ToInt32 throws if fontSize is not an integer string.
            if ((fontSize != null) && ((Convert.ToInt32(fontSize) / 2) != Program.DocumentFont.Size))
            {
                float fSize = (float)Convert.ToDouble(fontSize);
                fSize = fSize / 2;
                fSize = fSize / (float)Program.DocumentFont.Size;
                retVal += "font-size: " + fSize + "em; ";
            }

            if (alignment != null)
            {
                retVal += "text-align: " + alignment + "; ";
            }

            if (firstLineIndent != null)
            {
                // A centred style gets 0em while zeroing is on; otherwise the raw value is divided
                // by 150, so "300" becomes 2em.
                if ((mZeroCenterIndents == false) || (alignment != "center"))
                {
                    firstLineIndentF = (Convert.ToInt32(firstLineIndent) / 150f);
                    retVal += "text-indent: " + firstLineIndentF + "em; ";

                }
                else
                {
                    retVal += "text-indent: 0em; ";
                }
            }
            else
            {
                retVal += "text-indent: 0em; ";
            }

            // Unlike Style, zero or negative margins are left out here rather than written as 0.
            if (topMargin > 0)
            {
                retVal += "margin-top: " + topMargin + "em; ";
            }

            if (bottomMargin > 0)
            {
                retVal += "margin-bottom: " + bottomMargin + "em; ";
            }

            mKindleFix = false;

            return retVal;
        }

        public String Style
        {
            get
            {
                float firstLineIndentF = 0f;
                // The selector is .sb followed by name, so name should be set before this is read.
                String retVal = ".sb" + name + " {\r\n";

                // Example: fontSize "24" gives 12. With a 10-point document font this is 24 / 2 /
                // 10 = 1.2em; with a 12-point font no font-size line is written.
                if ((fontSize != null) && ((Convert.ToInt32(fontSize) / 2) != Program.DocumentFont.Size))
                {
                    float fSize = (float) Convert.ToDouble(fontSize);
                    fSize = fSize / 2;
                    fSize = fSize / (float) Program.DocumentFont.Size;
                    retVal += "\tfont-size: " + fSize + "em;\r\n";
                }

                if (alignment != null)
                {
                    retVal += "\ttext-align: " + alignment + ";\r\n";
                }

                if (firstLineIndent != null)
                {
                    // firstLineIndentF stays 0 on both zero-indent paths, and that value feeds the
                    // list rule below.
                    if ((mZeroCenterIndents == false) || (alignment != "center"))
                    {
                        firstLineIndentF = (Convert.ToInt32(firstLineIndent)/150f);
					    retVal += "\ttext-indent: " + firstLineIndentF + "em;\r\n";
                    }
                    else
                    {
                        retVal += "\ttext-indent: 0em;\r\n";
                    }
                }
                else
                {
                    retVal += "\ttext-indent: 0em;\r\n";
                }

                // The rule always sets display and all four margins explicitly; a top or bottom
                // margin that is not positive is written as 0.
                retVal += "\tdisplay: block;\r\n";

                if (topMargin > 0)
                {
                   retVal += "\tmargin-top: " + topMargin + "em;\r\n";
                }
                else
                {
                    retVal += "\tmargin-top: 0;\r\n";
                }

                if (bottomMargin > 0)
                {
                    retVal += "\tmargin-bottom: " + bottomMargin + "em;\r\n";
                }
                else
                {
                    retVal += "\tmargin-bottom: 0;\r\n";
                }

                retVal += "\tmargin-left: 0;\r\n";
                retVal += "\tmargin-right: 0;\r\n";

                retVal += "\t}\r\n";

                // The companion .sbbul rule indents by half the computed first-line indent. It is
                // 0em when the indent was absent or zeroed for centring.
                if (generateListStyle)
                {
                    retVal += ".sbbul" + name + "{\r\n";
                    retVal += "\tmargin-left: " + (firstLineIndentF/2f) + "em;\r\n";
                    retVal += "\t}\r\n";
                }

                return retVal;
            }
        }

        /// <summary>
        /// Compares only the formatting values and ignores name and generateListStyle, so two
        /// styles with different names can be equal. s must not be null.
        /// </summary>
        public Boolean Equals(CSSSTyle s)
        {
            return ((s.alignment == alignment) && (s.firstLineIndent == firstLineIndent) && (s.fontSize == fontSize) && (s.topMargin == topMargin) && (s.bottomMargin == bottomMargin));
        }
    }
}
