/*
 * Fills a WebBrowser page's form from stored values, driven by the field mappings of a
 * CPageWithFields. Each mapping names a page element and a field type, and its stored value comes
 * from InterfaceDataValues through the mapping's data field name. FillFields is the main entry: it
 * writes text and checkbox values, clicks radio buttons and, for category drop-downs, parses the
 * options into name paths and matches them against preferred paths and keywords. The parsed list
 * is kept in m_Categories, so ChoiceForValue only sees what the most recent GetFormCategories call
 * found, whether that call came through FillFields or CategoryChoices. Further methods detect
 * submit and captcha elements and write captcha text.
 */
using PelviMexDatabaseUtilities;
using TorbeTor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace CalteLix
{
    public class CFillForm
    {
        /// <summary>
        /// Declared for COM interop with an IUnknown-based layout, so the order of the methods
        /// below stands for their slots in the native interface; reordering or inserting members
        /// would send calls to the wrong slots.
        /// </summary>
        [ComImportAttribute()]
        [GuidAttribute("3050f669-98b5-11cf-bb82-00aa00bdce0b")]
        [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
        [ComVisibleAttribute(true)]
        private interface IHTMLElementCollection
        {
            void toString([In] IntPtr rhs);
            void item([In, MarshalAs(UnmanagedType.BStr)] String name, [In] IntPtr index);
        }

        //Events

        //Event fired when a category element is found
        public delegate void CategoryElementHandler(HtmlElement Element);
        /// <summary>
        /// Raised by GetFormCategories with the found category element, before its options are
        /// parsed; there is no call when the element id is not on the page.
        /// </summary>
        public event CategoryElementHandler CategoryElement;

        private InterfaceDataValues m_DataValues = null;
        private WebBrowser m_WebBrowser = null;
        private CPageWithFields m_PageWithFields = null;

        /// <summary>
        /// Category paths from the most recent GetFormCategories call that found its element; they
        /// are replaced wholesale there and searched by ChoiceForValue. The list stays as it was
        /// when the category element is missing.
        /// </summary>
        private List<CComboChoice> m_Categories = new List<CComboChoice>();

        public CFillForm(InterfaceDataValues DataValues, WebBrowser Browser, CPageWithFields PageFields)
        {
            m_DataValues = DataValues;
            m_WebBrowser = Browser;
            m_PageWithFields = PageFields;
        }

        /// <summary>
        /// Walks the options from OptionIndex on, one recursive call per option, turning the count
        /// of '&gt;' characters in an option's text into its depth, and SelectedText into the path
        /// of names above it. Example: 'Arts' (0), '&gt;Music' (1), '&gt;&gt;Jazz' (2), '&gt;Film'
        /// (1) give [arts], [arts,music], [arts,music,jazz], and then for Film RemoveThis = 2-1+1 =
        /// 2 drops two names and yields [arts,film]. Options missing a value or text are skipped
        /// without changing the depth.
        /// </summary>
        private List<CComboChoice> GetFormCategoriesSub(List<CComboChoice> TheChoiceList, ArrayList SelectedText, Int32 Selected, HtmlElementCollection TheOptions, Int32 OptionIndex)
        {
            // Stops past the last option, and after index 2500, so the recursion, one frame per
            // option, stays bounded; the list built so far is returned.
            if (OptionIndex > 2500 || OptionIndex >= TheOptions.Count) return TheChoiceList;
            String StrValue = TheOptions[OptionIndex].GetAttribute("value");
            String StrName = TheOptions[OptionIndex].InnerText;
            if (StrValue != null && StrName != null)
            {
                //count the number of '>' in the category
                int NumGT = StrName.Length;
                // The number of '>' characters is the length lost when they are removed, and this
                // is the option's depth in the category tree.
                int NumGTNoGT = StrName.Replace(">", "").Length;
                int NumberGTs = NumGT - NumGTNoGT;
                // Names are stored without depth markers, NB_SPACE text, outer whitespace or upper
                // case, so later matches compare lowercase names only.
                StrName = StrName.Replace(">", "");
                StrName = StrName.Replace(C_PELVIMEX_DIR_UTIL.NB_SPACE, "");
                StrName = StrName.Trim();
                StrName = StrName.ToLower();
                // Deeper than the previous option: the name is a child of the current path and is
                // simply appended.
                if (NumberGTs > Selected)
                {
                    SelectedText.Add(StrName);
                    // Each choice gets a clone, because SelectedText keeps being trimmed and
                    // extended for the options that follow.
                    TheChoiceList.Add(new CComboChoice((ArrayList)(SelectedText.Clone()), StrValue));
                }
                else
                {
                    // Same depth or shallower: drop the names at and below this depth, Selected -
                    // NumberGTs + 1 of them, then append this sibling; when the path is shorter
                    // than that count, nothing is removed.
                    Int32 RemoveThis = Selected - NumberGTs + 1;
                    if (SelectedText.Count >= RemoveThis) SelectedText.RemoveRange(SelectedText.Count - RemoveThis, RemoveThis);
                    SelectedText.Add(StrName);
                    TheChoiceList.Add(new CComboChoice((ArrayList)(SelectedText.Clone()), StrValue));
                }
                // This option's depth becomes the reference depth for the next option.
                return GetFormCategoriesSub(TheChoiceList, SelectedText, NumberGTs, TheOptions, OptionIndex + 1);
            }
            else return GetFormCategoriesSub(TheChoiceList, SelectedText, Selected, TheOptions, OptionIndex + 1);
        }

        /// <summary>
        /// Case-sensitive ordinal prefix test. Both strings must be non-null, and an empty With
        /// always matches.
        /// </summary>
        public static Boolean StringBeginsWith(String S, String With)
        {
            if (S.Length >= With.Length)
            {
                if (S.Substring(0, With.Length).Equals(With)) return true;
            }

            return false;
        }

        /// <summary>
        /// Linear search of the last parsed categories for the first choice whose Value equals
        /// Value exactly. Returns null when nothing was parsed, when Value is null or when nothing
        /// matches.
        /// </summary>
        public CComboChoice ChoiceForValue(String Value)
        {
            if (m_Categories != null && Value != null)
            {
                foreach (CComboChoice AChoice in m_Categories)
                {
                    if (AChoice.Value.Equals(Value)) return AChoice;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the category element by id, raises CategoryElement, and rebuilds m_Categories from
        /// its OPTION elements; if the element is missing, the previous list is returned unchanged.
        /// </summary>
        private List<CComboChoice> GetFormCategories(WebBrowser Browser, String CategoryID)
        {
            String FormText = Browser.DocumentText;
            HtmlElement CategoryElement = Browser.Document.GetElementById(CategoryID);

            if (CategoryElement == null)  //no category element; no use going any farther
            {
                return m_Categories;
            }
            if (this.CategoryElement != null)
            {
                this.CategoryElement(CategoryElement);
            }

            m_Categories = new List<CComboChoice>();

            ArrayList SelectedText = new ArrayList();
            HtmlElementCollection TheOptions = CategoryElement.GetElementsByTagName("OPTION");
            // With no OPTION matches, retries the lower-case tag name and walks the whole option
            // list from an empty path at depth 0.
            if (TheOptions == null || TheOptions.Count == 0)
            {
                HtmlElementCollection options = CategoryElement.GetElementsByTagName("option");
                return GetFormCategoriesSub(m_Categories, SelectedText, 0, options, 0);
            }
            foreach (Object Element in TheOptions)
            {
                HtmlElement OptionElement = (HtmlElement)Element;
                //We should only take the selected elements, because this is the place the website is telling us what category is proper in this case.  If they only supply a default, then there is a problem; the only other choice is to take all the options, and that just won't work in some cases
                String SelectedOption = OptionElement.GetAttribute("selected");
                // Only selected options are used; the read gives "" or "False", not null, for the
                // others. Each becomes the root of a separate path, with its normalized text first,
                // followed by the OPTION elements nested inside it, and the paths from all such
                // options are appended in order.
                if (!String.IsNullOrEmpty(SelectedOption) && !SelectedOption.Equals("false", StringComparison.OrdinalIgnoreCase))
                {
                    SelectedOption = OptionElement.InnerText ?? "";
                    SelectedOption = SelectedOption.Replace(C_PELVIMEX_DIR_UTIL.NB_SPACE, "");
                    SelectedOption = SelectedOption.Replace(">", "");
                    SelectedOption = SelectedOption.ToLower();
                    SelectedOption = SelectedOption.Trim();

                    List<CComboChoice> NewList = new List<CComboChoice>();
                    ArrayList NewSelectedText = new ArrayList();
                    NewSelectedText.Add(SelectedOption);
                    HtmlElementCollection Choices = OptionElement.GetElementsByTagName("OPTION");

                    NewList = GetFormCategoriesSub(NewList, NewSelectedText, 0, Choices, 0);
                    if (NewList != null)
                    {
                        m_Categories.AddRange(NewList);
                    }
                }
            }

            return m_Categories;
        }

        /// <summary>
        /// Adds ComboChoice unless an entry with the same StringForLastLevel result is already
        /// present, so the first choice for a given last-level string wins; nothing happens on a
        /// null list.
        /// </summary>
        private void AddHelper(List<CComboChoice> Original, CComboChoice ComboChoice)
        {
            if (Original != null)
            {
                foreach (CComboChoice AChoice in Original)
                {
                    if (AChoice.StringForLastLevel() == ComboChoice.StringForLastLevel()) return;
                }
                Original.Add(ComboChoice);
            }
        }

        /// <summary>
        /// Returns the index in Choices of the best exact match to a preferred path, or -1. It also
        /// fills PossibleChoices with exact and keyword matches, each stamped with its position in
        /// Index. Preferred paths come from the stored data through Map.DataFieldName, and
        /// keywords come from Keywords.
        /// </summary>
        private int MatchCategories(List<CComboChoice> Choices, CFieldMapping Map, out List<CComboChoice> PossibleChoices)
        {
            Int32 ChoiceToSelect = -1;
            PossibleChoices = new List<CComboChoice>();
            List<String> KeyWords = null;
            if (m_DataValues != null)
            {
                KeyWords = m_DataValues.Keywords();
            }
            bool AFoundOne = false;

            if (Choices != null)
            {
                if (Map != null)
                {
                    // Each entry is an ArrayList of names, one path per entry, compared level by
                    // level with a choice's Names.
                    ArrayList PreferredChoices = m_DataValues.CategoryChoiceForName(Map.DataFieldName);   //first priority

                    //pick the 'best' one
                    if (PreferredChoices != null)
                    {
                        Boolean BetterChoice = false;
                        Int32 Choice = 0;
                        for (Int32 List = 0; List < PreferredChoices.Count; List++)
                        {
                            ArrayList TheCats = (ArrayList)PreferredChoices[List];
                            if (TheCats.Count > 0)
                            {
                                // Any non-empty preferred path counts here, even one with no exact
                                // match, and this turns off the keyword-only fallback below.
                                AFoundOne = true;
                                BetterChoice = false;
                                // Choice restarts at 0 for every preferred path, so it always
                                // stays the position in Choices.
                                Choice = 0;
                                foreach (CComboChoice CatChoice in Choices)
                                {
                                    BetterChoice = false;
                                    // An exact match needs the same path length and every level
                                    // equal, ignoring case.
                                    if (TheCats.Count == CatChoice.Names.Count)
                                    {
                                        BetterChoice = true;
                                        for (Int32 i = 0; i < TheCats.Count; i++)
                                        {
                                            if (!((String)CatChoice.Names[i]).ToLower().Equals(((String)TheCats[i]).ToLower()))
                                            {
                                                BetterChoice = false;
                                                break;
                                            }
                                        }
                                    }

                                    if (BetterChoice == true)
                                    {
                                        CatChoice.Index = Choice;
                                        AddHelper(PossibleChoices, CatChoice);
                                        // Among exact matches the longest path wins, and ties keep
                                        // the earlier one because the test is strictly greater:
                                        // matches at index 3 (length 2) and then 7 (length 2) keep
                                        // 3.
                                        if (ChoiceToSelect == -1 || Choices[Choice].Names.Count > Choices[ChoiceToSelect].Names.Count) ChoiceToSelect = Choice;
                                    }
                                    else if (KeyWords != null)
                                    {
                                        // Non-matching choices are still offered when their last
                                        // level contains a keyword; the level is lowercased, while
                                        // each keyword is used exactly as returned.
                                        String TheString = ((String)CatChoice.Names[CatChoice.Names.Count - 1]).ToLower();
                                        foreach (String AWord in KeyWords)
                                        {
                                            if (TheString.Contains(AWord))
                                            {
                                                CatChoice.Index = Choice;
                                                AddHelper(PossibleChoices, CatChoice);
                                                break;
                                            }
                                        }
                                    }
                                    Choice++;
                                }
                            }
                        }
                        if (ChoiceToSelect != -1)
                        {
                            // The winner's Value goes into the category element's list_index
                            // attribute, the same attribute SelectCategory writes.
                            HtmlElement CategoryElement = m_WebBrowser.Document.GetElementById(Map.HTMLFieldName);
                            if (CategoryElement != null)
                            {
                                CategoryElement.SetAttribute("list_index", Choices[ChoiceToSelect].Value);
                            }
                        }
                    }
                    // Fallback when no preferred path had any names: keyword matching only,
                    // limited to base categories.
                    if (AFoundOne == false)
                    {
                        // This branch never sets ChoiceToSelect, so the result stays -1 and only
                        // PossibleChoices is filled.
                        Int32 Index = 0;
                        AFoundOne = true;     //so we don't check it again
                        foreach (CComboChoice CatChoice in Choices)
                        {
                            // A base category is one not followed by a deeper entry, or the last
                            // entry. For [arts], [arts,music], [arts,film], index 0 fails (1 < 2),
                            // index 1 passes (2 >= 2) and index 2 passes as the last.
                            if ((Index < Choices.Count - 1 && CatChoice.Names.Count >= Choices[Index + 1].Names.Count) || Index == (Choices.Count - 1))
                            {
                                //this is a 'base' category
                                if (KeyWords != null)
                                {
                                    String TheString = ((String)CatChoice.Names[CatChoice.Names.Count - 1]).ToLower();
                                    foreach (String AWord in KeyWords)
                                    {
                                        if (TheString.Contains(AWord))
                                        {
                                            CatChoice.Index = Index;
                                            AddHelper(PossibleChoices, CatChoice);
                                            break;
                                        }
                                    }
                                }
                            }
                            Index++;
                        }
                    }
                }
            }

            return ChoiceToSelect;
        }

        /// <summary>
        /// Stops at the first CATEGORY mapping for which GetFormCategories returns a non-empty
        /// list, and returns that list. It returns null when there is no form mapping or no
        /// CATEGORY mapping, and it replaces m_Categories as a side effect.
        /// </summary>
        public List<CComboChoice> CategoryChoices()
        {
            List<CComboChoice> TheChoiceList = null;
            if (m_PageWithFields != null)
            {
                if (m_PageWithFields.FieldMappings != null)
                {
                    foreach (CFieldMapping Map in m_PageWithFields.FieldMappings.FieldMappings)
                    {
                        if (Map.FieldType == CFieldMapping.T_FIELD_TYPE.CATEGORY)
                        {
                            TheChoiceList = GetFormCategories(m_WebBrowser, Map.HTMLFieldName);
                            if (TheChoiceList != null && TheChoiceList.Count > 0) break;
                        }
                    }
                }
            }
            return TheChoiceList;
        }

        /// <summary>
        /// Writes Choice.Value to the list_index attribute of the first CATEGORY mapping's element
        /// only. If that element is missing, nothing is written and later CATEGORY mappings are not
        /// tried.
        /// </summary>
        public void SelectCategory(CComboChoice Choice)
        {
            if (m_PageWithFields != null)
            {
                if (m_PageWithFields.FieldMappings != null)
                {
                    foreach (CFieldMapping Map in m_PageWithFields.FieldMappings.FieldMappings)
                    {
                        if (Map.FieldType == CFieldMapping.T_FIELD_TYPE.CATEGORY)
                        {
                            HtmlElement CategoryElement = m_WebBrowser.Document.GetElementById(Map.HTMLFieldName);
                            if (CategoryElement == null)
                            {
                                break;
                            }
                            CategoryElement.SetAttribute("list_index", Choice.Value);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the id of any BUTTON mapping is found on the page; otherwise falls back to
        /// scanning the inputs by type and name.
        /// </summary>
        public Boolean HasSubmitButton()
        {
            HtmlElementCollection TheInputs = m_WebBrowser.Document.GetElementsByTagName("INPUT");

            // Without mappings only the scan of the inputs is left.
            if (m_PageWithFields == null || m_PageWithFields.FieldMappings == null) return HasButtonCalledSubmit();
            foreach (CFieldMapping Map in m_PageWithFields.FieldMappings.FieldMappings)
            {
                if (Map.FieldType == CFieldMapping.T_FIELD_TYPE.BUTTON)
                {
                    HtmlElement SubmitButton = m_WebBrowser.Document.GetElementById(Map.HTMLFieldName);
                    if (SubmitButton != null) return true;
                }
            }

            return HasButtonCalledSubmit();
        }

        /// <summary>
        /// Looks for an input whose type is submit and whose name contains submit, both compared
        /// lowercased; any exception during the scan makes the result false.
        /// </summary>
        public Boolean HasButtonCalledSubmit()
        {
            try
            {
                HtmlElementCollection TheInputs = m_WebBrowser.Document.GetElementsByTagName("INPUT");
                if (TheInputs != null && TheInputs.Count > 0)
                {
                    foreach (HtmlElement B in TheInputs)
                    {
                        String aType = B.GetAttribute("type").ToLower();
                        String aName = B.GetAttribute("name").ToLower();
                        if (aType.Equals("submit"))
                        {
                            if (aName.Contains("submit")) return true;

                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Looks up CAPTCHA_TEXTBOX mappings by element id, while SetCaptchaText finds the same
        /// HTMLFieldName by element name.
        /// </summary>
        public Boolean HasCaptchaTextBox()
        {
            if (m_PageWithFields != null)
            {
                if (m_PageWithFields.FieldMappings != null)
                {
                    foreach (CFieldMapping Map in m_PageWithFields.FieldMappings.FieldMappings)
                    {
                        if (Map.FieldType == CFieldMapping.T_FIELD_TYPE.CAPTCHA_TEXTBOX)
                        {
                            HtmlElement CaptchaTextBox = m_WebBrowser.Document.GetElementById(Map.HTMLFieldName);
                            if (CaptchaTextBox != null) return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks only the fixed id recaptcha_response_field, independent of the field mappings.
        /// </summary>
        public Boolean HasRecaptchaTextBox()
        {
            HtmlElement RecaptchaBox = m_WebBrowser.Document.GetElementById("recaptcha_response_field");
            if (RecaptchaBox != null) return true;
            return false;
        }

        /// <summary>
        /// Writes Text into every element named by each CAPTCHA_TEXTBOX mapping; a failure on one
        /// element is swallowed, so the rest are still written.
        /// </summary>
        public void SetCaptchaText(String Text)
        {
            if (m_PageWithFields != null)
            {
                if (m_PageWithFields.FieldMappings != null)
                {
                    foreach (CFieldMapping Map in m_PageWithFields.FieldMappings.FieldMappings)
                    {
                        if (Map.FieldType == CFieldMapping.T_FIELD_TYPE.CAPTCHA_TEXTBOX)
                        {
                            HtmlElementCollection TextBoxes = m_WebBrowser.Document.All.GetElementsByName(Map.HTMLFieldName);
                            if (TextBoxes != null && TextBoxes.Count > 0)
                            {
                                for (int I = 0; I < TextBoxes.Count; I++)
                                {
                                    try
                                    {
                                        HtmlElement TheTextBox = TextBoxes[I];
                                        TheTextBox.InnerText = Text;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes one pass over the mappings in order. Returns the selected index into
        /// TheChoiceList, or -1; both out lists stay null when no CATEGORY mapping is processed.
        /// </summary>
        public Int32 FillFields(out List<CComboChoice> TheChoiceList, out List<CComboChoice> PossibleChoices)
        {
            Int32 ChoiceToSelect = -1;
            PossibleChoices = null;
            TheChoiceList = null;

            if (m_PageWithFields != null)
            {
                if (m_PageWithFields.FieldMappings != null)
                {
                    foreach (CFieldMapping Map in m_PageWithFields.FieldMappings.FieldMappings)
                    {
                        switch (Map.FieldType)
                        {
                            case CFieldMapping.T_FIELD_TYPE.TEXT:
                                // Every element with the mapped name gets the same stored value; a
                                // null value leaves the element as it is, and exceptions on single
                                // elements are swallowed.
                                HtmlElementCollection TextNameCollection = m_WebBrowser.Document.All.GetElementsByName(Map.HTMLFieldName);
                                if (TextNameCollection != null)
                                {
                                    if (TextNameCollection.Count > 0)
                                    {
                                        for (int I = 0; I < TextNameCollection.Count; I++)
                                        {
                                            try
                                            {
                                                HtmlElement TheTextElement = TextNameCollection[I];
                                                String TheValue = m_DataValues.ValueForName(Map.DataFieldName);
                                                if (TheValue != null)
                                                {
                                                    TheTextElement.InnerText = TheValue;
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                }
                                break;
                            case CFieldMapping.T_FIELD_TYPE.CHECKBOX:
                                HtmlElementCollection CheckNameCollection = m_WebBrowser.Document.All.GetElementsByName(Map.HTMLFieldName);
                                if (CheckNameCollection != null)
                                {
                                    if (CheckNameCollection.Count > 0)
                                    {
                                        // Only the first element with the name is touched, and the
                                        // stored value string is written as its checked attribute.
                                        HtmlElement CheckBox = CheckNameCollection[0];
                                        String TheValue = m_DataValues.ValueForName(Map.DataFieldName);
                                        if (TheValue != null)
                                        {
                                            CheckBox.SetAttribute("checked", TheValue);
                                        }
                                    }
                                }
                                break;
                            case CFieldMapping.T_FIELD_TYPE.RADIOBUTTON:
                                // No stored value is read here: radio inputs are matched by name
                                // ignoring case, and only the first one in the group is clicked.
                                HtmlElementCollection RadioNameCollection = m_WebBrowser.Document.GetElementsByTagName("input");
                                if (RadioNameCollection != null)
                                {
                                    foreach (HtmlElement RadioButton in RadioNameCollection)
                                    {
                                        String InputName = RadioButton.GetAttribute("name").ToLower();
                                        if (InputName == Map.HTMLFieldName.ToLower())
                                        {
                                            RadioButton.InvokeMember("click");
                                            break;
                                        }
                                    }
                                }
                                break;
                            case CFieldMapping.T_FIELD_TYPE.CATEGORY:
                                // Once a category has matched, later CATEGORY mappings are
                                // skipped; while the result stays -1, each mapping is parsed again
                                // and overwrites both out lists.
                                if (ChoiceToSelect == -1)
                                {
                                    List<CComboChoice> Choices = GetFormCategories(m_WebBrowser, Map.HTMLFieldName);
                                    TheChoiceList = Choices;
                                    ChoiceToSelect = MatchCategories(Choices, Map, out PossibleChoices);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            return ChoiceToSelect;
        }

        /// <summary>
        /// Repeats only the TEXT handling of FillFields and leaves checkboxes, radio buttons and
        /// categories alone, so calling it again does not click radios or rerun category matching.
        /// </summary>
        public void ReFillTextFields()
        {
            if (m_PageWithFields != null)
            {
                if (m_PageWithFields.FieldMappings != null)
                {
                    foreach (CFieldMapping Map in m_PageWithFields.FieldMappings.FieldMappings)
                    {
                        CFieldMapping.T_FIELD_TYPE FieldType = Map.FieldType;
                        if (FieldType == CFieldMapping.T_FIELD_TYPE.TEXT)
                        {
                            HtmlElementCollection TextNameCollection = m_WebBrowser.Document.All.GetElementsByName(Map.HTMLFieldName);
                            if (TextNameCollection != null)
                            {
                                if (TextNameCollection.Count > 0)
                                {
                                    for (int I = 0; I < TextNameCollection.Count; I++)
                                    {
                                        try
                                        {
                                            HtmlElement TheTextElement = TextNameCollection[I];
                                            String TheValue = m_DataValues.ValueForName(Map.DataFieldName);
                                            if (TheValue != null)
                                            {
                                                TheTextElement.InnerText = TheValue;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
