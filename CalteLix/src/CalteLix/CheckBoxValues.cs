/*
 * Keeps the name and value of each check box node of a form, in document order.
 */
using System.Collections.Generic;

using HtmlAgilityPack;

namespace CalteLix
{
    public class CheckBoxValues
    {
        public CheckBoxValues(List<HtmlNode> CheckBoxNodes)
        {
            Names = new List<string>();
            Values = new List<string>();
            foreach (HtmlNode Node in CheckBoxNodes)
            {
                Names.Add(Node.GetAttributeValue("name", ""));
                Values.Add(Node.GetAttributeValue("value", ""));
            }
        }

        public List<string> Names { get; private set; }
        public List<string> Values { get; private set; }
    }
}
