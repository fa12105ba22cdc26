/*
 * Holds the field mappings that tie a directory form's HTML field names to the site data keys that
 * fill them, and moves that list to and from a simple XML element. AddToData writes one
 * FieldMapping child per entry in list order. ReadFromData replaces the whole list with one
 * CFieldMapping per FieldMapping child, so a save followed by a load keeps the entries and their
 * order. MappingXmlData is a built-in mapping document whose element names match what ReadFromData
 * looks for.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using TorbeTor;

namespace CalteLix
{
    /// <summary>
    /// Instances are plain containers with no lookup index, so finding the mapping for a given form
    /// field means scanning FieldMappings.
    /// </summary>
    public class CFieldMappings
    {

        #region Constants

        /// <summary>
        /// Default mappings as XML text. Each FieldMapping gives a field kind (TEXT, CHECKBOX,
        /// RADIOBUTTON, CATEGORY, BUTTON or CAPTCHA_TEXTBOX), the form field name and the data key
        /// it is filled from. Several form names share one data key, so directories that name the
        /// same field differently still get the same value: TITLE and link_title map to TITLE;
        /// EMAIL, OWNER_EMAIL and user_email map to EMAIL; CATEGORY_ID and c map to CATEGORY_ID.
        /// Spellings that differ only in case, such as DESCRIPTION and description or securityz and
        /// Securityz, are separate entries.
        /// </summary>
        public const string MappingXmlData = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                              "<Mappings>" +
                                              "<FieldMapping>" +
                                              "<FieldType>RADIOBUTTON</FieldType>" +
                                              "<HTMLField>normal</HTMLField>" +
                                              "<DATAField>RegularLink</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>TEXT</FieldType>" +
                                              "<HTMLField>TITLE</HTMLField>" +
                                              "<DATAField>TITLE</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>TEXT</FieldType>" +
                                              "<HTMLField>URL</HTMLField>" +
                                              "<DATAField>URL</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>TEXT</FieldType>" +
                                              "<HTMLField>DESCRIPTION</HTMLField>" +
                                              "<DATAField>DESCRIPTION</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>TEXT</FieldType>" +
                                              "<HTMLField>META_DESCRIPTION</HTMLField>" +
                                              "<DATAField>META_DESCRIPTION</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>TEXT</FieldType>" +
                                              "<HTMLField>META_KEYWORDS</HTMLField>" +
                                              "<DATAField>KEYWORDS</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>TEXT</FieldType>" +
                                              "<HTMLField>OWNER_NAME</HTMLField>" +
                                              "<DATAField>NAME</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>TEXT</FieldType>" +
                                              "<HTMLField>OWNER_EMAIL</HTMLField>" +
                                              "<DATAField>EMAIL</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>TEXT</FieldType>" +
                                              "<HTMLField>EMAIL</HTMLField>" +
                                              "<DATAField>EMAIL</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>CHECKBOX</FieldType>" +
                                              "<HTMLField>AGREERULES</HTMLField>" +
                                              "<DATAField>AGREERULES</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>CHECKBOX</FieldType>" +
                                              "<HTMLField>agree</HTMLField>" +
                                              "<DATAField>AGREERULES</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>CATEGORY</FieldType>" +
                                              "<HTMLField>CATEGORY_ID</HTMLField>" +
                                              "<DATAField>CATEGORY_ID</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>CATEGORY</FieldType>" +
                                              "<HTMLField>c</HTMLField>" +
                                              "<DATAField>CATEGORY_ID</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>TEXT</FieldType>" +
                                              "<HTMLField>RECPR_URL</HTMLField>" +
                                              "<DATAField>Reciprocal</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>TEXT</FieldType>" +
                                              "<HTMLField>link_title</HTMLField>" +
                                              "<DATAField>TITLE</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>TEXT</FieldType>" +
                                              "<HTMLField>website_url</HTMLField>" +
                                              "<DATAField>URL</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>TEXT</FieldType>" +
                                              "<HTMLField>description</HTMLField>" +
                                              "<DATAField>DESCRIPTION</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>TEXT</FieldType>" +
                                              "<HTMLField>user_email</HTMLField>" +
                                              "<DATAField>EMAIL</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>BUTTON</FieldType>" +
                                              "<HTMLField>submit</HTMLField>" +
                                              "<DATAField>submit</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>CAPTCHA_TEXTBOX</FieldType>" +
                                              "<HTMLField>CAPTCHA</HTMLField>" +
                                              "<DATAField>CAPTCHA</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>CAPTCHA_TEXTBOX</FieldType>" +
                                              "<HTMLField>securityz</HTMLField>" +
                                              "<DATAField>securityz</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>CAPTCHA_TEXTBOX</FieldType>" +
                                              "<HTMLField>securityz</HTMLField>" +
                                              "<DATAField>Securityz</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>CAPTCHA_TEXTBOX</FieldType>" +
                                              "<HTMLField>Securityz</HTMLField>" +
                                              "<DATAField>Securityz</DATAField>" +
                                              "</FieldMapping>" +

                                              "<FieldMapping>" +
                                              "<FieldType>CAPTCHA_TEXTBOX</FieldType>" +
                                              "<HTMLField>recaptcha_response_field</HTMLField>" +
                                              "<DATAField>CAPTCHA</DATAField>" +
                                              "</FieldMapping>" +

                                              "</Mappings>";

        #endregion

        #region Constructors

        /// <summary>
        /// Starts with an empty list; entries come from ReadFromData or from callers adding to
        /// FieldMappings directly.
        /// </summary>
        public CFieldMappings()
        {
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Untyped list. AddToData's foreach casts every item to CFieldMapping, so adding an object
        /// of any other type makes saving throw InvalidCastException.
        /// </summary>
        ArrayList mFieldMappings = new ArrayList();

        #endregion

        #region Public Properties

        /// <summary>
        /// The setter keeps the caller's list object itself, so later changes the caller makes to
        /// that list show up here; a null list makes both AddToData and ReadFromData throw
        /// NullReferenceException.
        /// </summary>
        public ArrayList FieldMappings
        {
            get { return mFieldMappings; }
            set { mFieldMappings = value; }
        }
        #endregion

        #region Public Interface

        /// <summary>
        /// Appends children without removing existing ones, so calling it twice on the same element
        /// writes every mapping twice. A null element writes nothing.
        /// </summary>
        public void AddToData(CSimpleXmlElement FieldMappingsElement)
        {
            if (FieldMappingsElement != null)
            {
                foreach (CFieldMapping fm in mFieldMappings)
                {
                    CSimpleXmlElement NewFieldMapping;
                    // Each mapping writes its own fields into a fresh FieldMapping child, and
                    // CFieldMapping.AddToData decides that child's layout.
                    NewFieldMapping = FieldMappingsElement.AddChildElement("FieldMapping");
                    fm.AddToData(NewFieldMapping);
                }
            }
        }

        /// <summary>
        /// A null element leaves the current list untouched; otherwise the result holds only what
        /// the element contains, even if that is nothing.
        /// </summary>
        public void ReadFromData(CSimpleXmlElement FieldMappingsElement)
        {
            if (FieldMappingsElement != null)
            {
                // Clearing the existing list object, rather than creating a new one, also empties
                // any list a caller passed in through the FieldMappings setter.
                this.FieldMappings.Clear();
                // Children are matched by the FieldMapping tag, the same tag AddToData writes.
                List<CSimpleXmlElement> FieldMappings = FieldMappingsElement.GetSimpleXmlElements("FieldMapping");
                if (FieldMappings != null)
                {
                    // Duplicates are kept: two FieldMapping children with identical fields become
                    // two entries, in document order.
                    foreach (CSimpleXmlElement FieldMappingElement in FieldMappings)
                    {
                        // Each child gets a fresh object, so entries share no state with each
                        // other or with the cleared list.
                        CFieldMapping fm = new CFieldMapping();
                        fm.ReadFromData(FieldMappingElement);
                        // Each entry goes to the end, so after loading, position n holds the nth
                        // FieldMapping child; for example, three children land at indexes 0, 1 and
                        // 2.
                        this.FieldMappings.Add(fm);
                    }
                }
            }
        }

        #endregion
    }
}
