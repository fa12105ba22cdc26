/*
 * Pairs a list of choice names with a fixed value and an index that stays -1 until a caller sets
 * it.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace CalteLix
{
    public class CComboChoice
    {
        ArrayList TheChoices = new ArrayList();
        string TheValue = "";
        int TheIndex = -1;
        public CComboChoice(ArrayList Names, string Value)
        {
            // The passed list replaces the initial empty one and is kept as given, not copied.
            TheChoices = Names;
            TheValue = Value;
        }
        public int Index
        {
            get { return TheIndex; }
            set { TheIndex = value; }
        }
        public ArrayList Names
        {
            get { return TheChoices; }
        }
        public string Value
        {
            get { return TheValue; }
        }
        /// <summary>
        /// The last name of the path, or "" when there are no names.
        /// </summary>
        public string StringForLastLevel()
        {
            if (TheChoices == null || TheChoices.Count == 0)
            {
                return "";
            }
            return (string)TheChoices[TheChoices.Count - 1];
        }
    }
}
