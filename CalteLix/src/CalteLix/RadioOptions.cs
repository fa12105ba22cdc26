/*
 * Reads a group of HTML radio inputs that share a name and records the group's name, every option
 * value and the value of the one option that IsFreeOption picks out. The constructor does all the
 * parsing once, and the properties only expose what it found. IsFreeOption classifies an option by
 * scanning the img siblings that follow the input. When the instance was built with the strict
 * flag off and that scan found nothing, it also inspects the markup just after the input's parent.
 */
using System;
using System.Collections.Generic;

using HtmlAgilityPack;

namespace CalteLix
{
    public class RadioOptions
    {
        #region Private Properties

        /// <summary>
        /// Set once by the constructor; when false, IsFreeOption adds the parent-sibling fallback
        /// check.
        /// </summary>
        bool mStrictFreeCheck;
        string mName;
        List<string> mValues;
        /// <summary>
        /// An empty string means no option matched, and HasFreeOption relies on that.
        /// </summary>
        string mFreeOption;

        #endregion

        #region Contructors

        public RadioOptions(IEnumerable<HtmlNode> RadioButtonNodes, bool StrictFreeCheck)
        {
            mValues = new List<string>();
            mStrictFreeCheck = StrictFreeCheck;
            // Name and FreeValue start empty, so a null or empty node list gives an empty name, no
            // values and HasFreeOption false.
            this.Name = "";
            this.FreeValue = "";

            //each node is an option, parse for parameters that we will want to reapply when we submit
            if (RadioButtonNodes != null)
            {
                // Every node that carries a name attribute overwrites Name, so the last named node
                // wins; the lowercase spelling is tried before the uppercase one.
                foreach (HtmlNode h in RadioButtonNodes)
                {
                    //I think there might be two forms, because we have encountered both of them. 

                    if (h.Attributes.Contains("name")) { this.Name = h.Attributes["name"].Value; }
                    else if (h.Attributes.Contains("NAME")) { this.Name = h.Attributes["NAME"].Value; }

                    // Options without a value attribute are neither listed nor tested for
                    // FreeValue. If several options match, the last one becomes FreeValue.
                    if (h.Attributes.Contains("value"))
                    {
                        this.Values.Add(h.Attributes["value"].Value);
                        if (IsFreeOption(h))
                        {
                            this.FreeValue = h.Attributes["value"].Value;
                        }
                    }
                }
            }
        }

        #endregion

        #region Public Properties

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public List<string> Values
        {
            get { return mValues; }
            set { mValues = value; }
        }

        public string FreeValue
        {
            get { return mFreeOption; }
            set { mFreeOption = value; }
        }

        public bool HasFreeOption
        {
            get { return mFreeOption != ""; }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Returns true when a following img sibling's markup contains _paid_, or contains the
        /// crown icon name while the first child of its parent's next sibling contains neither
        /// listed phrase. Any of the three free icon names returns false at once and skips the
        /// non-strict check as well. Example: a _paid_ image followed by a free_16x16 image gives
        /// false, because the later match returns immediately.
        /// </summary>
        bool IsFreeOption(HtmlNode Node)
        {
            bool retval;
            retval = false;

            HtmlNode CurrentNode;
            CurrentNode = Node;
            while (CurrentNode.NextSibling != null)
            {
                CurrentNode = CurrentNode.NextSibling;

                if (CurrentNode.Name.Equals("img"))
                {
                    string Source;
                    Source = CurrentNode.OuterHtml.ToLower();

                    if (Source.Contains("free_16x16") || Source.Contains("freebie_16x16") || Source.Contains("free_gold_system_16x16"))
                    {
                        return false;
                    }
                    else if (Source.Contains("_paid_"))
                    {
                        retval = true;
                    }
                    else if (Source.Contains("icon_crown_16x16"))
                    {
                        if (CurrentNode.ParentNode != null)
                        {
                            if (CurrentNode.ParentNode.NextSibling != null)
                            {
                                if (CurrentNode.ParentNode.NextSibling.ChildNodes != null)
                                {
                                    if (CurrentNode.ParentNode.NextSibling.ChildNodes.Count > 0)
                                    {
                                        // This text is not lowercased, so the two phrase tests are
                                        // case-sensitive.
                                        Source = CurrentNode.ParentNode.NextSibling.ChildNodes[0].InnerHtml;
                                        if (!Source.Contains("Click here to get a free one-way link"))
                                        {
                                            if (!Source.Contains("Add Featured Listing"))
                                            {
                                                retval = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }                      
                    }
                }
            }


            // Not strict mode. Check the parent's next sibling
            if (!mStrictFreeCheck && !retval)
            {
                // Fallback: true only when the lowercased parent-sibling markup contains _paid_
                // and contains neither no fee nor any of the free icon names.
                if (Node.ParentNode != null)
                {
                    if (Node.ParentNode.NextSibling != null)
                    {
                        String Source;
                        Source = Node.ParentNode.NextSibling.InnerHtml.ToLower();
                        retval = Source.Contains("_paid_")
                                && !Source.Contains("free_16x16")
                                && !Source.Contains("no fee")
                                && !Source.Contains("freebie_16x16")
                                && !Source.Contains("free_gold_system_16x16");
                    }
                }
            }

            return retval;
        }

        #endregion
    }
}
