/*
 * Helpers CFieldData draws its values through: the site's marketer names, the cycle index of a
 * title and description pair, and the expansion of random tags such as {a|b|c}.
 */
using System.Collections;
using TorbeTor;

namespace CalteLix
{
    public static class clsMarketerName
    {
        /// <summary>The site's contact name as the only choice; no choice when the name is empty.</summary>
        public static ArrayList MarketerNameChoices(CSiteData Site)
        {
            ArrayList Choices = new ArrayList();
            if (Site.Name != "")
            {
                Choices.Add(Site.Name);
            }
            return Choices;
        }
    }

    public static class clsHandleTitleDescription
    {
        /// <summary>The first index whose title and description both match, else -1.</summary>
        public static int GetCycle(CSiteData Site, string Title, string Description)
        {
            for (int i = 0; i < Site.Titles.Count && i < Site.Descriptions.Count; i++)
            {
                if (Title.Equals(Site.Titles[i]) && Description.Equals(Site.Descriptions[i]))
                {
                    return i;
                }
            }
            return -1;
        }
    }

    public static class clsHandleRandomTags
    {
        /// <summary>
        /// Replaces each {a|b|c} group with one of its options drawn with Rand, inner groups first,
        /// so "{big|{red|blue}} car" may give "blue car". Text without groups is unchanged.
        /// </summary>
        public static string CalculateRandomTags(PelviMexRandom Rand, string Text)
        {
            while (true)
            {
                int Close = Text.IndexOf('}');
                int Open = (Close < 0) ? -1 : Text.LastIndexOf('{', Close);
                if (Open < 0)
                {
                    return Text;
                }
                string[] Options = Text.Substring(Open + 1, Close - Open - 1).Split('|');
                Text = Text.Substring(0, Open) + Options[Rand.Next(Options.Length)] + Text.Substring(Close + 1);
            }
        }
    }
}
