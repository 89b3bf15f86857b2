using System;
using System.ComponentModel;
using XmlLib;

namespace CTEdit.ProjectData
{
	/// <summary>
	/// Attribute wrapper mapping the LayerType_t schema enumeration to a C# enum.
	/// </summary>
	public class XmlAttribLayerType_tEnum : XmlAttribBase
	{
		/// <summary>
		/// Der Datentyp zum Speichern der Enumeration
		/// </summary>
		public enum LayerType_tEnumeration
		{
			TopLayer,
			OtherLayer,
			HiddenLayer,
			WithDependency
		} ;

		/// <summary>
		/// Speichern der Enumeration
		/// </summary>
		private LayerType_tEnumeration _eLayerType_t;

		/// <summary>
		/// Speichert die Defaultvorgabe der Enumeration
		/// </summary>
		private readonly LayerType_tEnumeration _eLayerType_tDefault;

		/// <summary>
		/// Entries must stay in the same order as LayerType_tEnumeration, because conversion
		/// indexes this array with the enum's integer value.
		/// </summary>
		readonly string[] LayerType_tString = {
				"TopLayer",
				"OtherLayer",
				"HiddenLayer",
				"WithDependency", 
		};

		/// <summary>
		/// Liefert das Enum als String
		/// </summary>
		/// <returns></returns>
		public override string[] GetEnumeration()
		{
			return LayerType_tString;
		}

		/// <summary>
		/// Konvertiert die Enum zum String
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		private string ConvertToString(LayerType_tEnumeration e)
		{
			// An enum value cast from an integer outside 0..3 throws IndexOutOfRangeException
			// here.
			return LayerType_tString[(int) e];
		}

		/// <summary>
		/// Konvertiert ein text in die eigentliche Enum
		/// </summary>
		/// <param name="s"> text zum konvertieren</param>
		/// <returns></returns>
		private LayerType_tEnumeration ConvertToEnum(string s)
		{
			// Comparison is exact and case-sensitive.
			for (int i = 0; i < LayerType_tString.GetLength(0); i++)
			{
				if (s == LayerType_tString[i])
				{
					return (LayerType_tEnumeration) i;
				}
			}
			// Unknown or null text falls back to TopLayer rather than failing.
			return LayerType_tEnumeration.TopLayer;
		}

		/// <summary>
		/// Ruft des Default der Enumeration auf
		/// </summary>
		public LayerType_tEnumeration DefaultValue
		{
			get { return _eLayerType_tDefault; }
		}

		/// <summary>
		/// Ctor.
		/// </summary>
		public XmlAttribLayerType_tEnum(ElementBase parent, string sName, string sDefaultValue, XmlElementUsage tUsage, string sSchemaTypeString)
				: base(parent, sName, sDefaultValue, XmlType.EnumType, tUsage, sSchemaTypeString)
		{
			// With an empty default, the default and current value stay at the enum's zero value,
			// TopLayer.
			if (sDefaultValue != "")
			{
				_eLayerType_tDefault = ConvertToEnum(sDefaultValue);
				_eLayerType_t = _eLayerType_tDefault;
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
			_eLayerType_t = ConvertToEnum(value);
		}

		/// <summary>
		/// Konvertiert die Enum zu einem String
		/// </summary>
		/// <returns></returns>
		protected override string ConvertValueToString()
		{
			return ConvertToString(_eLayerType_t);
		}

		/// <summary>
		/// Konvertiert den Default zu einem String
		/// </summary>
		/// <returns></returns>
		protected override string ConvertDefaultValueToString()
		{
			return ConvertToString(_eLayerType_tDefault);
		}

		/// <summary>
		/// Liest die tatsächliche Enum der XmlAttribut-Property.
		/// </summary>
		public LayerType_tEnumeration Value
		{
			set
			{
				// The base class is notified before the field changes, on every assignment.
				ValueGetsValue();
				_eLayerType_t = value;
			}
			get { return _eLayerType_t; }
		}
	}
}
