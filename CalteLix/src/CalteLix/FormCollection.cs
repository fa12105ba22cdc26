/*
 * The forms of one parsed page, each as a FormElementCollection, in document order.
 */
using System.Collections.Generic;
using System.Linq;

using HtmlAgilityPack;

namespace CalteLix
{
    public class FormCollection : List<FormElementCollection>
    {
        /// <summary>
        /// One collection per form node; form i (from 0) is the page's form number i+1. Each is
        /// given the page text in lower case, the form in which FormElementCollection searches it.
        /// </summary>
        public static FormCollection Parse(HtmlDocument Document, string URL, bool StrictFreeCheck)
        {
            FormCollection Forms = new FormCollection();
            List<HtmlNode> FormNodes = Document.DocumentNode.Descendants("form").ToList();
            for (int i = 0; i < FormNodes.Count; i++)
            {
                Forms.Add(new FormElementCollection(Document, i + 1, FormNodes[i], Document.ParsedText.ToLower(), URL, StrictFreeCheck));
            }
            return Forms;
        }
    }
}
