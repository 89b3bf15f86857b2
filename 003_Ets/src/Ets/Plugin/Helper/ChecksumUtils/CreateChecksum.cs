/*
 * Computes an MD5 checksum of object graphs by first rendering them as XML. Each named root object
 * becomes an element, and its members marked with [Checksum] are found by reflection, sorted by
 * name and written as attributes. Marked member types and collections recurse into child elements.
 * The finished document is saved to memory and hashed into lowercase hex. Reflection lookups are
 * cached in static dictionaries shared by every call, and ElementInfo lets properties and fields
 * be handled alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Ets.Plugin.Helper.ChecksumUtils
{
	public class CreateChecksum
	{
		/// <summary>
		/// Public and non-public instance members are scanned; static members never take part.
		/// </summary>
		private const BindingFlags DefaultLookup = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		/// <summary>
		/// A null entry records a member without [Checksum], so each member's attributes are read
		/// only once.
		/// </summary>
		private static readonly Dictionary<MemberInfo, ElementInfo> elementInfoChecksumAttributesCache = new Dictionary<MemberInfo, ElementInfo>();
		/// <summary>
		/// Holds the type-level [Checksum] for each declared member type, or null; a non-null entry
		/// makes the member nest as a child element.
		/// </summary>
		private static readonly Dictionary<Type, ChecksumAttribute> typeChecksumAttributesCache = new Dictionary<Type, ChecksumAttribute>();
		private static readonly Dictionary<Type, PropertyInfo[]> typePropertyInfosCache = new Dictionary<Type, PropertyInfo[]>();
		private static readonly Dictionary<Type, FieldInfo[]> typeFieldInfosCache = new Dictionary<Type, FieldInfo[]>();
		public XmlDocument XmlDoc { get; private set; }

		public static string CreateStatic(IList<ObjectNamePair> pairs)
		{
			var ck = new CreateChecksum();
			return ck.Create(pairs);
		}

		/// <summary>
		/// XmlDoc is rebuilt on each call, so the property holds the latest document. Pairs become
		/// children of the root element in list order, so reordering them changes the hash.
		/// </summary>
		public string Create(IList<ObjectNamePair> pairs)
		{
			if (pairs.Count == 0)
			{
				Log.Logger.SLogByLine(TraceLevel.Error, "RCEdit.Plugin\\Ets.Plugin.Helper\\ChecksumUtils\\CreateChecksum.cs", 32u, "CreateChecksumExport", "no object provided", new object[0]);
				throw new ArgumentException("no object provided");
			}
			XmlDoc = new XmlDocument();
			XmlDeclaration xdecl = XmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
			XmlDoc.AppendChild(xdecl);

			XmlElement checksumElem = XmlDoc.CreateElement("Checksum");
			XmlDoc.AppendChild(checksumElem);

			foreach (var pair in pairs)
			{
				WriteElement(pair.Object, pair.Name, checksumElem);
			}

			return CalculateChecksum();
		}

		/// <summary>
		/// Hashes the UTF-8 bytes of the string directly, in the same lowercase dash-separated hex
		/// form as the XML checksum.
		/// </summary>
		public static string Create(string s)
		{
			byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s));
			return BitConverter.ToString(hash).ToLower();
		}

		private string CalculateChecksum()
		{
			var ms = new MemoryStream();
			XmlDoc.Save(ms);
			// Rewinding after Save is required; otherwise ComputeHash reads from the end of the
			// stream and hashes no bytes.
			ms.Position = 0;
			var checksumCreator = new MD5CryptoServiceProvider();
			byte[] hash = checksumCreator.ComputeHash(ms);
			// BitConverter.ToString joins the bytes with dashes: 16 MD5 bytes give 16 hex pairs
			// plus 15 dashes, 47 characters.
			string md5 = BitConverter.ToString(hash).ToLower();
			return md5;
		}

		/// <summary>
		/// Lazily yields an ElementInfo for each property that carries [Checksum];
		/// GetFieldElementInfos does the same for fields.
		/// </summary>
		private static IEnumerable<ElementInfo> GetPropertyElementInfos(Type type)
		{
			if (!typePropertyInfosCache.TryGetValue(type, out PropertyInfo[] infos))
			{
				infos = type.GetProperties(DefaultLookup);
				typePropertyInfosCache.Add(type, infos);
			}
			foreach (var info in infos)
			{
				if (!elementInfoChecksumAttributesCache.TryGetValue(info, out ElementInfo elementInfo))
				{
					if (info.GetCustomAttributes(typeof(ChecksumAttribute), true).FirstOrDefault() is ChecksumAttribute att)
					{
						elementInfo = new ElementInfo(info, att);
						elementInfoChecksumAttributesCache.Add(info, elementInfo);
					}
					else
					{
						elementInfoChecksumAttributesCache.Add(info, null);
					}
				}
				if (elementInfo != null)
				{
					yield return elementInfo;
				}
			}
		}

		private static IEnumerable<ElementInfo> GetFieldElementInfos(Type type)
		{
			if (!typeFieldInfosCache.TryGetValue(type, out FieldInfo[] infos))
			{
				infos = type.GetFields(DefaultLookup);
				typeFieldInfosCache.Add(type, infos);
			}
			foreach (var info in infos)
			{
				if (!elementInfoChecksumAttributesCache.TryGetValue(info, out ElementInfo elementInfo))
				{
					if (info.GetCustomAttributes(typeof(ChecksumAttribute), true).FirstOrDefault() is ChecksumAttribute att)
					{
						elementInfo = new ElementInfo(info, att);
						elementInfoChecksumAttributesCache.Add(info, elementInfo);
					}
					else
					{
						elementInfoChecksumAttributesCache.Add(info, null);
					}
				}
				if (elementInfo != null)
				{
					yield return elementInfo;
				}
			}
		}

		private static void WriteElement(object objectToExport, string name, XmlElement xmlParent)
		{
			// The element is appended before the null check, so a null object still leaves an
			// empty element under its name.
			var current = Utils.AppendElement(xmlParent, name);
			if (objectToExport == null)
			{
				return;
			}
			var type = objectToExport.GetType();
			// Sorting by ElementInfo.Name makes the output order independent of reflection order,
			// with properties and fields merged into one sequence.
			var elements =
				GetPropertyElementInfos(type)
				.Concat(GetFieldElementInfos(type))
				.OrderBy(ei => ei.SortText)
				.ToArray();
			foreach (var info in elements)
			{
				// A member whose declared type carries [Checksum], or whose value is a collection
				// (not a string), is written as a nested element, using the attribute name or else
				// the member name; a collection's items go through the Enumerable branch below.
				if (!typeChecksumAttributesCache.TryGetValue(info.Type, out ChecksumAttribute chksa))
				{
					chksa = info.Type
						.GetCustomAttributes(typeof(ChecksumAttribute), true)
						.FirstOrDefault() as ChecksumAttribute;
					typeChecksumAttributesCache.Add(info.Type, chksa);
				}
				var value = info.GetValue(objectToExport);
				if (chksa != null || (value is IEnumerable && !(value is string)))
				{
					var n = chksa?.Name;
					if (string.IsNullOrEmpty(n))
					{
						n = info.Name;
					}
					WriteElement(value, n, current);
				}

				// Every marked member also gets an attribute holding its invariant-culture string,
				// e.g. 1.5 gives "1.5" and null gives an empty string. Nested members get both the
				// child element and this attribute.
				Utils.AppendAttribute(
					current, info.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			//Enumeration
			if (objectToExport is IEnumerable ie)
			{
				// Items reuse the parent's name: a two-item member Items yields
				// <Items><Enumerable><Items/><Items/></Enumerable></Items>. A string item is
				// itself enumerable, so it produces one empty child per character.
				var enumElement = Utils.AppendElement(current, "Enumerable");
				foreach (var o in ie)
				{
					WriteElement(o, name, enumElement);
				}
			}
		}

	}

	/// <summary>
	/// Wraps either a property or a field, depending on which constructor was used. Name reads
	/// ChecksumAttribute, so that must be non-null.
	/// </summary>
	public class ElementInfo
	{
		private PropertyInfo _propertyInfo;
		private FieldInfo _filedInfo;
		public ChecksumAttribute ChecksumAttribute { get; set; }

		public ElementInfo(PropertyInfo info, ChecksumAttribute attrib)
		{
			this._propertyInfo = info;
			this.ChecksumAttribute = attrib;
		}

		public ElementInfo(FieldInfo info, ChecksumAttribute attrib)
		{
			this._filedInfo = info;
			this.ChecksumAttribute = attrib;
		}

		public string Name
		{
			get
			{
				if (!string.IsNullOrEmpty(this.ChecksumAttribute.Name))
				{
					return this.ChecksumAttribute.Name;
				}
				else if (_propertyInfo != null)
				{
					return _propertyInfo.Name;
				}
				else
				{
					return _filedInfo.Name;
				}
			}
		}

		public string SortText
		{
			get
			{
				return this.Name;
			}
		}

		public object GetValue(object obj)
		{
			if (_propertyInfo != null)
			{
				return _propertyInfo.GetValue(obj, null);
			}
			else
			{
				return _filedInfo.GetValue(obj);
			}
		}

		public Type Type
		{
			get
			{
				if (_propertyInfo != null)
				{
					return _propertyInfo.PropertyType;
				}
				else
				{
					return _filedInfo.FieldType;
				}
			}
		}
	}

	/// <summary>
	/// A root object paired with the element name it is written under.
	/// </summary>
	public class ObjectNamePair
	{
		public ObjectNamePair(object obj, string name)
		{
			Object = obj;
			Name = name;
		}

		public object Object { get; set; }
		public string Name { get; set; }
	}
}
