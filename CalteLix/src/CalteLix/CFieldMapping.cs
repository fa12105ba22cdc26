/*
 * Holds one mapping from an HTML form field name to a data field name, together with the kind of
 * form control involved, and copies it to and from an XML element's attributes and a database row.
 * The type is stored as the enum member's name and is parsed back by comparing against each name
 * in turn, with TEXT as the fallback. The ID is carried only in rows and through SetID and GetID.
 */
using PelviMexDatabaseUtilities;
using TorbeTor;
using System;
using System.Data;
using Core;

namespace CalteLix
{
	public class CFieldMapping : InterfaceData
	{
		public enum T_FIELD_TYPE
		{
			TEXT,
			CATEGORY,
			CHECKBOX,
			RADIOBUTTON,
			BUTTON,
			CAPTCHA_TEXTBOX
		}
		private CFieldMapping.T_FIELD_TYPE m_Type;
		private string m_HTMLName = "";
		private string m_DbName = "";
		/// <summary>
		/// Stays -1 until it is read from a row or set with SetID.
		/// </summary>
		private int m_ID = -1;
		public CFieldMapping.T_FIELD_TYPE FieldType
		{
			get
			{
				return this.m_Type;
			}
			set
			{
				this.m_Type = value;
			}
		}
		public string HTMLFieldName
		{
			get
			{
				return this.m_HTMLName;
			}
			set
			{
				this.m_HTMLName = value;
			}
		}
		public string DataFieldName
		{
			get
			{
				return this.m_DbName;
			}
			set
			{
				this.m_DbName = value;
			}
		}
		public void AddToData(CSimpleXmlElement FieldMappingElement)
		{
			if (FieldMappingElement != null)
			{
				FieldMappingElement.SetAttribute(EmbeddedData.sm(1461), this.m_Type.ToString());
				FieldMappingElement.SetAttribute(EmbeddedData.sm(1484), this.m_HTMLName);
				FieldMappingElement.SetAttribute(EmbeddedData.sm(1499), this.m_DbName);
			}
		}
		public void ReadFromData(CSimpleXmlElement FieldMappingElement)
		{
			// Reset to TEXT first, so a null element or a missing or unrecognized type attribute
			// leaves TEXT; the names keep their old values when the element is null.
			this.m_Type = CFieldMapping.T_FIELD_TYPE.TEXT;
			if (FieldMappingElement != null)
			{
				string attribute = FieldMappingElement.GetAttribute(EmbeddedData.sm(1461));
				if (attribute == CFieldMapping.T_FIELD_TYPE.BUTTON.ToString())
				{
					this.m_Type = CFieldMapping.T_FIELD_TYPE.BUTTON;
				}
				else
				{
					if (attribute == CFieldMapping.T_FIELD_TYPE.CATEGORY.ToString())
					{
						this.m_Type = CFieldMapping.T_FIELD_TYPE.CATEGORY;
					}
					else
					{
						if (attribute == CFieldMapping.T_FIELD_TYPE.CHECKBOX.ToString())
						{
							this.m_Type = CFieldMapping.T_FIELD_TYPE.CHECKBOX;
						}
						else
						{
							if (attribute == CFieldMapping.T_FIELD_TYPE.RADIOBUTTON.ToString())
							{
								this.m_Type = CFieldMapping.T_FIELD_TYPE.RADIOBUTTON;
							}
							else
							{
								if (attribute == CFieldMapping.T_FIELD_TYPE.CAPTCHA_TEXTBOX.ToString())
								{
									this.m_Type = CFieldMapping.T_FIELD_TYPE.CAPTCHA_TEXTBOX;
								}
							}
						}
					}
				}
				// Missing name attributes become empty strings.
				this.m_HTMLName = FieldMappingElement.GetAttribute(EmbeddedData.sm(1484));
				this.m_DbName = FieldMappingElement.GetAttribute(EmbeddedData.sm(1499));
			}
		}
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			CFieldMapping mapping = obj as CFieldMapping;
			return mapping != null && this.Equals(mapping);
		}
		/// <summary>
		/// Compares the data name, type and HTML name only. The ID is ignored, so a mapping read
		/// from XML (ID -1) equals the same mapping read from a row.
		/// </summary>
		public bool Equals(CFieldMapping p)
		{
			return p != null && (this.m_DbName == p.m_DbName && this.m_Type == p.m_Type && this.m_HTMLName == p.m_HTMLName);
		}
		/// <summary>
		/// Every column is cast directly, so a missing column or a DBNull value throws. Unlike
		/// ReadFromData, the type is not reset first, so an unrecognized type name keeps the
		/// previous m_Type. Always returns true.
		/// </summary>
		public bool GetFromRow(DataRow Row)
		{
			this.m_HTMLName = (string)Row[EmbeddedData.sm(1484)];
			// The data name is read from a different key here than the one the XML attribute uses.
			this.m_DbName = (string)Row[EmbeddedData.sm(1517)];
			this.m_ID = (int)Row[EmbeddedData.sm(1529)];
			string typeName = (string)Row[EmbeddedData.sm(1461)];
			if (typeName == CFieldMapping.T_FIELD_TYPE.BUTTON.ToString())
			{
				this.m_Type = CFieldMapping.T_FIELD_TYPE.BUTTON;
			}
			else
			{
				if (typeName == CFieldMapping.T_FIELD_TYPE.CATEGORY.ToString())
				{
					this.m_Type = CFieldMapping.T_FIELD_TYPE.CATEGORY;
				}
				else
				{
					if (typeName == CFieldMapping.T_FIELD_TYPE.CHECKBOX.ToString())
					{
						this.m_Type = CFieldMapping.T_FIELD_TYPE.CHECKBOX;
					}
					else
					{
						if (typeName == CFieldMapping.T_FIELD_TYPE.RADIOBUTTON.ToString())
						{
							this.m_Type = CFieldMapping.T_FIELD_TYPE.RADIOBUTTON;
						}
						else
						{
							if (typeName == CFieldMapping.T_FIELD_TYPE.CAPTCHA_TEXTBOX.ToString())
							{
								this.m_Type = CFieldMapping.T_FIELD_TYPE.CAPTCHA_TEXTBOX;
							}
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Writes the type, HTML name and data name; the ID column is left untouched. Always
		/// returns true.
		/// </summary>
		public bool AddToRow(DataRow Row)
		{
			Row[EmbeddedData.sm(1461)] = this.m_Type.ToString();
			Row[EmbeddedData.sm(1484)] = this.m_HTMLName;
			Row[EmbeddedData.sm(1517)] = this.m_DbName;
			return true;
		}
		public void SetID(int ID)
		{
			this.m_ID = ID;
		}
		public int GetID()
		{
			return this.m_ID;
		}
	}
}
