// Stand-in for the NHunspell library, which can't be had here: the members storybox calls, handed
// on to WeCantSpell.Hunspell (spelling, suggestions, stems) and written here for the MyThes
// thesaurus types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WeCantSpell.Hunspell;

namespace NHunspell
{
    /// <summary>A spell checker over one .aff/.dic pair; words added at run time count as spelt right.</summary>
    public class Hunspell : IDisposable
    {
        private readonly WordList mWords;
        private readonly HashSet<string> mAdded = new HashSet<string>(StringComparer.Ordinal);

        public Hunspell(string affFile, string dictFile)
        {
            mWords = WordList.CreateFromFiles(dictFile, affFile);
        }

        public bool Spell(string word)
        {
            return mAdded.Contains(word) || mAdded.Contains(word.ToLowerInvariant()) || mWords.Check(word);
        }

        public List<string> Suggest(string word)
        {
            return mWords.Suggest(word).ToList();
        }

        public bool Add(string word)
        {
            return mAdded.Add(word);
        }

        /// <summary>The dictionary words the word is formed from: the checker's own root, and each word
        /// that one of the affix file's suffix rules turns into it ("passed": passe, pass).</summary>
        public List<string> Stem(string word)
        {
            var stems = new List<string>();
            var details = mWords.CheckDetails(word);
            if (details.Correct && !string.IsNullOrEmpty(details.Root) && details.Root != word)
                stems.Add(details.Root);
            foreach (AffixGroup<SuffixEntry> group in mWords.Affix.Suffixes)
                foreach (SuffixEntry suffix in group)
                {
                    if (word.Length <= suffix.Append.Length || !word.EndsWith(suffix.Append, StringComparison.Ordinal)) continue;
                    string root = word.Substring(0, word.Length - suffix.Append.Length) + suffix.Strip;
                    if (root != word && !stems.Contains(root) && suffix.Conditions.IsEndingMatch(root.AsSpan()) && mWords.ContainsEntriesForRootWord(root))
                        stems.Add(root);
                }
            return stems;
        }

        /// <summary>Forms word the way sample is formed from its root: the sample's ending is put on
        /// the word (with the usual doubling, dropped e and y to i) and the forms that spell are kept.</summary>
        public List<string> Generate(string word, string sample)
        {
            // MyThes writes a note after a synonym, as in "move (generic term)": the word before it is formed and the note stays.
            int note = word.IndexOf(" (", StringComparison.Ordinal);
            if (note > 0) return Generate(word.Substring(0, note), sample).Select(w => w + word.Substring(note)).ToList();
            var result = new List<string>();
            foreach (string root in Stem(sample))
            {
                if (!sample.StartsWith(root, StringComparison.OrdinalIgnoreCase)) continue;
                string ending = sample.Substring(root.Length);
                if (ending.Length == 0) continue;
                var candidates = new List<string> { word + ending };
                if (ending.Length > 1 && ending[0] == root[root.Length - 1])
                {
                    candidates.Add(word + ending.Substring(1));
                    candidates.Add(word + word[word.Length - 1] + ending.Substring(1));
                }
                else if (word.Length > 1)
                {
                    if (word.EndsWith("e")) candidates.Add(word.Substring(0, word.Length - 1) + ending);
                    if (word.EndsWith("y")) candidates.Add(word.Substring(0, word.Length - 1) + "i" + ending);
                    candidates.Add(word + word[word.Length - 1] + ending);
                }
                foreach (string c in candidates)
                    if (!result.Contains(c) && mWords.Check(c) && Stem(c).Contains(word)) result.Add(c);
            }
            return result;
        }

        public void Dispose() { }
    }

    /// <summary>MyThes thesaurus helpers.</summary>
    public class MyThes
    {
        /// <summary>The encoding a MyThes .dat file names on its first line; ISO8859-1 style names are understood.</summary>
        public static Encoding GetEncoding(string encoding)
        {
            string name = (encoding ?? "").Trim().ToUpperInvariant();
            if (name.StartsWith("ISO8859")) name = "ISO-8859" + name.Substring(7);
            if (name.StartsWith("MICROSOFT-CP")) name = "windows-" + name.Substring(12);
            if (name == "KOI8R") name = "KOI8-R";
            try { return Encoding.GetEncoding(name); }
            catch (ArgumentException) { return Encoding.UTF8; }
        }
    }

    public class ThesMeaning
    {
        public ThesMeaning(string description, List<string> synonyms)
        {
            Description = description;
            Synonyms = synonyms;
        }
        public string Description { get; private set; }
        public List<string> Synonyms { get; private set; }
    }

    public class ThesResult
    {
        public ThesResult(List<ThesMeaning> meanings, bool generatedByStem)
        {
            Meanings = meanings;
            IsGenerated = generatedByStem;
        }
        public List<ThesMeaning> Meanings { get; private set; }
        public bool IsGenerated { get; private set; }
    }
}
