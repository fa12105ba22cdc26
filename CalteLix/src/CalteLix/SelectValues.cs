/*
 * Turns the children of an HTML select node into a flat, ordered list of entries, each with a
 * label, a submitted value and a depth, then searches that list for the entry that best fits a
 * wanted category path. The constructor walks the node once through AddTo, which takes depth
 * either from optgroup nesting or from no-break-space entities in the option text. Group headings
 * are stored with an empty value, and every matcher skips them. ParentOf rebuilds the tree from
 * the flat list by walking back to the nearest shallower entry, and ComboChoiceForEntry and
 * CategoriesForEntry build root-first paths from it. Both BestEntryMatching overloads try an exact
 * path match first, then looser matches that prefer the deepest entry, and one can fall back to a
 * random pick.
 */
using System;
using System.Collections.Generic;
using HtmlAgilityPack;
using System.Collections;
using System.Web;
using System.Windows.Forms;

namespace CalteLix
{
    public partial class SelectValues
    {
        /// <summary>
        /// Created on the first random pick and reused afterwards, so repeated calls draw from one
        /// generator.
        /// </summary>
        Random rand;

        /// <summary>
        /// One row of the flattened list: Level is the depth, Label the cleaned display text, and
        /// Value the submitted option value, which stays empty for optgroup headings.
        /// </summary>
        public class Entry
        {
            private int level;
            private string label;
            private string value;

            public Entry()
            {
                Level = 0;
                Label = "";
                Value = "";
            }

            public int Level
            {
                get { return level; }
                set { level = value; }
            }

            public string Label
            {
                get { return label; }
                set { label = value; }
            }

            public string Value
            {
                get { return value; }
                set { this.value = value; }
            }
            /// <summary>
            /// Indents by two spaces per level through Pad, so a level-2 "sedans" prints as four
            /// spaces followed by "sedans".
            /// </summary>
            public override string ToString()
            {
                return Pad(Level) + Label;
            }
        }

        private List<Entry> entries;

        /// <summary>
        /// Only the direct children are walked here; nested optgroups are reached by AddTo's own
        /// recursion, and entries keep document order.
        /// </summary>
        public SelectValues(HtmlNode SelectNode)
        {
            Entries = new List<Entry>();

            if (SelectNode.ChildNodes != null)
            {
                AddTo(0, SelectNode.ChildNodes);
            }

        }


        public List<Entry> Entries
        {
            get { return entries; }
            set { entries = value; }
        }

        /// <summary>
        /// Finds Ent by reference rather than by label, then walks backwards to the first entry
        /// whose Level is lower. For levels [0, 1, 2, 1], the parent of the last entry is the
        /// first, because the level-2 entry between them is skipped. Since the test is "lower"
        /// rather than "exactly one lower", gaps in the indentation levels still find a parent.
        /// </summary>
        public Entry ParentOf(Entry Ent)
        {
            int EntIdx;

            if (Ent.Level == 0)
            {
                return null;
            }

            // If Ent is not in the list, EntIdx stays -1 and drops to -2 below, so the loop never
            // runs and null is returned.
            EntIdx = -1;
            for (int i = 0; i < Entries.Count; i++)
            {
                Entry entry = Entries[i];
                if (entry == Ent)
                {
                    EntIdx = i;
                    break;
                }
            }

            EntIdx--;
            while (EntIdx >= 0)
            {
                Entry entry = Entries[EntIdx];
                if (entry.Level < Ent.Level)
                {
                    return entry;
                }
                else
                {
                    EntIdx--;
                }
            }

            return null;
        }

        /// <summary>
        /// Labels are inserted at the front, so the path runs root first and ends with Ent.Label.
        /// Each ParentOf call rescans the list, which costs one scan per ancestor.
        /// </summary>
        public CComboChoice ComboChoiceForEntry(Entry Ent)
        {
            ArrayList tl = new ArrayList();
            tl.Insert(0, Ent.Label);
            Entry Ptr = ParentOf(Ent);
            while (Ptr != null)
            {
                tl.Insert(0, Ptr.Label);
                Ptr = ParentOf(Ptr);
            }

            return new CComboChoice(tl, Ent.Value);
        }

        /// <summary>
        /// Counts "&amp;nbsp;" entities with repeated IndexOf calls, each starting one past the
        /// last hit, so "&amp;nbsp;&amp;nbsp;&amp;nbsp;sedans" gives 3. When there is no
        /// "&amp;nbsp;", the "&amp;#160;" entities are counted instead.
        /// </summary>
        private static int NumberOfOccurances(string s)
        {
            int count = 0;
            int currloc = 0;

            // no point checking for strings with too short length
            currloc = s.IndexOf("&nbsp;", currloc);
            if (currloc == -1)
            {
                currloc = s.IndexOf("&#160;");

                if (currloc != -1)
                {
                    return s.Split(new string[] { "&#160;" }, StringSplitOptions.None).Length - 1;
                }
                else
                {
                    return 0;
                }
            }

            while (true)
            {
                ++count;

                if (currloc < s.Length)
                {
                    currloc = s.IndexOf("&nbsp;", currloc + 1);
                }

                if (currloc == -1)
                {
                    break;
                }
            }
            return count;
        }

        /// <summary>
        /// Removes indentation so that labels compare as plain lowercase words. "&amp;#160;" is
        /// removed before decoding, and any no-break spaces that decoding leaves at either end
        /// count as whitespace for Trim.
        /// </summary>
        private static string StripIndentationText(string s)
        {
            // replace &#160; with nothing
            s = s.Replace("&#160;", "");

            // HtmlDecode s
            s = HttpUtility.HtmlDecode(s);

            // replace &nbsp; and &#xa0; with nothing
            s = s.Replace("&nbsp;", "");
            s = s.Replace("&#xa0;", "");

            s = s.Trim();
            s = s.ToLower();

            return s;

        }

        /// <summary>
        /// Cleans an optgroup label by deleting each literal "&amp;amp;" and then replacing every
        /// character that is not a letter, digit, whitespace or '&amp;' with '_'. For example,
        /// "Arts &amp;amp; Crafts/Hobbies" becomes "Arts  Crafts_Hobbies". Case is kept, unlike
        /// option labels, and null is returned unchanged.
        /// </summary>
        private static string FixNodeText(string s)
        {
            if (s != null)
            {
                s = s.Replace("&amp;", "");
                string newvalue = "";
                for (int i = 0; i < s.Length; i++)
                {
                    Char c = s[i];
                    if (c == '&' ||
                        Char.IsLetterOrDigit(c) ||
                        Char.IsWhiteSpace(c))
                    {
                        newvalue += c;
                    }
                    else
                    {
                        newvalue += "_";
                    }
                }
                s = newvalue.Trim();
            }

            return s;
        }

        /// <summary>
        /// Zero or a negative level gives an empty string.
        /// </summary>
        public static string Pad(int Level)
        {
            string Retval;
            Retval = "";
            for (int i = 0; i < Level; i++)
            {
                Retval = Retval + "  ";
            }
            return Retval;
        }

        /// <summary>
        /// Appends entries in document order, so ParentOf can rebuild the hierarchy from position
        /// and Level alone.
        /// </summary>
        private void AddTo(int Level, HtmlNodeCollection Nodes)
        {
            Entry Ent;

            foreach (HtmlNode Node in Nodes)
            {
                if (Node.Name.Equals("option"))
                {
                    Ent = new Entry();

                    // An option whose value attribute is empty or missing is dropped entirely.
                    string Val = Node.GetAttributeValue("value", "");
                    if (Val != "")
                    {
                        string Text = "";

                        // The option's text is read from the text node that follows it, not from
                        // the option itself; an option with no such sibling, or whose text trims
                        // to empty, is dropped.
                        if (Node.NextSibling != null)
                        {
                            if (Node.NextSibling.Name.Equals("#text"))
                            {
                                Text = Node.NextSibling.InnerText.Trim();
                            }
                        }

                        if (Text != "")
                        {
                            int NewLevel = Level;
                            // Inside an optgroup the group depth is used as it is. Only top-level
                            // options take their depth from the count of space entities, so
                            // "&nbsp;&nbsp;Sedans" at top level gets Level 2.
                            if (NewLevel == 0)
                            {
                                // compute indentation level
                                NewLevel = NumberOfOccurances(Text);
                            }

                            Text = Text.ToLower();
                            Ent.Label = StripIndentationText(Text);
                            Ent.Level = NewLevel;
                            Ent.Value = Val;

                            Entries.Add(Ent);
                        }
                    }
                }
                else if (Node.Name.Equals("optgroup"))
                {
                    // A group heading is added even when its label is empty, with Value "" so the
                    // matchers skip it, and its options follow it one level deeper.
                    string Label = Node.GetAttributeValue("label", "");
                    Ent = new Entry();
                    Ent.Label = FixNodeText(Label);
                    Ent.Level = Level;
                    Ent.Value = "";
                    Entries.Add(Ent);
                    if (Node.ChildNodes != null)
                    {
                        AddTo(Level + 1, Node.ChildNodes);
                    }

                }
            }

        }

        /// <summary>
        /// Looks for an entry whose CategoriesForEntry list equals one of Choices exactly, trying
        /// choices in order and entries in list order, and returns its index or -1. Without an
        /// exact match the return stays -1, and results come only through PossibleMatches and
        /// DeepestPossibleMatch, so callers must read those out parameters.
        /// </summary>
        public int BestEntryMatching(List<List<string>> Choices, out List<int> PossibleMatches, out int DeepestPossibleMatch)
        {
            PossibleMatches = new List<int>();
            DeepestPossibleMatch = -1;
            int MatchIdx = -1;

            if (Entries == null)
            {
                return -1;
            }

            // Listing[i] belongs to Entries[i], so every index used below refers to both lists.
            List<List<string>> Listing = new List<List<string>>();
            foreach (Entry entry in Entries)
            {
                Listing.Add(CategoriesForEntry(entry));
            }

            foreach (List<string> choice in Choices)
            {
                for (int i = 0; i < Entries.Count; i++)
                {
                    Entry entry = Entries[i];
                    if (entry.Value != "")
                    {
                        List<string> Chover = Listing[i];

                        if (Chover.Count == choice.Count)
                        {
                            bool Perfect = true;

                            for (int j = 0; j < Chover.Count; j++)
                            {
                                // An exact match needs case-sensitive string equality at every
                                // position.
                                if (!choice[j].Equals(Chover[j]))
                                {
                                    Perfect = false;
                                    break;
                                }
                            }

                            if (Perfect)
                            {
                                MatchIdx = i;
                                break;
                            }
                        }
                    }
                }

                if (MatchIdx != -1)
                {
                    break;
                }
            }

            // The partial pass lines the choice up with the end of the entry's list and compares
            // backwards, accepting each pair when either string contains the other. For example,
            // the choice ["autos", "cars"] matches a list ending "autos", "used cars", because
            // "used cars" contains "cars". An empty choice skips the loop and marks every entry
            // that has a value.
            if (MatchIdx == -1)
            {
                // no perfect match, so now look for a partial match
                foreach (List<string> choice in Choices)
                {
                    for (int i = 0; i < Entries.Count; i++)
                    {
                        Entry entry = Entries[i];
                        if (entry.Value != "")
                        {
                            List<string> Chover = Listing[i];

                            if (Chover.Count >= choice.Count)
                            {
                                int ci = choice.Count - 1;
                                int chovi = Chover.Count - 1;

                                bool Match = true;
                                while (ci >= 0)
                                {
                                    if (!choice[ci].Contains(Chover[chovi]) &&
                                        !Chover[chovi].Contains(choice[ci]))
                                    {
                                        Match = false;
                                        break;
                                    }
                                    ci--;
                                    chovi--;
                                }

                                if (Match)
                                {
                                    // An entry that matches several choices is recorded once, in
                                    // the order it was first found.
                                    if (!PossibleMatches.Contains(i))
                                    {
                                        PossibleMatches.Add(i);
                                    }
                                }
                            }
                        }
                    }
                }

                if (PossibleMatches.Count > 0)
                {
                    // find the deepest
                    int Idx = -1;
                    int Deepest = -1;
                    // The strict > keeps the earliest entry among those tied at the greatest
                    // Level.
                    foreach (int idx in PossibleMatches)
                    {
                        if (Entries[idx].Level > Deepest)
                        {
                            Idx = idx;
                            Deepest = Entries[idx].Level;
                        }
                    }
                    DeepestPossibleMatch = Idx;
                }
            }

            return MatchIdx;
        }


        /// <summary>
        /// Works on ArrayList paths of strings, compared without regard to case. RandomMatch is
        /// both input and output: passing true allows a random guess when nothing else matches, and
        /// on return it is true only when the index came from that guess.
        /// </summary>
        public int BestEntryMatching(ArrayList Choices, List<string> Keywords, bool DeepMatches, ref bool RandomMatch, out List<int> PossibleMatches)
        {
            PossibleMatches = new List<int>();
            int MatchIdx = -1;

            if (Entries == null)
            {
                return -1;
            }
            // With DeepMatches, the search terms are the lowercased keywords plus the last element
            // of every choice path, with duplicates removed. Without it, SearchTerms stays empty
            // and no keyword pass runs.
            List<string> SearchTerms = new List<string>();

            // First check for any of our keywords in our select values list
            // if we find something, search for a full match first
            // then search for a partial match
            if (DeepMatches)
            {
                // add words to SearchTerms
                if (Keywords != null)
                {
                    foreach (string s in Keywords)
                    {
                        string Strs = s.ToLower();
                        if (!SearchTerms.Contains(Strs))
                        {
                            SearchTerms.Add(Strs);
                        }
                    }
                }

                foreach (ArrayList arr in Choices)
                {
                    // Get last one and add it to SearchTerms
                    string s = arr[arr.Count - 1] as string;
                    s = s.ToLower();
                    if (!SearchTerms.Contains(s))
                    {
                        SearchTerms.Add(s);
                    }
                }
            }

            // Go through our entries list first for a perfect match
            List<CComboChoice> entryCCC = new List<CComboChoice>();
            // Paths are built once up front, because each ComboChoiceForEntry call rescans the
            // list for every ancestor.
            foreach (Entry entry in Entries)
            {
                entryCCC.Add(ComboChoiceForEntry(entry));
            }
            int PartialMatchIdx = -1;
            foreach (ArrayList arr in Choices)
            {
                for (int i = 0; i < Entries.Count; i++)
                {
                    Entry entry = Entries[i];
                    if (entry.Value != "")
                    {
                        if (PartialMatchIdx == -1)
                        {
                            PartialMatchIdx = i;
                        }

                        CComboChoice eccc = entryCCC[i];
                        if (eccc.Names.Count == arr.Count)
                        {
                            bool FullMatch = true;
                            for (int j = 0; j < eccc.Names.Count; j++)
                            {
                                // Both sides are lowercased, so "Cars" and "cars" match here,
                                // unlike in the other overload.
                                if (!((string)arr[j]).ToLower().Equals((eccc.Names[j] as string).ToLower()))
                                {
                                    FullMatch = false;
                                    break;
                                }
                            }

                            if (FullMatch)
                            {
                                MatchIdx = i;
                                break;
                            }
                        }
                    }
                }

                if (MatchIdx != -1)
                {
                    break;
                }
            }

            // This pass runs even after an exact match, so PossibleMatches is filled either way.
            // For each term it takes the first entry in list order whose label contains the term
            // and that was not already taken, so each term adds at most one index.
            if (SearchTerms.Count > 0)
            {
                foreach (string SearchTerm in SearchTerms)
                {
                    for (int i = 0; i < Entries.Count; i++)
                    {
                        if (!PossibleMatches.Contains(i))
                        {
                            Entry entry = Entries[i];
                            if (entry.Value != "")
                            {
                                if (entry.Label.ToLower().Contains(SearchTerm))
                                {
                                    PossibleMatches.Add(i);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Only when there is no exact match does the deepest keyword hit become the result,
            // with ties keeping the earliest found.
            if (MatchIdx == -1)
            {
                if (PossibleMatches.Count > 0)
                {
                    // If we found a possible match, return the deepest one
                    int Idx = -1;
                    int Deepest = -1;
                    foreach (int idx in PossibleMatches)
                    {
                        if (Entries[idx].Level > Deepest)
                        {
                            Idx = idx;
                            Deepest = Entries[idx].Level;
                        }
                    }
                    MatchIdx = Idx;
                }
            }

            // The guess draws 21 indexes, checks the first 20, and keeps the deepest entry with a
            // value among them. If every checked draw lands on a group heading, the result stays
            // -1 and RandomMatch ends false. With an empty list, rand.Next(0) returns 0, which
            // fails the range check, so the result is -1.
            if (MatchIdx == -1 && RandomMatch == true)
            {
                RandomMatch = false;

                if (rand == null)
                {
                    rand = new Random();
                }
                Int32 MaxLevel = -1;
                Int32 MaybeMatch = rand.Next(Entries.Count);
                for (Int32 SafetyIdx = 0; SafetyIdx < 20; SafetyIdx++)
                {
                    if (MaybeMatch >= 0 &&
                        MaybeMatch < Entries.Count)
                    {
                        Entry ent = Entries[MaybeMatch];
                        if (ent.Value != "")
                        {
                            if (ent.Level > MaxLevel)
                            {
                                MaxLevel = ent.Level;
                                MatchIdx = MaybeMatch;
                                // It's a random match...
                                RandomMatch = true;
                            }
                        }
                    }
                    MaybeMatch = rand.Next(Entries.Count);
                }
            }
            else
            {
                // An exact or keyword result, or a call made with RandomMatch false, leaves the
                // flag false on return.
                RandomMatch = false;
            }

            return MatchIdx;
        }


        /// <summary>
        /// Returns null when the list is empty or holds only group headings.
        /// </summary>
        public Entry FirstWithValue()
        {
            foreach (Entry entry in Entries)
            {
                if (entry.Value != "")
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses a substring test, not equality: the first entry in list order whose label contains
        /// Label wins, and group headings are included.
        /// </summary>
        public Entry CaseInsensitiveMatchFor(string Label)
        {
            string Lab = Label.ToLower();

            foreach (Entry entry in Entries)
            {
                if (entry.Label.ToLower().Contains(Lab))
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>
        /// Follows the same path walk as ComboChoiceForEntry, but lowercases the ancestor labels
        /// while keeping Ent's own label as stored, so an optgroup entry passed in keeps its case.
        /// </summary>
        public List<string> CategoriesForEntry(Entry Ent)
        {
            List<string> Aret = new List<string>();
            Aret.Insert(0, Ent.Label);
            Entry Ptr = ParentOf(Ent);
            while (Ptr != null)
            {
                Aret.Insert(0, Ptr.Label.ToLower());
                Ptr = ParentOf(Ptr);
            }
            return Aret;
        }

    }
}
