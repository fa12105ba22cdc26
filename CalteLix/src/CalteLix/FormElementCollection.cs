/*
 * Collects the named fields of one HTML form into a name-to-default-value dictionary, ready to be
 * filled and posted. The constructor finds the chosen form's character span in the raw HTML, then
 * scans several element kinds across the whole parsed document. It keeps only elements whose outer
 * HTML is found inside that span. Along the way it gathers radio and checkbox nodes, select
 * values, and image and iframe addresses resolved against the page URL. AssemblePostPayload later
 * turns the dictionary into a URL-encoded body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core;
using HtmlAgilityPack;

namespace CalteLix
{
    /// <summary>
    /// Keys are element name attributes; the first element with a given name wins, and later
    /// duplicates never overwrite it.
    /// </summary>
    public class FormElementCollection : Dictionary<string, string>
    {
        /// <summary>
        /// FormNumber is the number of form start markers to advance through. With a null FormNode,
        /// no span is computed.
        /// </summary>
        public FormElementCollection(HtmlDocument htmlDoc, int FormNumber, HtmlNode FormNode, string OriginalHTML, string URL, bool StrictFreeCheck)
        {
            Action = ""; // default
            if (FormNode != null)
                Action = FormNode.GetAttributeValue(EmbeddedData.sm(13170), "");

            ImageNodes = new List<string>();
            IframeNodes = new List<string>();
            // Placeholder so the property is never null during construction; it is replaced once
            // all radio nodes have been gathered.
            RadioOptionButtons = new RadioOptions(null, StrictFreeCheck);
            SelectElements = new Dictionary<string, SelectValues>();

            // Must be set before the first ElementIsInsideForm call, which searches this text.
            m_OriginalHTML = OriginalHTML;

            int FormStart = 0; // location of the start of the form in the original HTML
            // Stays -1 when FormNode is null. Since any found position is at least FormStart,
            // which is 0, ElementIsInsideForm then rejects every element and the collection stays
            // empty.
            int FormEnd = -1; // location of the end of the form in the original HTML

            if (FormNode != null)
            {
                // Make iFormStart point to the start of the form, and iFormEnd to the end of the form.
                // We first go to the correct beginning of the form (it may not be the 1st form if there are multiple forms).
                // We then search for the end of the form, either by checking for another form start (in which case, nesting forms is not allowed in HTML), or by 
                // checking for a body end.
                // Then, when looking through the results of the HTML parsing, we only include the info for the correct form.
                // We then return that information.

                // Go to the correct beginning of the form
                for (; FormNumber > 0; FormNumber--)
                {
                    // After the first pass, step one past the previous match so IndexOf finds the
                    // next marker and not the same one.
                    if (FormStart != 0)
                        ++FormStart;
                    FormStart = m_OriginalHTML.IndexOf(EmbeddedData.sm(13183), FormStart);
                    // FormBegin returns a position only when this match lies inside an opening
                    // marker that has not yet been closed. The loop then searches again past the
                    // closing marker until a match outside such a region is found.
                    int NextFormStart = FormBegin(m_OriginalHTML, FormStart);
                    while (NextFormStart != -1 && NextFormStart < m_OriginalHTML.Length - 1)
                    {
                        FormStart = m_OriginalHTML.IndexOf(EmbeddedData.sm(13183), NextFormStart);
                        NextFormStart = FormBegin(m_OriginalHTML, FormStart);
                    }
                }

                // When no start marker is found, the span starts at the top of the text.
                if (FormStart < 0)
                    FormStart = 0;

                // Now we search for the end of the form.
                if (OriginalHTML != "")
                {
                    if (FormStart < OriginalHTML.Length)
                    {
                        // We first check for another form being there, and otherwise, we use the end of the body as the end of the form.
                        FormEnd = OriginalHTML.IndexOf(EmbeddedData.sm(13194), FormStart);
                        if (FormEnd == -1) // no additional form, so take the body end
                            FormEnd = OriginalHTML.IndexOf(EmbeddedData.sm(13209), FormStart);
                    }
                }
                // int.MaxValue makes the span run to the end of the text.
                if (FormEnd == -1) // no body end, so take the "whole thing"
                    FormEnd = int.MaxValue;
            }

            List<HtmlNode> RadioNodes = new List<HtmlNode>();
            List<HtmlNode> CheckNodes = new List<HtmlNode>();

            var inputNodes = htmlDoc.DocumentNode.Descendants(EmbeddedData.sm(1003));
            	foreach (var node in inputNodes)
	            {
                    // sm(13224) is the default for a missing name attribute and acts as the
                    // "unnamed" sentinel; unnamed elements are skipped below.
                    string name = node.GetAttributeValue(EmbeddedData.sm(3275), EmbeddedData.sm(13224));
                    string value = node.GetAttributeValue(EmbeddedData.sm(406), "");
                    string type = node.GetAttributeValue(EmbeddedData.sm(1014), "").ToLower();
                    if (ElementIsInsideForm(node, FormStart, FormEnd))
                    {
                        if (name.Equals(EmbeddedData.sm(13224)))
                        {
                            // The first unnamed element of this type is keyed by the type string
                            // itself; later unnamed ones stay unnamed and are dropped.
                            if (type.Equals(EmbeddedData.sm(1023)))
                            {
                                if (!this.ContainsKey(EmbeddedData.sm(1023)))
                                {
                                    name = EmbeddedData.sm(1023);
                                }
                            }
                        }
                        if (!name.Equals(EmbeddedData.sm(13224)))
                        {
                            if (type.Equals(EmbeddedData.sm(13243)))
                            {
                                // Only checkboxes with this one name go to CheckNodes. Other
                                // checkboxes fall through and are added like plain fields.
                                if (name.Equals(EmbeddedData.sm(13260)))
                                {
                                    // Store checkbox for later, we want to make sure that this checkbox, if found, is checked.
                                    CheckNodes.Add(node);
                                    if (this.ContainsKey(name))
                                        continue;
                                    this.Add(name, value);
                                    continue;
                                }
                            }

                            if (type.Equals(EmbeddedData.sm(13291)))
                            {
                                // Every radio node is kept, so RadioOptions sees all options of a
                                // group, while the dictionary holds the first button's value as
                                // the default.
                                RadioNodes.Add(node);
                                if (!this.ContainsKey(name))
                                {
                                    this.Add(name, value);
                                }
                            }
                            else if (!this.ContainsKey(name)) // never update anything if it already exists
                                this.Add(name, value);
                        }
                    }
                }

            // A second element kind, added by name with no type handling.
            inputNodes = htmlDoc.DocumentNode.Descendants(EmbeddedData.sm(13302));
            foreach (var node in inputNodes)
            {
                string name = node.GetAttributeValue(EmbeddedData.sm(3275), EmbeddedData.sm(13224));
                string value = node.GetAttributeValue(EmbeddedData.sm(406), "");
                if (ElementIsInsideForm(node, FormStart, FormEnd))
                {
                    if (!name.Equals(EmbeddedData.sm(13224)))
                    {
                        if (!this.ContainsKey(name)) // never update anything if it already exists
                            this.Add(name, value);
                    }
                }
            }

            var ImageNode = htmlDoc.DocumentNode.Descendants(EmbeddedData.sm(13319));
            	foreach (var node in ImageNode)
	            {
                    string name = node.GetAttributeValue(EmbeddedData.sm(13326), EmbeddedData.sm(13224));
                    if (ElementIsInsideForm(node, FormStart, FormEnd))
                    {
                        if (!name.Equals(EmbeddedData.sm(13224)))
                        {
                            // AddURL returns "" when resolution fails, so such entries are added
                            // as empty strings.
                            string FixedImageNode = AddURL(URL, name);
                            ImageNodes.Add(FixedImageNode);
                        }
                    }
                }

            ImageNode = htmlDoc.DocumentNode.Descendants(EmbeddedData.sm(13333));
            foreach (var node in ImageNode)
            {
                string name = node.GetAttributeValue(EmbeddedData.sm(13326), EmbeddedData.sm(13224));
                if (ElementIsInsideForm(node, FormStart, FormEnd))
                {
                    if (!name.Equals(EmbeddedData.sm(13224)))
                    {
                        string FixedIframeNode = AddURL(URL, name);
                        IframeNodes.Add(FixedIframeNode);
                    }
                }
            }

            inputNodes = htmlDoc.DocumentNode.Descendants(EmbeddedData.sm(13346));
            foreach (var node in inputNodes)
            {
                string name = node.GetAttributeValue(EmbeddedData.sm(3275), EmbeddedData.sm(13224));
                if (ElementIsInsideForm(node, FormStart, FormEnd))
                {
                    if (!name.Equals(EmbeddedData.sm(13224)))
                    {
                        if (!this.ContainsKey(name))
                        {
                            // The value starts empty. The options are kept separately in
                            // SelectElements, one SelectValues per name, and the first element
                            // wins.
                            this.Add(name, "");
                        }
                        SelectValues v = new SelectValues(node);
                        if (!SelectElements.ContainsKey(name))
                        {
                            SelectElements.Add(name, v);
                        }
                    }
                }
            }

            // Built only after the scan, so each wrapper receives every matching node inside the
            // span.
            CheckBoxes = new CheckBoxValues(CheckNodes);
            RadioOptionButtons = new RadioOptions(RadioNodes, StrictFreeCheck);
        }

        public List<string> ImageNodes { get; set; }
        public List<string> IframeNodes { get; set; }
        public RadioOptions RadioOptionButtons { get; set; }
        public CheckBoxValues CheckBoxes { get; set; }
        public Dictionary<string, SelectValues> SelectElements { get; set; }
        public string Action { get; set; }

        /// <summary>
        /// True when there are no radio buttons or no options; otherwise the radio options decide.
        /// </summary>
        public bool HasFreeOption
        {
            get
            {
                if (RadioOptionButtons == null)
                    return true;

                if (RadioOptionButtons.Values.Count == 0)
                    return true;

                return RadioOptionButtons.HasFreeOption;
            }
        }

        /// <summary>
        /// Case-insensitive substring match that returns the first hit in document order, or "" if
        /// there is none.
        /// </summary>
        public string ImageURLContaining(string Src)
        {
            if (ImageNodes != null)
            {
                foreach (string n in ImageNodes)
                {
                    if (n.ToLower().Contains(Src.ToLower()))
                        return n;
                }
            }
            return "";
        }

        /// <summary>
        /// Same matching rule as ImageURLContaining, applied to the iframe addresses.
        /// </summary>
        public string IframeURLContaining(string Src)
        {
            if (IframeNodes != null)
            {
                foreach (string n in IframeNodes)
                {
                    if (n.ToLower().Contains(Src.ToLower()))
                        return n;
                }
            }
            return "";
        }

        /// <summary>
        /// Locates the element by searching the page text for its lowercased outer HTML, starting
        /// at FormStart. FormCollection.Parse hands the text over in lower case so that markup
        /// with capitals matches, and an identical element earlier in the span is taken as the
        /// position. With FormStart 100 and FormEnd 500, a match at 250 counts, while a match at
        /// 600 or no match (-1) does not.
        /// </summary>
        private bool ElementIsInsideForm(HtmlNode node, int FormStart, int FormEnd)
        {
            if (node == null)
                return false;

            if (m_OriginalHTML == null || FormStart > m_OriginalHTML.Length || node == null || node.OuterHtml == null)
                return false;

            int FormElementStart = m_OriginalHTML.IndexOf(node.OuterHtml.ToLower(), FormStart);

            if (FormElementStart >= FormStart && FormElementStart <= FormEnd) 
                return true;

            return false;
        }

        #region Assistance Functions

        /// <summary>
        /// Looks backwards from iFormBeginning for the opening marker and the closing marker. If
        /// the latest opening marker has not been closed, it returns the position just after the
        /// next closing marker. Otherwise it returns -1.
        /// </summary>
        private int FormBegin(string OriginalHTML, int iFormBeginning)
        {
            string sFormBeginning = EmbeddedData.sm(13151);
            string sFormEnd = EmbeddedData.sm(13160);
            if (iFormBeginning < 0) // no start marker found: nothing to skip
                return -1;

            int iTagBeginning = OriginalHTML.LastIndexOf(sFormBeginning, iFormBeginning); // see if a tag is starting
            if (iTagBeginning != -1)
            {
                int iTagEnd = OriginalHTML.LastIndexOf(sFormEnd, iFormBeginning); // see if the existing tag is already terminated
                if (iTagEnd < iTagBeginning) // existing tag not terminated 
                {
                    iTagEnd = OriginalHTML.IndexOf(sFormEnd, iFormBeginning); // find the end of the existing form
                    if (iTagEnd != -1)
                    {
                        iTagEnd = iTagEnd + sFormEnd.Length;
                        // Clamped so the caller's next IndexOf never starts past the end of the
                        // text.
                        if (iTagEnd > OriginalHTML.Length - 1)
                            iTagEnd = OriginalHTML.Length - 1;
                        return iTagEnd;
                    }
                }
            }

            return -1;
        }

        #endregion

        #region Generating HTML Form Submission Values

        /// <summary>
        /// Each pair is written as a separator, the URL-encoded key, a joining string and the
        /// URL-encoded value. An empty collection gives "".
        /// </summary>
        public string AssemblePostPayload()
        {
            StringBuilder strPostPayload = new StringBuilder();
            foreach (KeyValuePair<string, string> kvp in this)
            {
                string EncodedValue = System.Web.HttpUtility.UrlEncode(kvp.Value);
                strPostPayload.Append(EmbeddedData.sm(13167) + System.Web.HttpUtility.UrlEncode(kvp.Key) + EmbeddedData.sm(2036) + EncodedValue);
            }

            if (strPostPayload.Length == 0)
                return "";

            // Removes the first character of the leading separator written before the first pair.
            return strPostPayload.ToString().Substring(1);
        }

        #endregion

        private string m_OriginalHTML = "";

        public static string AddURL(string FirstURL, string URL)
        {
            try
            {
                Uri FirstURI = new Uri(FirstURL, UriKind.RelativeOrAbsolute);
                if (FirstURI.IsAbsoluteUri) // OK
                {
                    // For URLs with this prefix, the base is the page's scheme, host and port
                    // only, which drops the page's path.
                    if (URL.StartsWith(EmbeddedData.sm(450)))
                    {
                        Uri UrlUri = new Uri(FirstURI.GetLeftPart(UriPartial.Authority));
                        Uri CombinedUri = new Uri(UrlUri, URL); // add the URL to it
                        return CombinedUri.ToString(); // this is the combined URL
                    }
                    else
                    {           
                        Uri CombinedUri = new Uri(FirstURI, URL); // add the URL to it
                        return CombinedUri.ToString(); // this is the combined URL
                    }
                }
            }
            catch (Exception)
            {
            }
            return "";
        }
    }
}
