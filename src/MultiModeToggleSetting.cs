/*
 * Holds one boolean option with separate values for normal and full-screen display, and returns or
 * sets the value for whichever mode the main form is in now. The string constructor parses the
 * form ToString writes, so a setting round-trips as text such as "True,False".
 */
namespace storybox
{
    using System;

    public class MultiModeToggleSetting
    {
        private bool mFullScreen;
        private bool mNormal;

        public MultiModeToggleSetting(string val)
        {
            // Any part count other than two uses only the first part, for both modes; e.g. "true"
            // makes normal and full screen both true. Convert.ToBoolean accepts only true or false
            // text.
            string[] strArray = val.Split(new char[] { ',' });
            if (strArray.Length == 2)
            {
                this.mNormal = Convert.ToBoolean(strArray[0]);
                this.mFullScreen = Convert.ToBoolean(strArray[1]);
            }
            else
            {
                this.mNormal = Convert.ToBoolean(strArray[0]);
                this.mFullScreen = this.mNormal;
            }
        }

        public MultiModeToggleSetting(bool normal, bool fullscreen)
        {
            this.mNormal = normal;
            this.mFullScreen = fullscreen;
        }

        public override string ToString()
        {
            return (this.mNormal.ToString() + "," + this.mFullScreen.ToString());
        }

        public bool NormalSetting
        {
            get
            {
                return this.mNormal;
            }
            set
            {
                this.mNormal = value;
            }
        }

        public bool FullScreenSetting
        {
            get
            {
                return this.mFullScreen;
            }
            set
            {
                this.mFullScreen = value;
            }
        }

        /// <summary>
        /// Uses the full-screen value only when the form exists and reports full screen; before the
        /// form exists, reads and writes go to the normal value.
        /// </summary>
        public bool Setting
        {
            get
            {
                if ((Program.appForm != null) && Program.appForm.IsInFullScreen)
                {
                    return this.mFullScreen;
                }
                return this.mNormal;
            }
            set
            {
                if ((Program.appForm != null) && Program.appForm.IsInFullScreen)
                {
                    this.mFullScreen = value;
                }
                else
                {
                    this.mNormal = value;
                }
            }
        }
    }
}
