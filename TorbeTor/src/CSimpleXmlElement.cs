using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace TorbeTor
{
    /// <summary>
    /// The CSimpleXmlElement class provides simple data source for Xml elements
    /// This class can open and save Xml files, select nodes using extended xml path and
    /// to get and set data of selected node
    /// </summary>
    public sealed class CSimpleXmlElement
    {
        private XmlNode m_Node;
        private XmlDocument m_XmlDocument;
        /// <summary>
        /// Default constructor for XmlSimpleDataSource Class
        /// This constructor create Xml Document and sets root to the
        /// constructed node. If Name is empty "" exception will be generated.
        /// </summary>
        /// <param name="Name">The name of the root node</param>
        public CSimpleXmlElement(string Name )
        {
            m_XmlDocument = new XmlDocument();
            m_Node = m_XmlDocument.CreateElement(Name);
            m_XmlDocument.AppendChild(m_Node);           
        }

        /// <summary>
        /// Private constructor for XmlSimpleDataSource Class
        /// This constructor for private usage
        /// </summary>
        /// <param name="Name">The name of the root node</param>
        private CSimpleXmlElement(XmlDocument Doc, string Name)
        {
            m_XmlDocument = Doc;
            m_Node = m_XmlDocument.CreateElement(Name);
        }

        /// <summary>
        /// Private constructor for XmlSimpleDataSource Class
        /// This constructor for private usage
        /// </summary>
        /// <param name="Node">The node of the element</param>
        private CSimpleXmlElement(XmlDocument Doc, XmlNode Node)
        {
            m_XmlDocument = Doc;
            m_Node = Node;
        }

        /// <summary>
        /// Adds Child Xml Element to the current XmlElement
        /// The added element is returned.
        /// </summary>
        /// <param name="Name">The name of the child element</param>
        /// <returns>Added Element</returns>
        public CSimpleXmlElement AddChildElement(string Name)
        {
            CSimpleXmlElement element = Create(m_XmlDocument, Name);
            m_Node.AppendChild(element.m_Node);
            return element;
        }

        /// <summary>
        /// Adds Child Xml element to current with text data
        /// </summary>
        /// <param name="Name">Name of new element</param>
        /// <param name="Data">Text data added in the element</param>
        /// <returns>New added element</returns>
        public CSimpleXmlElement AddChildElement(string Name, string Data)
        {
            CSimpleXmlElement element = AddChildElement( Name );
            element.Value = Data;
            return element;
        }

        /// <summary>
        /// Adds Child CDataElement to the Xml element
        /// </summary>
        public void AddChildCDataElement(string Data)
        {
            m_Node.AppendChild (m_XmlDocument.CreateCDataSection(Data));
        }

        /// <summary>
        /// Reads elements first child value of empty string "" if not exist
        /// </summary>
        public string Value
        {
            get 
            { 
                if (m_Node.FirstChild != null )
                {
                    return m_Node.FirstChild.InnerText;
                }
                return "";
            }
            set
            {
                if (m_Node.FirstChild == null )
                {
                    XmlNode node = m_Node.AppendChild(m_XmlDocument.CreateTextNode("")); 
                }
                m_Node.FirstChild.InnerText = value;
            }
        }

        /// <summary>
        /// Sets Attribute to the current Element
        /// If already exist will do the owerwrite
        /// </summary>
        /// <param name="Name">attribute name</param>
        /// <param name="Value">attribute value</param>
        public void SetAttribute(string Name, string Value)
        {
            XmlNode node;
            node = m_XmlDocument.CreateAttribute(Name);
            node.Value = Value;
            m_Node.Attributes.SetNamedItem(node);
        }

        /// <summary>
        /// Reads attribut only in the current element
        /// </summary>
        /// <param name="Attribute">attribute name</param>
        /// <returns>Attribute value or empty string if not exist</returns>
        public string GetAttribute(string Attribute)
        {
            if (m_Node.Attributes[Attribute] == null)
            {
                return "";
            }
            return m_Node.Attributes[Attribute].InnerText;
        }

        /// <summary>
        /// Reads attribut value using path parameter.
        /// </summary>
        /// <param name="path">path pr attribute to return value</param>
        /// <returns>Attribute value or empty string if not exist</returns>
        public string GetAttribute(string Path, string Attribute)
        {
            XmlNode node = m_Node.SelectSingleNode(Path);
            if (node == null )
            {
                return "";
            }
            if ( node.Attributes[Attribute] != null )
            {
                return node.Attributes[Attribute].InnerText;
            }
            return "";
        }

        /// <summary>
        /// Returns the element as Xml string starting with element name and "<" 
        /// to the underling child elements
        /// </summary>
        public string TheXml
        {
            get
            {
                return m_Node.OuterXml;
            }
        }

        /// <summary>
        /// Returns whole document and its elements as Xml string
        /// </summary>
        public string DocumentAsString
        {
            get
            {
                return m_XmlDocument.InnerXml;
            }
        }

        /// <summary>
        /// Returns the underlying Xml node of the element.
        /// </summary>
        public XmlNode TheXmlElement
        {
            get
            {
                return m_Node;
            }
        }

        // Method to return type safe instance of SimpleXmlElement
        // either as root n or child of the current item
        private static CSimpleXmlElement Create(XmlDocument Doc, string Path)
        {
            return new CSimpleXmlElement(Doc, Path);
            
        }

        // Method to return type safe instance of SimpleXmlElement
       // either as root n or child of the current item
        private static CSimpleXmlElement Create(XmlDocument Doc, XmlNode Node)
        {
            return new CSimpleXmlElement(Doc, Node);
        }

        /// <summary>
        /// This method returns new CSimpleXmlElement node relative to current node
        /// Copy is returned
        /// </summary>
        /// <param name="Path">The path to the element</param>
        /// <returns>SimpleXmlElement</returns>
        public CSimpleXmlElement GetSimpleXmlElement( string Path )
        {
            XmlNode node;
            node = m_Node.SelectSingleNode(Path);
            if (node == null )
            {
                return null;
            }
            return Create(m_XmlDocument, node);
        }

        public CSimpleXmlElement GetSimpleXmlElement(string Path, int Index)
        {
            string path = Path + "[" + (Index + 1).ToString() + "]";
            XmlNodeList nodes = m_Node.SelectNodes(path);
            if ((nodes == null) || (nodes.Count == 0 ))
            {
                return null;
            }
            return Create(m_XmlDocument, nodes[0]);
        }

        /// <summary>
        /// This method returns new List of CSimpleXmlElement nodes relative to current node
        /// </summary>
        /// <param name="Path">The path to the element</param>
        /// <returns>List of SimpleXmlElements</returns>
        public List<CSimpleXmlElement> GetSimpleXmlElements(string Path)
        {
            XmlNodeList nodes;
            nodes = m_Node.SelectNodes(Path);
            if (nodes == null)
            {
                return null;
            }
            if (nodes.Count == 0 )
            {
                return null;
            }
            List<CSimpleXmlElement> list = new List<CSimpleXmlElement>();
            foreach (XmlNode node in nodes)
            {
                list.Add(Create(m_XmlDocument, node));
            }
            return list;
        }
        /// <summary>
        /// Returns the number of elements specified by the path
        /// </summary>
        /// <param name="Path">path in the form root/child2/child3...</param>
        /// <returns>number of elements or 0</returns>
        public int NumberOfElements(string Path)
        {
            XmlNodeList nodes = GetNodes(Path);
            if (nodes == null)
            {
                return 0;
            }
            return nodes.Count;
       }

        /// <summary>
        /// Reads element specified by the path from the children of
        /// the current element
        /// </summary>
        /// <param name="path">path in the form root/child2/child3...</param>
        /// <returns>child element data or empty string</returns>
        public string GetElement(string Path)
        {
            XmlNode node;
            node = m_Node.SelectSingleNode(Path);
            if (node == null)
            {
                return "";
            }
            if (node.FirstChild == null)
            {
                return "";
            }
            return node.FirstChild.Value;
        }

        /// <summary>
        /// Reads element specified by the path from the children of
        /// the current element. If not exist Default value will be returned
        /// </summary>
        /// <param name="path">path in the form root/child2/child3...</param>
        /// <param name="Default">Default value to be returned</param>
        /// <returns>child element data or Default</returns>
        public string GetElement(string Path, string Default)
        {
            XmlNode node;
            node = m_Node.SelectSingleNode(Path);
            if (node == null)
            {
                return Default;
            }
            if (node.FirstChild == null)
            {
                return Default;
            }
            return node.FirstChild.Value;
        }
        /// <summary>
        /// Reads element specified by the path from the children of
        /// the current element. If not exist Be value exist Default value will be returned
        /// </summary>
        /// <param name="path">path in the form root/child2/child3...</param>
        /// <param name="Default">Default value to be returned</param>
        /// <returns>child element data or Default</returns>
        public double GetElementAsDouble(string Path, double Default)
        {
            XmlNode node;
            node = m_Node.SelectSingleNode(Path);
            if (node == null)
            {
                return Default;
            }
            if (node.FirstChild == null)
            {
                return Default;
            }
            double value;
            if (CMath.NtoD64(node.FirstChild.Value, out value))
            {
                return value;
            }
            return Default;
        }

        /// <summary>
        /// Reads element specified by the path from the children of
        /// the current element. If not exist Be value exist Default value will be returned
        /// </summary>
        /// <param name="path">path in the form root/child2/child3...</param>
        /// <param name="Default">Default value to be returned</param>
        /// <returns>child element data or Default</returns>
        public decimal GetElementAsDecimal(string Path, decimal Default)
        {
            XmlNode node;
            node = m_Node.SelectSingleNode(Path);
            if (node == null)
            {
                return Default;
            }
            if (node.FirstChild == null)
            {
                return Default;
            }
            decimal value;
            if (CMath.Decimal(node.FirstChild.Value, out value))
            {
                return value;
            }
            return Default;
        }

        /// <summary>
        /// Reads element specified by the path from the children of
        /// the current element. If not exist Be value exist Default value will be returned
        /// </summary>
        /// <param name="path">path in the form root/child2/child3...</param>
        /// <param name="Default">Default value to be returned</param>
        /// <returns>child element data or Default</returns>
        public int GetElementAsInt(string Path, int Default)
        {
            XmlNode node;
            node = m_Node.SelectSingleNode(Path);
            if (node == null)
            {
                return Default;
            }
            if (node.FirstChild == null)
            {
                return Default;
            }
            int value;
            if (int.TryParse(node.FirstChild.Value, out value))
            {
                return value;
            }
            return Default;
        }

        /// <summary>
        /// Deletes element specified by the path from the children of
        /// the current element
        /// </summary>
        /// <param name="path">path in the form root/child2/child3...</param>
        /// <returns>true if path exist in child elements, false if not and Element is not beimg deleted</returns>
        public bool DeleteElement(string Path)
        {
            XmlNode node;
            node = m_Node.SelectSingleNode(Path);
            if (node == null)
            {
                return false;
            }
            try
            {
                XmlNode retValue = m_Node.RemoveChild(node);
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        public bool DeleteElement(CSimpleXmlElement Element)
        {
            if (Element == null)
            {
                return false;
            }
            try
            {
                XmlNode retValue = m_Node.RemoveChild(Element.TheXmlElement);
                return true;
            }
            catch (Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Reads data of the element at the index among the elements specified by the path.
        /// </summary>
        /// <param name="path">path in the form root/child2/child3...</param>
        /// <param name="index">Index in the list of nodes</param>
        /// <returns>child element data or empty string</returns>
        public string GetElement(string Path, int Index)
        {
            XmlNodeList nodes = GetNodes(Path);
            if (nodes == null)
            {
                return "";
            }
            if ((nodes.Count > Index) && (nodes[Index].FirstChild != null ))
            {
                return nodes[Index].FirstChild.Value ;
            }
            return "";
        }

        /// <summary>
        /// Reads attribute specified by the path and index available in the children of
        /// the current element
        /// </summary>
        /// <param name="path">path in the form root/child2/child3...</param>
        /// <param name="index">Index in the list of nodes</param>
        /// <param name="atribute">Attribute name</param>
        /// <returns>Attribute value or empty string if not exist</returns>
        public string GetAttribute(string Path, int Index, string Attribute)
        {
            XmlNodeList nodes = GetNodes(Path);
            if (nodes == null)
            {
                return "";
            }
            if (nodes.Count > Index)
            {
                if ( nodes[Index].Attributes[Attribute] != null )
                {
                    return nodes[Index].Attributes[Attribute].InnerText;
                }
            }
            return "";
        }

        /// <summary>
        /// This method returns the nodes available in the children of
        /// the current element specified by the path
        /// </summary>
        /// <param name="path">path in the form root/child2/child3...</param>
        /// <returns>List of nodes</returns>
        public XmlNodeList GetNodes(string Path)
        {
            return m_Node.SelectNodes(Path);
        }

        /// <summary>
        /// Saves xml Document elements into disk
        /// </summary>
        /// <param name="FileName">The name of the file</param>
        /// <param name="PreserveWhitespace">Preserve white space while saving</param>
        /// <returns> true or false </returns>
        public bool SaveTo(string FileName, bool PreserveWhitespace)       
        {
            try
            {
                XmlNode node = m_XmlDocument.FirstChild;
                if (node.NodeType != XmlNodeType.XmlDeclaration)
                {
                    XmlDeclaration newChild = m_XmlDocument.CreateXmlDeclaration("1.0", null, null);
                    XmlElement root = m_XmlDocument.DocumentElement;
                    m_XmlDocument.InsertBefore(newChild, root);
                }
                m_XmlDocument.PreserveWhitespace = PreserveWhitespace;
                 using (XmlWriter wr = XmlWriter.Create(FileName))
                {
                    m_XmlDocument.Save(wr);
                    wr.Close();
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens xml Document elements from disk
        /// </summary>
        /// <param name="FileName">The name of the file</param>
        /// <returns> true or false </returns>
        public static CSimpleXmlElement OpenDocument(string FileName)
        {
            try
            {
                XmlDocument Xml = new XmlDocument();
                using (XmlTextReader w = new XmlTextReader(FileName))
                {
                    w.XmlResolver = null;
                    Xml.Load(w);
                    w.Close();
                }
                XmlNode node = Xml.FirstChild;
                if (node != null)
                {
                    if (node.NodeType == XmlNodeType.XmlDeclaration)
                    {
                        node = node.NextSibling;
                    }
                }
                return CSimpleXmlElement.Create(Xml, node);
            }
            catch ( Exception E)
            {
                CUtilities.ExceptionLogMessageBox("SimpleXmlElement OpenDocument", E);
                return null;
            }
        }

        /// <summary>
        /// Parses the Xml data and returns the root element
        /// or null if failed
        /// </summary>
        /// <param name="XmlData">Xml string</param>
        /// <returns>SimpleXmlElement or null</returns>
        public static CSimpleXmlElement LoadXml(string XmlData)
        {
            try
            {
                XmlDocument Xml = new XmlDocument();
                Xml.XmlResolver = null;
                Xml.LoadXml(XmlData);
                XmlNode node = Xml.FirstChild;
                if ( node != null )
                {   
                    if ( node.NodeType == XmlNodeType.XmlDeclaration )
                    {
                        node = node.NextSibling;
                    }
                }
                return CSimpleXmlElement.Create(Xml, node);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Changes Data of the document using Xml string
        /// </summary>
        /// <param name="XmlData">Xml string</param>
        /// <returns>true if successfull or false</returns>
        public bool ReLoadXml(string XmlData)
        {
            try
            {
                m_XmlDocument.XmlResolver = null;
                m_XmlDocument.LoadXml(XmlData);
                XmlNode node = m_XmlDocument.FirstChild;
                if (node != null)
                {
                    if (node.NodeType == XmlNodeType.XmlDeclaration)
                    {
                        node = node.NextSibling;
                    }
                }
                m_Node = node;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
