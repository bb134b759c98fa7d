/*
 * Tests of a document view's spelling panel, its Synonyms submenu and the loading of the thesaurus
 * file. SetThesaurus clears Program's private thesaurus fields so that the next use loads it
 * again. The last test therefore depends on the field names mThesaurus and mThesaurusTried. It
 * also writes a .thes file into CommonAppDataPath, which its finally block deletes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NHunspell;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Xunit;

namespace storybox.Tests
{
    /// <summary>The spelling panel and the Synonyms submenu of a document view.</summary>
    public class SpellingTests : ProgramFixture
    {
        private static void SetThesaurus(object value)
        {
            // After mThesaurus is set to null and mThesaurusTried to false, the next
            // ThesaurusLoaded call loads again, as the asserts below rely on.
            typeof(Program).GetField("mThesaurus", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
            typeof(Program).GetField("mThesaurusTried", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        [Fact]
        public void J18_SpellingPanelChangesAWordAndTheProjectDictionaryKeepsAnother()
        {
            OpenScene("The lantrn swung over Mirabelle.");
            // The check stops first at "lantrn" with "lantern" suggested. Change moves it on to
            // "Mirabelle", and Add to Project is run with its message box answered OK.
            Field<RadItem>(mView, "spellCheckMenuItem").PerformClick();

            Assert.True(Field<Control>(mView, "pnlSpellCheck").Visible);
            Assert.Equal("lantrn", mEditor.SelectedText);
            Assert.Equal("lantern", Field<RadListControl>(mView, "lstSuggestions").SelectedItem.Text);
            Field<RadButton>(mView, "btnChangeSpellingWord").PerformClick();
            Assert.Equal("Mirabelle", mEditor.SelectedText);
            Answer(DialogResult.OK, () => Field<RadButton>(mView, "btnAddProject").PerformClick());

            Assert.StartsWith("The lantern swung", mEditor.Text);
            // The panel hides after the last flagged word. "Mirabelle" fails the spell check while
            // no project is open and passes after reopening, so it is stored in the project.
            Assert.False(Field<Control>(mView, "pnlSpellCheck").Visible);
            Form.CloseProject();
            Assert.False(Program.CheckSpelling("Mirabelle"));
            Form.OpenProject(ProjectFile);
            Assert.True(Program.CheckSpelling("Mirabelle"));
        }

        [Fact]
        public void J19_SynonymsSubmenuListsMeaningsOfAnInflectedWordAndReplacesIt()
        {
            OpenScene("She walked home -- at last.");
            var menu = Field<RadContextMenu>(mView, "radContextMenu1");
            RadMenuItem synonyms = Field<RadMenuItem>(mView, "synonymsMenuItem");
            // rightClick presses the right button two pixels inside the character at the index,
            // then shows and closes the context menu so that its Synonyms submenu is built for
            // that word.
            Action<int> rightClick = index =>
            {
                Point at = mEditor.GetPositionFromCharIndex(index);
                Raise(mEditor, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, at.X + 2, at.Y + 2, 0));
                menu.Strip.Show(mEditor, at);
                menu.Strip.Close();
            };
            // Index plus 2 falls inside "walked". Item 0 shows the word itself, and the items from
            // index 2 on hold the meanings, each with its own synonym submenu.
            rightClick(mEditor.Text.IndexOf("walked") + 2);

            Assert.Equal("walked", synonyms.Items[0].Text);
            RadItem[] forms = synonyms.Items.Skip(2).Cast<RadMenuItem>().SelectMany(m => m.Items).ToArray();
            Assert.Contains(forms, i => i.Text == "passed");
            Assert.Contains(forms, i => i.Text == "moved (generic term)");
            // Clicking the synonym replaces "walked" with "moved" only, without the bracketed
            // "(generic term)".
            forms.First(i => i.Text == "moved (generic term)").PerformClick();
            Assert.Equal("She moved home -- at last.", mEditor.Text.TrimEnd('\n'));

            rightClick(mEditor.Text.IndexOf("--"));
            // Right-clicking "--" leaves the Synonyms submenu disabled, while a normal word still
            // gets synonyms.
            Assert.False(synonyms.Enabled);
            Assert.Contains(Program.GetSynonyms("happy").Meanings, m => m.Synonyms.Contains("glad"));
        }

        [Fact]
        public void J35_AMyThesFileIsConvertedOnceAndThenLoaded()
        {
            // A unique .dat name keeps this file apart from others. Its .thes counterpart is
            // expected in CommonAppDataPath under the same name.
            string dat = Path.Combine(Folder, "th_test_" + Guid.NewGuid().ToString("N") + ".dat");
            string thes = Path.Combine(Application.CommonAppDataPath, Path.GetFileName(dat).Replace(".dat", ".thes"));
            // The data uses a first encoding line, then "word|count", then that many
            // "(part)|synonym|..." lines. Here "lantern" has 2 meanings and "zebra" has 1.
            File.WriteAllText(dat, "UTF-8\nlantern|2\n(noun)|lamp|light (generic term)\n(noun)|beacon\nzebra|1\n(noun)|equine\n");
            Program.ThesaurusFile = dat;
            try
            {
                SetThesaurus(null);
                Assert.True(Program.ThesaurusLoaded);
                // The first load writes the .thes file. Deleting the .dat file and loading again
                // proves the second load reads only the converted file.
                Assert.True(File.Exists(thes));
                File.Delete(dat);
                SetThesaurus(null);

                Assert.True(Program.ThesaurusLoaded);
                ThesResult lantern = Program.GetSynonyms("lantern");
                // Each meaning's description is its first synonym, so lantern's meanings are
                // "lamp" and "beacon".
                Assert.Equal(new[] { "lamp", "beacon" }, lantern.Meanings.Select(m => m.Description));
                Assert.Equal(new[] { "lamp", "light (generic term)" }, lantern.Meanings[0].Synonyms);
                Assert.Equal("equine", Program.GetSynonyms("zebra").Meanings.Single().Description);
                object thesaurus = typeof(Program).GetField("mThesaurus", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // The private thesaurus object is closed and loaded again by bare file name, and
                // "zebra" must still resolve.
                thesaurus.GetType().GetMethod("Close").Invoke(thesaurus, null);
                thesaurus.GetType().GetMethod("Load").Invoke(thesaurus, new object[] { Path.GetFileName(thes) });
                Assert.Equal("equine", Program.GetSynonyms("zebra").Meanings.Single().Description);
            }
            finally
            {
                // The cleanup resets the thesaurus and removes the .thes file even when an assert
                // fails, so later tests start without it.
                SetThesaurus(null);
                File.Delete(thes);
            }
        }
    }
}
