namespace storybox
{
    public partial class SBDocument
    {
        /// <summary>
        /// Rewrites the body in the default document font (family and size; bold, italic and the
        /// like stay). A body whose formatting is preserved is left alone unless force is set.
        /// </summary>
        public void ChangeBodyFont(bool force)
        {
            if ((PreserveFormat && !force) || string.IsNullOrEmpty(Body))
                return;
            using (RichTextBoxEx rtb = new RichTextBoxEx())
            {
                try
                {
                    rtb.SetRTF(Body);
                }
                catch (System.ArgumentException)
                {
                    return;
                }
                rtb.SelectAll();
                rtb.SetSelectionFont(Program.DocumentFont);
                Body = rtb.Rtf;
            }
        }
    }
}
