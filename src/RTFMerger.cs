/*
 * Joins RTF strings into one document: the first string added becomes the base, and each later one
 * is parsed and appended to it with its color and font tables merged in. Saving, reading the text,
 * Replace and RemoveStruckText all act on that base, so AddDocument must be called first.
 */
using System;
using System.Linq;
using System.IO;

namespace storybox
{
    class RTFMerger
    {
        RTFDocument mRtfDocument; 

        public void AddDocument(string rtf)
        {
            if(mRtfDocument == null)
            {
                mRtfDocument = new RTFDocument();
                mRtfDocument.Load(rtf);
            }
            else
            {
                RTFDocument doc = new RTFDocument();
                doc.Load(rtf);
                mRtfDocument.Append(doc);
            }
        }

        public void SaveDocument(Stream fs)
        {
            mRtfDocument.Save(fs);
        }

        public string GetDocument()
        {
            return mRtfDocument.RTF;
        }

        public void Replace(string oldValue, string newValue)
        {
            this.mRtfDocument.Replace(oldValue, newValue);
        }

        public RTFDocument Document
        {
            get
            {
                return mRtfDocument;
            }
        }

        public void RemoveStruckText()
        {
            mRtfDocument.RemoveStruckText();
        }
    }
}
