using System;
using System.ComponentModel;
using XmlLib;

namespace CTEdit.ProjectData
{
	/// <summary>
	/// Attribute wrapper mapping the LayerItemType_t schema enumeration to a C# enum.
	/// </summary>
	public class XmlAttribLayerItemType_tEnum : XmlAttribBase
	{
		/// <summary>
		/// Der Datentyp zum Speichern der Enumeration
		/// </summary>
		public enum LayerItemType_tEnumeration
		{
			Body,
			Footer,
			Header
		} ;

		/// <summary>
		/// Speichern der Enumeration
		/// </summary>
		private LayerItemType_tEnumeration _eLayerItemType_t;

		/// <summary>
		/// Speichert die Defaultvorgabe der Enumeration
		/// </summary>
		private readonly LayerItemType_tEnumeration _eLayerItemType_tDefault;

		/// <summary>
		/// Entries must stay in the same order as LayerItemType_tEnumeration, because conversion
		/// indexes this array with the enum's integer value.
		/// </summary>
		readonly string[] LayerItemType_tString = {
				"Body",
				"Footer",
				"Header", 
		};

		/// <summary>
		/// Liefert das Enum als String
		/// </summary>
		/// <returns></returns>
		public override string[] GetEnumeration()
		{
			return LayerItemType_tString;
		}

		/// <summary>
		/// Konvertiert die Enum zum String
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		private string ConvertToString(LayerItemType_tEnumeration e)
		{
			// An enum value cast from an integer outside 0..2 throws IndexOutOfRangeException
			// here.
			return LayerItemType_tString[(int) e];
		}

		/// <summary>
		/// Konvertiert ein text in die eigentliche Enum
		/// </summary>
		/// <param name="s"> text zum konvertieren</param>
		/// <returns></returns>
		private LayerItemType_tEnumeration ConvertToEnum(string s)
		{
			// Comparison is exact and case-sensitive; "body" does not match "Body".
			for (int i = 0; i < LayerItemType_tString.GetLength(0); i++)
			{
				if (s == LayerItemType_tString[i])
				{
					return (LayerItemType_tEnumeration) i;
				}
			}
			// Unknown or null text falls back to Body rather than failing, so invalid input is
			// silently changed to Body.
			return LayerItemType_tEnumeration.Body;
		}

		/// <summary>
		/// Ruft des Default der Enumeration auf
		/// </summary>
		public LayerItemType_tEnumeration DefaultValue
		{
			get { return _eLayerItemType_tDefault; }
		}

		/// <summary>
		/// Ctor.
		/// </summary>
		public XmlAttribLayerItemType_tEnum(ElementBase parent, string sName, string sDefaultValue, XmlElementUsage tUsage, string sSchemaTypeString)
				: base(parent, sName, sDefaultValue, XmlType.EnumType, tUsage, sSchemaTypeString)
		{
			// With an empty default, the default and current value stay at the enum's zero value,
			// Body.
			if (sDefaultValue != "")
			{
				_eLayerItemType_tDefault = ConvertToEnum(sDefaultValue);
				_eLayerItemType_t = _eLayerItemType_tDefault;
			}
			// Marks the attribute as an enumeration.
			SetIsEnum();
		}

		/// <summary>
		/// Konvertiert einen String zu der als string anliegenden tEnumeration.
		/// </summary>
		/// <param name="value"> der Eingabetext</param>
		protected override void ConvertToValue(String value)
		{
			_eLayerItemType_t = ConvertToEnum(value);
		}

		/// <summary>
		/// Konvertiert die Enum zu einem String
		/// </summary>
		/// <returns></returns>
		protected override string ConvertValueToString()
		{
			return ConvertToString(_eLayerItemType_t);
		}

		/// <summary>
		/// Konvertiert den Default zu einem String
		/// </summary>
		/// <returns></returns>
		protected override string ConvertDefaultValueToString()
		{
			return ConvertToString(_eLayerItemType_tDefault);
		}

		/// <summary>
		/// Liest die tatsächliche Enum der XmlAttribut-Property.
		/// </summary>
		public LayerItemType_tEnumeration Value
		{
			set
			{
				// ValueGetsValue is called before the field is set, so the base class is notified
				// on every assignment, including one with the same value.
				ValueGetsValue();
				_eLayerItemType_t = value;
			}
			get { return _eLayerItemType_t; }
		}
	}
}
