/*
 * Builds a small book through the main form, exports it through the Export dialog's property grid,
 * and checks the written text, RTF and ePub files, saved profiles and remembered options. MakeBook
 * creates the project, Write fills each document through its editor, and ExportStory sets grid
 * options by label, then answers the save dialog. The printing tests need no printer: they call
 * PrintDocument's protected begin and page methods by reflection. They check the page count and
 * the ink left on a bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Ionic.Zip;
using Telerik.WinControls.UI;
using Xunit;

namespace storybox.Tests
{
    /// <summary>The Export dialog and DocCompiler: text, RTF, ePub, profiles and printing.</summary>
    public class ExportTests : ProgramFixture
    {
        private void Write(string title, string parent, string text)
        {
            // An existing document is reused, otherwise one is created; under a parent whose title
            // starts with "Chapter" it is a Scene, under any other a Chapter.
            SBDocument doc = All(Form.fileDrawer.Nodes).Any(n => n.Text == title) ? Doc(title)
                : Form.AddNewDocumentToParent(title, parent.StartsWith("Chapter") ? SBDocument.DocumentTypes.Scene : SBDocument.DocumentTypes.Chapter, Doc(parent));
            DocumentView view = Form.OpenDocument(doc.ID);
            RichTextBoxEx editor = Editor(view);
            editor.Text = text;
            // The five characters "gone " are struck through, giving the exports strikeout text to
            // remove or keep.
            int struck = text.IndexOf("gone ");
            if (struck >= 0) { editor.Select(struck, 5); editor.SetFontStyle(FontStyle.Strikeout); }
            Form.CloseDocument(doc.ID);
        }

        /// <summary>Two chapters of two scenes each.</summary>
        private void MakeBook()
        {
            Form.NewProject(ProjectFile);
            Form.Show();
            Program.Project.Title = "The Lantern";
            Program.Project.Author = "A. Writer";
            // Scene 1 has straight quotes, a double hyphen and three periods for the export to
            // turn into typographic characters; Scene 4 has braces and a backslash, which are
            // special in RTF.
            Write("Scene 1", "Chapter 1", "\"Come in,\" she said -- and waited...");
            Write("Scene 2", "Chapter 1", "The door gone opened.");
            // Chapter 2 does not exist yet and its parent is Story, so it is created as a chapter
            // with empty text.
            Write("Chapter 2", "Story", "");
            Write("Scene 3", "Chapter 2", "Morning came.");
            Write("Scene 4", "Chapter 2", "They left {early} \\ quietly.");
            // Mono's editor has stored typed text with its last line left open (no closing \par).
            foreach (string scene in new[] { "Scene 1", "Scene 2", "Scene 4" })
            {
                SBDocument doc = Doc(scene);
                doc.Body = doc.Body.Replace("\\par\n}", "}");
                doc.SaveDocument();
            }
        }

        /// <summary>Opens the dialog on the Story, sets the options by their labels and clicks Export, choosing the file.</summary>
        private Export ExportStory(string file, params object[] labelsAndValues)
        {
            var dialog = new Export { RootID = Doc("Story").ID, ExportTo = Export.ExportType.ExportTypeExport };
            dialog.Show();
            var grid = Field<RadPropertyGrid>(dialog, "radPropertyGrid1");
            // Arguments come as label, value pairs; Single throws when no grid row, or more than
            // one, has the label.
            for (int i = 0; i < labelsAndValues.Length; i += 2)
                grid.Items.Single(item => item.Label == (string)labelsAndValues[i]).Value = labelsAndValues[i + 1];
            AnswerFileDialog(file, () => Field<RadButton>(dialog, "btnExport").PerformClick());
            return dialog;
        }

        [Fact]
        public void J27_ExportWritesTextRtfAndEpubOfTheStoryInOrder()
        {
            MakeBook();
            string txt = Path.Combine(Folder, "book.txt"), rtf = Path.Combine(Folder, "book.rtf"), epub = Path.Combine(Folder, "book.epub");

            // Each document's title starts its text, "* * *" separates scenes within a chapter but
            // not chapters, and the struck "gone " is dropped.
            ExportStory(txt, "Output Format", Export.ExportFileFormats.Text, "Remove Strikeout Text", true);
            Assert.Equal("Story\nChapter 1\n\u201CCome in,\u201D she said \u2014 and waited\u2026\n* * *\nThe door opened.\nChapter 2\nMorning came.\n* * *\nThey left {early} \\ quietly.\n",
                File.ReadAllText(txt).Replace(Environment.NewLine, "\n"));
            Assert.Contains("Export Complete", Form.radDesktopAlert1.CaptionText);

            // TripleHash gives "# # #", and with removal off the struck words stay; \page in the
            // RTF marks page breaks.
            ExportStory(rtf, "Output Format", Export.ExportFileFormats.Rtf, "Scene Separator", Export.SceneSeparators.TripleHash, "Remove Strikeout Text", false);
            string rtfText = File.ReadAllText(rtf);
            Assert.Contains(@"\page", rtfText);
            using (var box = new RichTextBox { Rtf = rtfText })
            {
                Assert.Contains("waited\u2026\n# # #\nThe door gone opened.\n", box.Text);
                Assert.Contains("They left {early} \\ quietly.\n", box.Text);
            }

            ExportStory(epub, "Output Format", Export.ExportFileFormats.ePub, "Open To First Text", true);
            Assert.Equal("Exported to file: " + epub, Form.radDesktopAlert1.Popup.Controls[0].Text);
            using (ZipFile zip = ZipFile.Read(epub))
            {
                // An ePub container must have mimetype as its first entry, stored uncompressed.
                Assert.Equal("mimetype", zip.Entries.First().FileName);
                Assert.Equal(CompressionMethod.None, zip.Entries.First().CompressionMethod);
                string opf = Read(zip, "OEBPS/content.opf");
                Assert.Contains("<dc:title>The Lantern</dc:title>", opf);
                Assert.Contains("OEBPS/content.opf", Read(zip, "META-INF/container.xml"));
                Assert.Contains("navPoint", Read(zip, "OEBPS/toc.ncx"));
                // Sorting by name length before name puts page10 after page9; the seven pages
                // match the seven documents, Scene 1 third and Scenes 3 and 4 last.
                string[] pages = zip.EntryFileNames.Where(n => n.StartsWith("OEBPS/page")).OrderBy(n => n.Length).ThenBy(n => n).ToArray();
                Assert.Equal(7, pages.Length);
                // Each page must parse as XML; a null XmlResolver keeps the parser from fetching
                // any referenced DTD.
                foreach (string page in pages) new XmlDocument { XmlResolver = null }.LoadXml(Read(zip, page));
                Assert.Contains("Morning came.", Read(zip, pages[5]));
                Assert.Contains("They left {early} \\ quietly.", Read(zip, pages[6]));
                // Curly quotes, the em dash and the ellipsis are written as numeric character
                // references.
                Assert.Contains("&#8220;Come in,&#8221; she said &#8212; and waited&#8230;", Read(zip, pages[2]));
                Assert.All(pages, page => Assert.DoesNotContain("Mono RichTextBox", Read(zip, page)));
                Assert.Contains("href=\"page2.xhtml\"", opf);
            }

            // A cancelled Save As leaves the options the format hides hidden.
            var dialog = new Export { RootID = Doc("Story").ID, ExportTo = Export.ExportType.ExportTypeExport };
            dialog.Show();
            Field<RadPropertyGrid>(dialog, "radPropertyGrid1").Items.Single(item => item.Label == "Output Format").Value = Export.ExportFileFormats.Text;
            Answer(DialogResult.Cancel, () => Field<RadButton>(dialog, "btnExport").PerformClick());
            // The grid's root is found by walking up from the selected item; Open To First Text
            // belongs to ePub and must stay hidden for Text after the cancel.
            GridItem shown = All(dialog.Controls).OfType<PropertyGrid>().Single().SelectedGridItem;
            while (shown.Parent != null) shown = shown.Parent;
            Assert.DoesNotContain(shown.GridItems.Cast<GridItem>().SelectMany(c => c.GridItems.Cast<GridItem>()), i => i.Label == "Open To First Text");
        }

        private static string Read(ZipFile zip, string name)
        {
            // The entry is extracted into memory and decoded as UTF-8.
            using (var s = new MemoryStream()) { zip[name].Extract(s); return System.Text.Encoding.UTF8.GetString(s.ToArray()); }
        }

        [Fact]
        public void J27_ChaptersToSeparateFilesAndTheCustomSeparatorComesBack()
        {
            MakeBook();
            string txt = Path.Combine(Folder, "book.txt");
            // With Custom, "~ ~" goes between scenes, and each chapter goes to a file named from
            // the base name plus the chapter title in parentheses.
            ExportStory(txt, "Output Format", Export.ExportFileFormats.Text, "Scene Separator", Export.SceneSeparators.Custom,
                "Scene Separator Text", "~ ~", "Export Chapters To Separate Files", true);

            Assert.Contains("Morning came.\n~ ~\nThey left {early} \\ quietly.", File.ReadAllText(Path.Combine(Folder, "book(Chapter 2).txt")).Replace(Environment.NewLine, "\n"));
            Assert.DoesNotContain("Morning", File.ReadAllText(Path.Combine(Folder, "book(Chapter 1).txt")));
            // A new dialog on the same root shows the custom separator again, so the option is
            // remembered between dialogs.
            var again = new Export { RootID = Doc("Story").ID };
            again.Show();
            Assert.Equal("~ ~", Field<RadPropertyGrid>(again, "radPropertyGrid1").Items.Single(i => i.Label == "Scene Separator Text").Value);
            again.Close();
        }

        [Fact]
        public void J28_ASavedProfileComesBackWithItsOptionsAndDocumentChoices()
        {
            MakeBook();
            var dialog = new Export { RootID = Doc("Story").ID };
            dialog.Show();
            Field<RadPropertyGrid>(dialog, "radPropertyGrid1").Items.Single(i => i.Label == "Output Format").Value = Export.ExportFileFormats.Rtf;
            // Unchecking the fourth row's Included cell is the document choice the saved profile
            // must bring back.
            Field<RadGridView>(dialog, "gridDocs").Rows[3].Cells["colIncluded"].Value = false;
            var profiles = Field<RadDropDownList>(dialog, "lstProfile");
            // The profile is stored under the name typed into the list.
            profiles.Text = "Manuscript";
            Field<RadButton>(dialog, "btnSaveProfile").PerformClick();
            dialog.Close();

            var again = new Export { RootID = Doc("Story").ID };
            again.Show();
            var list = Field<RadDropDownList>(again, "lstProfile");
            Assert.Equal("Manuscript", list.Items.Single().Text);
            list.SelectedItem = list.Items[0];
            Assert.Equal(Export.ExportFileFormats.Rtf, Field<RadPropertyGrid>(again, "radPropertyGrid1").Items.Single(i => i.Label == "Output Format").Value);
            Assert.False(Convert.ToBoolean(Field<RadGridView>(again, "gridDocs").Rows[3].Cells["colIncluded"].Value));

            // Deleting asks for confirmation; answering Yes removes the only profile, leaving none
            // for the story.
            Answer(DialogResult.Yes, () => Field<RadButton>(again, "btnDeleteProfile").PerformClick());
            Assert.Empty(Program.Project.GetExportProfiles(Doc("Story").ID));
        }

        [Fact]
        public void J29_ThePrintPathPaginatesTheCompiledRtf()
        {
            MakeBook();
            var compiler = new DocCompiler { SceneSeparator = "* * *" };
            string rtf = compiler.MakeRTF(new[] { "Story", "Chapter 1", "Scene 1", "Scene 2" }
                .Select(t => new Export.ExportDocument { Document = Doc(t), Include = true }).ToList(), "");
            using (var box = new RichTextBoxEx())
            using (var bitmap = new Bitmap(200, 200))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                box.SetRTF(rtf);
                var doc = new PrintDocument();
                box.PrintDocument = doc;
                // OnBeginPrint and OnPrintPage are protected, so reflection drives the print
                // layout onto a bitmap with no printer or dialog.
                MethodInfo begin = typeof(PrintDocument).GetMethod("OnBeginPrint", BindingFlags.NonPublic | BindingFlags.Instance);
                MethodInfo page = typeof(PrintDocument).GetMethod("OnPrintPage", BindingFlags.NonPublic | BindingFlags.Instance);
                begin.Invoke(doc, new object[] { new PrintEventArgs() });
                int pages = 0;
                PrintPageEventArgs args;
                do
                {
                    // A 180 by 30 margin box holds only a line or two per page, so the short book
                    // needs several pages; the 1000 cap ends the loop if HasMorePages never turns
                    // false.
                    args = new PrintPageEventArgs(g, new Rectangle(10, 10, 180, 30), new Rectangle(0, 0, 200, 200), new PageSettings());
                    page.Invoke(doc, new object[] { args });
                    pages++;
                } while (args.HasMorePages && pages < 1000);
                Assert.InRange(pages, 3, 999);
                Assert.Contains("The door gone opened.", box.Text);
            }
        }

        [Fact]
        public void J29_APrintedPageKeepsFontsAlignmentAndWholeLines()
        {
            using (var box = new RichTextBoxEx())
            using (var page = new Bitmap(288, 288))
            {
                // A 4-inch page in points, as Mono's print surface is; its margins are given in hundredths of an inch.
                page.SetResolution(72, 72);
                Graphics g = Graphics.FromImage(page);
                // A centred title, a bold "Same", a plain "Same" and forty words that wrap over
                // several lines.
                box.SetRTF(@"{\rtf1\ansi{\fonttbl{\f0 DejaVu Sans;}}\pard\qc\fs24 Title\par\pard\b Same\b0\par Same\par " +
                    string.Join(" ", Enumerable.Repeat("word", 40)) + @"\par}");
                g.Clear(Color.White);
                box.PrintDocument = new PrintDocument();
                typeof(PrintDocument).GetMethod("OnBeginPrint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box.PrintDocument, new object[] { new PrintEventArgs() });
                // Margins of 20 to 380 hundredths of an inch are 14.4 to 273.6 points, the range
                // each line's right edge is checked against.
                var args = new PrintPageEventArgs(g, new Rectangle(20, 20, 360, 360), new Rectangle(0, 0, 400, 400), new PageSettings());
                typeof(PrintDocument).GetMethod("OnPrintPage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box.PrintDocument, new object[] { args });

                // The printed lines: the ink's left, right and amount between blank rows.
                var lines = new System.Collections.Generic.List<int[]>();
                bool inLine = false;
                for (int y = 0; y < 288; y++)
                {
                    // Each row starts with left 288, right -1 and no ink, so any dark pixel
                    // narrows the left and widens the right.
                    int[] row = { 288, -1, 0 };
                    for (int x = 0; x < 288; x++)
                        if (page.GetPixel(x, y).R < 128) { row[0] = Math.Min(row[0], x); row[1] = Math.Max(row[1], x); row[2]++; }
                    if (row[2] == 0) { inLine = false; continue; }
                    // A new line starts at the first inked row after a blank one, and its bounds
                    // and ink count grow with every row it spans.
                    if (!inLine) lines.Add(new[] { 288, -1, 0 });
                    inLine = true;
                    int[] line = lines[lines.Count - 1];
                    line[0] = Math.Min(line[0], row[0]); line[1] = Math.Max(line[1], row[1]); line[2] += row[2];
                }
                Assert.InRange(lines.Count, 5, 10);
                // The title's ink centre must fall near 144, the middle of the 288-point page.
                Assert.InRange((lines[0][0] + lines[0][1]) / 2, 138, 150);
                // Bold "Same" must have over 20% more dark pixels than plain "Same".
                Assert.True(lines[1][2] > lines[2][2] * 1.2);
                Assert.All(lines, line => Assert.InRange(line[1], 14, 274));
                // Everything fits on one 4-inch page, so no second page is asked for.
                Assert.False(args.HasMorePages);
                g.Dispose();
            }
        }
    }
}
