/*
 * Wraps one page's CFieldMappings so that it can be written to and read from a FieldMappings child
 * element, compared with another page and copied. Two pages are equal when they have the same
 * number of mappings and each mapping equals the one at the same index, so the same fields in a
 * different order make the pages unequal. Clone is a memberwise copy, so the copy and the original
 * share one CFieldMappings object, and a change made through either is seen by both.
 */
using System;

namespace CalteLix
{
    // This class stores all of the per-page data
    public class CPageWithFields : System.ICloneable
    {
        // The member that stores the fields for the page
        CFieldMappings m_FieldMappings = new CFieldMappings();

        // Default constructor
        public CPageWithFields()
        {
        }
        // The hashtable of mappings between form fields and submitting data
        public CFieldMappings FieldMappings
        {
            get { return m_FieldMappings; }
            set { m_FieldMappings = value; }
        }
        // This routine adds all of the per-page data to an XmlElement
        public void AddToData(TorbeTor.CSimpleXmlElement PageWithFieldsElement)
        {
            if (PageWithFieldsElement != null)
            {
                // IMPORTANT: NEVER change "FieldMappings" to something else.  This name is used 
                // to find this element as a child when reading.
                TorbeTor.CSimpleXmlElement FieldMappingsElement = PageWithFieldsElement.AddChildElement("FieldMappings");
                // The mappings serialize themselves into the child element, and ReadFromData finds
                // that element again by the same name.
                m_FieldMappings.AddToData(FieldMappingsElement);
            }
        }
        // Function to read the page from an XmlElement
        public void ReadFromData(TorbeTor.CSimpleXmlElement PageWithFieldsElement)
        {
            if (PageWithFieldsElement != null)
            {
                // IMPORTANT: NEVER change "FieldMappings" to something else.  This name is used 
                // to find this element as a child when reading.
                m_FieldMappings.ReadFromData(PageWithFieldsElement.GetSimpleXmlElement("FieldMappings"));
            }
        }
        // Function to see if two CPageWithFields objects are equal by comparing their field mappings.
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to CPageWithFields return false.
            CPageWithFields p = obj as CPageWithFields;
            // Casting to object makes this a reference null check, so no overloaded equality
            // operator is involved.
            if ((object)p == null)
            {
                return false;
            }

            // If either fieldmappings are null, then return false if they're not null in the same place or true otherwise
            if (m_FieldMappings == null && p.m_FieldMappings != null)
            {
                // A page without mappings equals another page without mappings and no page that
                // has them.
                return false;
            }
            else if (m_FieldMappings == null)
            {
                return true;
            }
            else if (p.m_FieldMappings == null)
            {
                return false;
            }

            // Return true if the fields match:
            if (m_FieldMappings.FieldMappings.Count != p.m_FieldMappings.FieldMappings.Count)
            {
                return false;
            }
            // Mappings are compared pairwise by index with their own Equals. Example: pages with
            // a, b and with b, a are unequal.
            for (int i = 0; i < m_FieldMappings.FieldMappings.Count; i++)
            {
                if (!(m_FieldMappings.FieldMappings[i].Equals(p.m_FieldMappings.FieldMappings[i])))
                {
                    return false;
                }
            }
            return true;
        }
        // Function to check if two objects of type CPageWithFields are equal by comparing their field mappings.
        public bool Equals(CPageWithFields p)
        {
            // If parameter is null return false:
            if ((object)p == null)
            {
                return false;
            }
            // If either fieldmappings are null, then return false if they're not null in the same place or true otherwise
            if (m_FieldMappings == null)
            {
                // Applies the same rules as the object overload but skips the type check, because
                // the parameter is already a CPageWithFields.
                if (p.m_FieldMappings != null)
                {
                    return false;
                }
            }
            if (m_FieldMappings == null)
            {
                return true;
            }
            if (p.m_FieldMappings == null)
            {
                return false;
            }

            // Return true if the fields match:
            if (m_FieldMappings.FieldMappings.Count != p.m_FieldMappings.FieldMappings.Count)
            {
                return false;
            }
            for (int i = 0; i < m_FieldMappings.FieldMappings.Count; i++)
            {
                if (!(m_FieldMappings.FieldMappings[i].Equals(p.m_FieldMappings.FieldMappings[i])))
                {
                    return false;
                }
            }
            return true;
        }
        // Implementation of IClonable
        public object Clone()
        {
            // Just do a memberwise clone  
            return this.MemberwiseClone();
        }
    }
}
