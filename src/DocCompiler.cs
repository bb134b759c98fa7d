/*
 * Turns the documents picked for export into plain text, one RTF document, or an ePub package that
 * an external program can turn into mobi. Compile does the shared work. It walks the included
 * documents in order and builds one RTF page per document from its heading, synopsis, body and
 * notes. It also applies the capital-word and raised-initial markers, fills in the marker words
 * and converts quotes, dashes and dots. MakeText flattens those pages through a rich text box, and
 * MakeRTF merges them and expands the [ri] markers. MakeEpub turns each page into XHTML, replaces
 * picture markers with image links and zips everything with the package files. Compile carries a
 * chapter count, a last-was-scene flag and a fresh-start flag from one document to the next, so
 * the order of docs changes the output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows.Forms;
using Ionic.Zip;

namespace storybox
{
    /// <summary>
    /// Compiles the documents chosen in the Export dialog into one plain text, one RTF or an ePub
    /// file (and from the ePub a mobi through Calibre or KindleGen). Every document becomes its
    /// heading (all but scenes), synopsis, body and notes as asked; consecutive scenes are parted
    /// by the scene separator and a chapter or act starts a new page. The marker words
    /// [chnum] [pgnum] [author] [title] [sbnewpage] [sbscene] [doctitle] are filled in.
    /// </summary>
    public class DocCompiler
    {
        /// <summary>
        /// UTF-8 without a byte order mark, used for every text entry of the ePub archive.
        /// </summary>
        private static readonly Encoding Utf8 = new UTF8Encoding(false);
        /// <summary>
        /// Opening of an RTF document with Times New Roman as font f0. It is left open on purpose:
        /// each user appends content and the closing brace itself.
        /// </summary>
        private const string Header = @"{\rtf1\ansi\deff0{\fonttbl{\f0\froman Times New Roman;}}";

        public bool IncludeChildren { get; set; }
        public bool IncludeUnmarked { get; set; }
        /// <summary>
        /// On by default. When off, Compile never loads bodies, so no page gets caps, a raised
        /// initial or HasText.
        /// </summary>
        public bool IncludeBody { get; set; } = true;
        public bool IncludeSynopsis { get; set; }
        public bool IncludeNotes { get; set; }
        public bool TypographerQuotes { get; set; }
        public bool ExcludeStrikeoutText { get; set; }
        public bool OpenToFirstText { get; set; }
        public bool NoFirstParagraphIndent { get; set; }
        public bool RaisedInitial { get; set; }
        public bool ConvertToEllipses { get; set; }
        public bool ConvertToEmdash { get; set; }
        public bool InlineCSS { get; set; }
        public bool KindleFix { get; set; }
        /// <summary>The number of first words of every scene put in capitals; 0 leaves them.</summary>
        public int CapsFirstWords { get; set; }
        /// <summary>
        /// Empty by default. Escape turns null into nothing as well, so an unset separator adds
        /// only an empty centred paragraph between scenes.
        /// </summary>
        public string SceneSeparator { get; set; } = "";
        /// <summary>
        /// When null or empty, MakeEpub uses a new random urn:uuid as the package identifier
        /// instead.
        /// </summary>
        public string ISBN { get; set; }
        /// <summary>
        /// KindleGen selects Program.KindleGenPath. Any other value makes MakeMobi search for
        /// Calibre's ebook-convert.exe.
        /// </summary>
        public Export.EbookFormatConverters MobiFormatConverter { get; set; }

        /// <summary>The plain text of the compiled documents.</summary>
        public string MakeText(List<Export.ExportDocument> docs, string fileName)
        {
            // Pages are compiled without page breaks, so [pgnum] and [sbnewpage] become empty and
            // no \page is written.
            var text = new StringBuilder();
            foreach (Page page in Compile(docs, false))
                using (var box = new RichTextBoxEx())
                {
                    // The rich text box turns the page's RTF into plain text. Trailing newlines
                    // and form feeds are then dropped, and the [ri] markers are stripped by
                    // mapping them to empty strings.
                    box.SetRTF(page.Rtf);
                    text.Append(RaisedInitials(box.Text.TrimEnd('\n').Replace("\f", ""), "", "")).Append('\n');
                }
            // Every CRLF is first collapsed to LF, then each LF becomes the platform newline. This
            // way an existing CRLF never ends up as CR CR LF.
            return text.ToString().Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
        }

        /// <summary>One RTF document of the compiled documents (fileName is "" when printing).</summary>
        public string MakeRTF(List<Export.ExportDocument> docs, string fileName)
        {
            // The merger joins the per-page RTF documents into one.
            var merger = new RTFMerger();
            foreach (Page page in Compile(docs, true))
                merger.AddDocument(page.Rtf);
            // With no included documents the merger never gets a document, so an empty RTF
            // document is added to give GetDocument something to return.
            if (merger.Document == null) merger.AddDocument(Header + "}");
            // Markers are expanded after merging. \fs48 is in half-points, so the initial is bold
            // 24 pt against the 12 pt body.
            return RaisedInitials(merger.GetDocument(), @"{\b\fs48 ", "}");
        }

        /// <summary>The [ri]...[/ri] markers (either case) put as open and close.</summary>
        private static string RaisedInitials(string text, string open, string close)
        {
            // Only the exact spellings [ri], [/ri], [RI] and [/RI] are replaced. Mixed-case forms
            // such as [Ri] stay as text.
            return text.Replace("[ri]", open).Replace("[/ri]", close).Replace("[RI]", open).Replace("[/RI]", close);
        }

        /// <summary>
        /// Writes an ePub (mimetype, container, OPF, NCX, a title page, one XHTML page per document,
        /// the stylesheet and the pictures the text links); for a .mobi file name the ePub is handed
        /// to the converter. False when nothing was made.
        /// </summary>
        public bool MakeEpub(List<Export.ExportDocument> docs, string fileName)
        {
            // The extension test ignores case. For a mobi target the ePub is still built first,
            // under the same path with the .epub extension.
            bool mobi = fileName.EndsWith(".mobi", StringComparison.OrdinalIgnoreCase);
            string epubName = mobi ? Path.ChangeExtension(fileName, ".epub") : fileName;
            var converter = new HTMLConverter { ExcludeStrikeoutText = ExcludeStrikeoutText };
            var pages = new List<HTMLDoc>();
            // Picture documents are keyed by their archive path "images/ID.png". A picture linked
            // from several pages is therefore stored once.
            var pictures = new Dictionary<string, SBDocument>();
            // The compiled list is kept because pages[i] comes from compiled[i]. The start-page
            // search further down relies on those indices matching.
            List<Page> compiled = Compile(docs, true);
            foreach (Page page in compiled)
            {
                var rtfd = new RTFDocument();
                rtfd.Load(page.Rtf);
                // The page title is XML-escaped before it goes into the XHTML head.
                string html = converter.RTF2HTML(rtfd, "style.css", SecurityElement.Escape(page.Document.Title));
                // Picture markers are replaced after the RTF-to-HTML conversion, since they travel
                // through the RTF as plain text.
                html = LinkPictures(html, pictures);
                pages.Add(new HTMLDoc(html, page.Document));
            }
            // CSS inlining happens after the image links are in place, so it works on each page's
            // final HTML.
            if (InlineCSS)
                foreach (HTMLDoc page in pages) page.html = converter.InlineCSS(page.html);

            string title = Program.Project.Title, author = Program.Project.Author;
            string uid = string.IsNullOrEmpty(ISBN) ? "urn:uuid:" + Guid.NewGuid() : ISBN;
            // An existing file is deleted first, so the archive starts empty instead of opening
            // the old file's entries.
            if (File.Exists(epubName)) File.Delete(epubName);
            using (var zip = new ZipFile(epubName))
            {
                // The OCF container format requires mimetype as the first entry, stored
                // uncompressed. That is why it is added first and compression is switched off.
                zip.AddEntry("mimetype", Encoding.ASCII.GetBytes("application/epub+zip")).CompressionMethod = CompressionMethod.None;
                // container.xml tells readers where the package document is, OEBPS/content.opf,
                // which is written further down.
                zip.AddEntry("META-INF/container.xml", "<?xml version=\"1.0\"?>\n<container version=\"1.0\" xmlns=\"urn:oasis:names:tc:opendocument:xmlns:container\">\n<rootfiles><rootfile full-path=\"OEBPS/content.opf\" media-type=\"application/oebps-package+xml\"/></rootfiles>\n</container>", Utf8);
                zip.AddEntry("OEBPS/style.css", converter.StyleSheet(KindleFix), Utf8);
                zip.AddEntry("OEBPS/title.xhtml", TitlePage(title, author), Utf8);
                // The manifest and spine start with the fixed entries. The title page is always
                // first in reading order.
                var manifest = new StringBuilder("<item id=\"css\" href=\"style.css\" media-type=\"text/css\"/>\n<item id=\"ncx\" href=\"toc.ncx\" media-type=\"application/x-dtbncx+xml\"/>\n<item id=\"title\" href=\"title.xhtml\" media-type=\"application/xhtml+xml\"/>\n");
                var spine = new StringBuilder("<itemref idref=\"title\"/>\n");
                var navPoints = new StringBuilder();
                // Page i becomes page(i+1).xhtml with manifest id p(i+1) and a navPoint n(i+1)
                // with playOrder i+1. For example, the third page is page3.xhtml, p3, n3 and
                // playOrder 3.
                for (int i = 0; i < pages.Count; i++)
                {
                    string name = "page" + (i + 1) + ".xhtml";
                    zip.AddEntry("OEBPS/" + name, pages[i].html, Utf8);
                    manifest.Append("<item id=\"p" + (i + 1) + "\" href=\"" + name + "\" media-type=\"application/xhtml+xml\"/>\n");
                    spine.Append("<itemref idref=\"p" + (i + 1) + "\"/>\n");
                    navPoints.Append("<navPoint id=\"n" + (i + 1) + "\" playOrder=\"" + (i + 1) + "\"><navLabel><text>" + SecurityElement.Escape(pages[i].docInfo.Title) +
                        "</text></navLabel><content src=\"" + name + "\"/></navPoint>\n");
                }
                // Each picture is disposed after use, and one with no image is skipped. Its
                // manifest id is "img" plus the document ID.
                foreach (var picture in pictures)
                    using (var image = picture.Value.Picture)
                        if (image != null)
                        {
                            var png = new MemoryStream();
                            image.Save(png, ImageFormat.Png);
                            zip.AddEntry("OEBPS/" + picture.Key, png.ToArray());
                            manifest.Append("<item id=\"img" + picture.Value.ID + "\" href=\"" + picture.Key + "\" media-type=\"image/png\"/>\n");
                        }
                // The first chapter, or the first page with text, not the story's heading.
                int first = compiled.FindIndex(p => p.HasText || p.Document.RealDocType == SBDocument.DocumentTypes.Chapter);
                // The start page is used only when OpenToFirstText is on and a match exists. For
                // example, a match at index 2 gives page3.xhtml, because page file numbers start
                // at 1. Otherwise readers open at title.xhtml.
                string start = OpenToFirstText && first >= 0 ? "page" + (first + 1) + ".xhtml" : "title.xhtml";
                // OPF 2.0 package with the language fixed to "en". Title, author and identifier
                // are XML-escaped, and the guide's text reference points at the chosen start page.
                zip.AddEntry("OEBPS/content.opf", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<package xmlns=\"http://www.idpf.org/2007/opf\" version=\"2.0\" unique-identifier=\"uid\">\n" +
                    "<metadata xmlns:dc=\"http://purl.org/dc/elements/1.1/\" xmlns:opf=\"http://www.idpf.org/2007/opf\">\n<dc:title>" + SecurityElement.Escape(title) + "</dc:title>\n<dc:creator opf:role=\"aut\">" +
                    SecurityElement.Escape(author) + "</dc:creator>\n<dc:language>en</dc:language>\n<dc:identifier id=\"uid\">" + SecurityElement.Escape(uid) + "</dc:identifier>\n</metadata>\n" +
                    "<manifest>\n" + manifest + "</manifest>\n<spine toc=\"ncx\">\n" + spine + "</spine>\n<guide><reference type=\"text\" title=\"Start\" href=\"" + start + "\"/></guide>\n</package>", Utf8);
                // The NCX dtb:uid repeats the package identifier so the two files agree.
                zip.AddEntry("OEBPS/toc.ncx", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<ncx xmlns=\"http://www.daisy.org/z3986/2005/ncx/\" version=\"2005-1\">\n<head><meta name=\"dtb:uid\" content=\"" +
                    SecurityElement.Escape(uid) + "\"/></head>\n<docTitle><text>" + SecurityElement.Escape(title) + "</text></docTitle>\n<navMap>\n" + navPoints + "</navMap>\n</ncx>", Utf8);
                // Nothing is written to disk until Save.
                zip.Save();
            }
            // For a plain ePub target the result is always true. For mobi it depends on the
            // conversion.
            return mobi ? MakeMobi(epubName, fileName) : true;
        }

        private bool MakeMobi(string epubName, string fileName)
        {
            // KindleGen's path comes from program settings; otherwise ebook-convert.exe is looked
            // up.
            string exe = MobiFormatConverter == Export.EbookFormatConverters.KindleGen ? Program.KindleGenPath : Program.FindExePath("ebook-convert.exe");
            // With no converter, the user is told where the ePub was left, and false tells the
            // caller that the mobi was not made.
            if (string.IsNullOrEmpty(exe))
            {
                Program.appForm.ShowMessageBox("No mobi converter (Calibre or KindleGen) was found. The ePub was kept: " + epubName, "Export", MessageBoxButtons.OK);
                return false;
            }
            // KindleGen gets only a file name after -o, and the ePub sits in fileName's folder.
            // Calibre takes the full input and output paths.
            string args = MobiFormatConverter == Export.EbookFormatConverters.KindleGen
                ? "\"" + epubName + "\" -o \"" + Path.GetFileName(fileName) + "\""
                : "\"" + epubName + "\" \"" + fileName + "\"";
            // The converter runs without a window, and this call blocks until it exits. No timeout
            // is set.
            using (Process p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false, CreateNoWindow = true }))
                p.WaitForExit();
            // Success is decided by whether the output file exists, not by the process exit code.
            return File.Exists(fileName);
        }

        private static string TitlePage(string title, string author)
        {
            // Title and author are XML-escaped. The title appears both as the page title and as a
            // centred h1, with the author centred below it.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<html xmlns=\"http://www.w3.org/1999/xhtml\">\n<head><title>" + SecurityElement.Escape(title) +
                "</title><link href=\"style.css\" rel=\"stylesheet\" type=\"text/css\"/></head>\n<body>\n<h1 style=\"text-align:center\">" + SecurityElement.Escape(title) +
                "</h1>\n<h3 style=\"text-align:center\">" + SecurityElement.Escape(author) + "</h3>\n</body>\n</html>";
        }

        /// <summary>Turns [picture=ID] into an image of that picture document, kept for the package.</summary>
        private static string LinkPictures(string html, Dictionary<string, SBDocument> pictures)
        {
            int pos;
            // Each pass finds the first marker still in the text and replaces it. The inserted img
            // tag never contains "[picture=", so the loop moves forward.
            while ((pos = html.IndexOf("[picture=", StringComparison.Ordinal)) >= 0)
            {
                int end = html.IndexOf(']', pos);
                int id;
                // The 9 is the length of "[picture=". For "[picture=42]" this parses 42, giving
                // images/42.png. A missing ']' or a non-numeric ID stops the loop and leaves that
                // marker and the rest as they are.
                if (end < 0 || !int.TryParse(html.Substring(pos + 9, end - pos - 9), out id)) break;
                SBDocument doc = Program.Project.OpenDocument(id);
                string name = "images/" + id + ".png";
                // An ID with no document has its marker removed and records no picture.
                if (doc != null) pictures[name] = doc;
                html = html.Substring(0, pos) + (doc == null ? "" : "<img src=\"" + name + "\" alt=\"" + SecurityElement.Escape(doc.Title) + "\"/>") + html.Substring(end + 1);
            }
            return html;
        }

        /// <summary>
        /// One compiled document. HasText is true only when its body had non-blank text.
        /// </summary>
        private class Page
        {
            public SBDocument Document;
            public string Rtf;
            public bool HasText;
        }

        /// <summary>One RTF per included document: its heading, parts and markers, in export order.</summary>
        private List<Page> Compile(List<Export.ExportDocument> docs, bool pageBreaks)
        {
            var pages = new List<Page>();
            // Running chapter count. It rises at each Chapter, so documents before the first
            // chapter get 0 for [chnum] and the third chapter and what follows it get 3.
            int chapter = 0;
            // lastWasScene allows a separator only between consecutive scenes. capsNext marks the
            // next body with text as the first after a heading, or the first of the export, for
            // the raised initial.
            bool lastWasScene = false, capsNext = true;
            foreach (Export.ExportDocument item in docs.Where(d => d.Include && d.Document != null))
            {
                SBDocument doc = item.Document;
                var type = doc.RealDocType;
                // Each page is built as its own RTF document, starting with the shared header.
                var rtf = new StringBuilder(Header);
                bool hasText = false;
                if (type == SBDocument.DocumentTypes.Chapter) chapter++;
                bool scene = type == SBDocument.DocumentTypes.Scene;
                if (scene && lastWasScene)
                    rtf.Append(@"\pard\qc " + Escape(SceneSeparator) + @"\par ");
                if (!scene)
                {
                    // A chapter or act gets \page only when pages already exist, so the first page
                    // never starts blank.
                    if (pageBreaks && pages.Count > 0 && (type == SBDocument.DocumentTypes.Chapter || type == SBDocument.DocumentTypes.Act)) rtf.Append(@"\page ");
                    // Headings are centred bold 16 pt (\fs32 in half-points) and return to 12 pt.
                    // A heading re-arms the raised initial.
                    rtf.Append(@"\pard\qc\b\fs32 " + Escape(doc.Title) + @"\b0\fs24\par\pard ");
                    capsNext = true;
                }
                if (IncludeSynopsis && !string.IsNullOrEmpty(doc.Synopsis))
                    rtf.Append(@"\pard\i " + Escape(doc.Synopsis) + @"\i0\par\pard ");
                // The heading part is closed here so it can be parsed as a complete document by
                // the merger, which the body and notes are then appended to.
                rtf.Append("}");
                var merger = new RTFMerger();
                merger.AddDocument(rtf.ToString());
                RTFDocument body = IncludeBody ? Body(doc.Body) : null;
                // A body with only whitespace is skipped completely: no caps, no raised initial,
                // capsNext stays set and HasText stays false.
                if (body != null && TextOf(body.Root).Trim().Length > 0)
                {
                    if (NoFirstParagraphIndent) FirstIndentToZero(body.Root);
                    // Capital words apply to scenes only. The raised initial is applied only to
                    // the first text after a heading, or the first of the export, and then
                    // capsNext is cleared.
                    StartText(body.Root, scene ? CapsFirstWords : 0, RaisedInitial && capsNext);
                    capsNext = false;
                    // The body's last paragraph is closed before the notes are appended, so the
                    // notes start a paragraph of their own.
                    CloseLastParagraph(body.Root);
                    merger.Document.Append(body);
                    hasText = true;
                }
                RTFDocument notes = IncludeNotes ? Body(doc.Notes) : null;
                if (notes != null) { CloseLastParagraph(notes.Root); merger.Document.Append(notes); }
                RTFDocument page = merger.Document;
                // Struck text is removed after merging, so it is cleared from the heading, body
                // and notes alike.
                if (ExcludeStrikeoutText) page.RemoveStruckText();
                // [pgnum] becomes an RTF PAGE field only in paged output. Project and document
                // strings are RTF-escaped before insertion.
                page.Replace("[chnum]", chapter.ToString());
                page.Replace("[pgnum]", pageBreaks ? @"{\field{\*\fldinst PAGE}}" : "");
                page.Replace("[author]", Escape(Program.Project.Author));
                page.Replace("[title]", Escape(Program.Project.Title));
                page.Replace("[doctitle]", Escape(doc.Title));
                page.Replace("[sbnewpage]", pageBreaks ? @"\page " : "");
                page.Replace("[sbscene]", Escape(SceneSeparator));
                // Starting each page with a space means the page's first quote is taken as an
                // opening quote.
                char previous = ' ';
                Transform(page.Root, ref previous);
                pages.Add(new Page { Document = doc, Rtf = page.RTF, HasText = hasText });
                lastWasScene = scene;
            }
            return pages;
        }

        /// <summary>The parsed body or notes; plain text is taken as one paragraph, nothing as null.</summary>
        private static RTFDocument Body(string text)
        {
            // Null or empty text gives null, which callers treat as nothing to append.
            if (string.IsNullOrEmpty(text)) return null;
            var doc = new RTFDocument();
            // Text already starting with {\rtf (leading whitespace allowed) is loaded as it is.
            // Anything else is escaped and wrapped into a one-paragraph RTF document.
            doc.Load(text.TrimStart().StartsWith(@"{\rtf") ? text : Header + Escape(text) + @"\par}");
            return doc;
        }

        private static string Escape(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in text ?? "")
            {
                if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c == '\n') sb.Append(@"\par ");
                else if (c == '\r') continue;
                else if (c > 127) sb.Append(@"\u" + (int)c + "?");
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Walks the text sections in document order, recursing only into groups of type
        /// NORMAL_GROUP. A text section is one with an empty Name and a non-empty Value.
        /// </summary>
        private static IEnumerable<RTFSection> TextSections(RTFGroup group)
        {
            for (int i = 0; i < group.SectionCount; i++)
            {
                RTFSection s = group.Section(i);
                if (s.IsGroupMarker)
                {
                    RTFGroup g = group.Group(s.GroupID);
                    if (g != null && g.GroupType == RTFGroup.EGroupType.NORMAL_GROUP)
                        foreach (RTFSection t in TextSections(g)) yield return t;
                }
                else if (s.Name == "" && !string.IsNullOrEmpty(s.Value))
                    yield return s;
            }
        }

        private static string TextOf(RTFGroup group)
        {
            // Used to test whether a body has visible text before any start-of-text work is done.
            return string.Concat(TextSections(group).Select(s => s.Value));
        }

        /// <summary>Mono's editor saves the last line without \par: it is closed, so what follows starts a paragraph of its own.</summary>
        private static void CloseLastParagraph(RTFGroup root)
        {
            // Scans backwards over trailing blank text and control words. If it reaches \par
            // first, the text is already closed. Reaching a group or non-blank text, or running
            // out of sections, appends a \par.
            for (int i = root.SectionCount - 1; i >= 0; i--)
            {
                RTFSection s = root.Section(i);
                if (s.Name == @"\par") return;
                if (s.IsGroupMarker || (s.Name == "" && s.Value.Trim().Length > 0)) break;
            }
            root.AddSection(new RTFSection(@"\par", "", " "));
        }

        /// <summary>The first paragraph starts at the margin.</summary>
        private static void FirstIndentToZero(RTFGroup root)
        {
            // First an existing \fi in the first paragraph, before the first \par, is set to 0.
            for (int i = 0; i < root.SectionCount; i++)
            {
                RTFSection s = root.Section(i);
                if (s.Name == @"\fi") { s.Value = "0"; return; }
                if (s.Name == @"\par") break;
            }
            // Otherwise \fi0 is inserted right after the first \pard. A root with no \pard is left
            // unchanged.
            for (int i = 0; i < root.SectionCount; i++)
                if (root.Section(i).Name == @"\pard") { root.InsertSection(i + 1, new RTFSection(@"\fi", "0", " ")); return; }
        }

        /// <summary>
        /// The first words of the text in capitals, and its first character (with any opening
        /// punctuation before it) raised.
        /// </summary>
        private static void StartText(RTFGroup root, int capsWords, bool raise)
        {
            // Only the first text section with non-blank text is changed, so capital words stop at
            // that section's end.
            RTFSection first = TextSections(root).FirstOrDefault(s => s.Value.Trim().Length > 0);
            if (first == null) return;
            string value = first.Value;
            // start skips leading whitespace. Example: "  the old house" with capsWords 2 gives
            // start 2 and end 9, so the result is "  THE OLD house". With capsWords 0, end equals
            // start and nothing changes.
            int start = value.Length - value.TrimStart().Length, end = start;
            for (int words = 0; words < capsWords && end < value.Length; words++)
            {
                while (end < value.Length && char.IsWhiteSpace(value[end])) end++;
                while (end < value.Length && !char.IsWhiteSpace(value[end])) end++;
            }
            // Capitals are applied before the markers are inserted, so the markers stay in
            // lowercase.
            value = value.Substring(0, start) + value.Substring(start, end - start).ToUpper() + value.Substring(end);
            if (raise)
            {
                // Opening punctuation is wrapped together with the first letter. For example,
                // "\"Hello" becomes "[ri]\"H[/ri]ello". The scan stops at the last character, so
                // at least one character is always wrapped.
                int initial = start;
                while (initial < value.Length - 1 && char.IsPunctuation(value[initial])) initial++;
                value = value.Substring(0, start) + "[ri]" + value.Substring(start, initial - start + 1) + "[/ri]" + value.Substring(initial + 1);
            }
            first.Value = value;
        }

        /// <summary>Typographer's quotes, em dashes and ellipses in the text, written as RTF unicode.</summary>
        private void Transform(RTFGroup root, ref char previous)
        {
            // previous is carried across sections, so quote direction follows the text across
            // formatting changes within a page.
            foreach (RTFSection s in TextSections(root))
            {
                var sb = new StringBuilder();
                string v = s.Value;
                for (int i = 0; i < v.Length; i++)
                {
                    char c = v[i];
                    bool open = char.IsWhiteSpace(previous) || "([{-".IndexOf(previous) >= 0;
                    if (TypographerQuotes && c == '"') sb.Append(open ? @"\u8220?" : @"\u8221?");
                    else if (TypographerQuotes && c == '\'') sb.Append(open ? @"\u8216?" : @"\u8217?");
                    else if (ConvertToEmdash && c == '-' && i + 1 < v.Length && v[i + 1] == '-') { sb.Append(@"\u8212?"); i++; }
                    else if (ConvertToEllipses && c == '.' && i + 2 < v.Length && v[i + 1] == '.' && v[i + 2] == '.') { sb.Append(@"\u8230?"); i += 2; }
                    else sb.Append(c);
                    // previous keeps the raw input character. After "--" it is '-', so a quote
                    // that follows counts as opening.
                    previous = c;
                }
                s.Value = sb.ToString();
            }
        }
    }
}
