/*
 * Serializes an object graph into an XmlDocument by reflection, one element per value. DumpElement
 * walks the graph depth-first. Each non-simple object gets a numeric Id on its first visit, and
 * later visits write only an IdRef, so cycles and shared references stop there. Fields and
 * properties are dumped only for types marked with the Dump or DataContract attribute; other types
 * still get an element and their collection content, and their names are collected and optionally
 * written to SkipFilePath. Each Dump call resets the document, the seen-object table and the id
 * counter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml;

namespace Ets.Plugin.Helper.RcEditUnitTests
{
	public class RecursiveDump
	{
		#region Properties
		/// <summary>
		/// Holds the document of the latest Dump call; every element and attribute is created
		/// through it.
		/// </summary>
		public XmlDocument _doc;
		/// <summary>
		/// Levels deeper than this (from 11 with the default of 10) are cut off with a
		/// RecusionBreak element.
		/// </summary>
		public uint Depth { get; private set; }
		public bool ExceptionOnReachingDepth { get; set; }
		public string SkipFilePath { get; set; }
		private HashSet<string> SkipedTypes { get; set; }
		/// <summary>
		/// Maps each object already visited to its id, by reference identity.
		/// </summary>
		public Dictionary<object, uint> DictObjects { get; set; }
		public uint CurrentId { get; set; }
		#endregion

		public RecursiveDump()
		{
			this.Depth = 10;
			this.ExceptionOnReachingDepth = false;
		}

		public XmlDocument Dump(params object[] objects)
		{
			this._doc = new XmlDocument();
			XmlDeclaration decl = this._doc.CreateXmlDeclaration("1.0", "utf-8", null);
			this._doc.AppendChild(decl);

			this.SkipedTypes = new HashSet<string>();
			// ObjectComparer gives two distinct but Equal objects their own ids.
			this.DictObjects = new Dictionary<object, uint>(new ObjectComparer());
			this.CurrentId = 0;
			XmlElement root = this._doc.CreateElement(XmlConvert.EncodeName("Root"));
			this._doc.AppendChild(root);
			// All objects share one id table, so an object reached again under a later top-level
			// element is written as an IdRef. obj.GetType() throws for a null item.
			foreach (var obj in objects)
				this.DumpElement(root, obj, "Element", obj.GetType(), 0);
			if (string.IsNullOrEmpty(this.SkipFilePath) == false)
			{
				var orderedTypes = this.SkipedTypes.OrderBy(s => s);
				using (TextWriter writer = File.CreateText(this.SkipFilePath))
				{
					foreach (var type in orderedTypes)
						writer.WriteLine(type);
				}
			}
			return this._doc;
		}

		public XmlDocument Dump(object obj)
		{
			this._doc = new XmlDocument();
			XmlDeclaration decl = this._doc.CreateXmlDeclaration("1.0", "utf-8", null);
			this._doc.AppendChild(decl);

			this.SkipedTypes = new HashSet<string>();
			this.DictObjects = new Dictionary<object, uint>(new ObjectComparer());
			this.CurrentId = 0;
			// A null parent makes this element the document element.
			this.DumpElement(null, obj, "Root", obj.GetType(), 0);
			if(string.IsNullOrEmpty(this.SkipFilePath) == false)
			{
				var orderedTypes = this.SkipedTypes.OrderBy(s => s);
				using (TextWriter writer = File.CreateText(this.SkipFilePath))
				{
					foreach (var type in orderedTypes)
						writer.WriteLine(type);
				}
			}
			return this._doc;
		}

		private void DumpElement(XmlElement parent, object obj, string name, Type type, uint level)
		{
			if (obj == null)
			{
				this.AppendElement(parent, obj, name, type);
				return;
			}

			// Ints, booleans and delegates are written with their value only and never get an id.
			if (this.IsSimpleType(obj) == true)
			{
				this.AppendElement(parent, obj, name, type);
				return;
			}

			uint id;
			bool exportFullObject = true;
			if (this.DictObjects.ContainsKey(obj))
			{
				id = this.DictObjects[obj];
				exportFullObject = false;
			}
			else
			{
				// The id is taken before the depth check and is handed back below if the depth is
				// exceeded.
				id = this.CurrentId++;
				this.DictObjects.Add(obj, id);
			}

			if (level > this.Depth)
			{
				XmlElement elRecursion = this._doc.CreateElement(XmlConvert.EncodeName(name));
				parent.AppendChild(elRecursion);
				XmlAttribute recursion = this._doc.CreateAttribute(@"RecusionBreak");
				recursion.Value = @"true";
				elRecursion.Attributes.Append(recursion);
				if (exportFullObject == true)
				{
					// Undoing the registration frees the id again (e.g. CurrentId goes back from 6
					// to 5). A later, shallower visit then exports the object in full instead of
					// referencing an element that was never written.
					this.DictObjects.Remove(obj);
					this.CurrentId--;
				}
				if (this.ExceptionOnReachingDepth == true)
					throw new Exception();
				return;
			}

			XmlElement current = this.AppendElement(parent, obj, name, type, id, exportFullObject);

			//only export objects seen for the first time, others are just referenced
			if (exportFullObject == false)
				return;

			// Strings are written with their value but are neither enumerated as characters nor
			// reflected.
			if (obj.GetType().Equals(typeof (String)))
				return;

			List<DumpElementInfo> infos = new List<DumpElementInfo>();

			var dataContractAttr = obj.GetType().GetCustomAttributes(typeof(DataContractAttribute), true).FirstOrDefault() as DataContractAttribute;
			var dumpAttr = obj.GetType().GetCustomAttributes(typeof(DumpAttribute), true).FirstOrDefault() as DumpAttribute;
			// Attribute lookup includes inherited attributes, so subclasses of a marked type are
			// dumped in full.
			if (null != dataContractAttr || null != dumpAttr)
			{
				infos.AddRange(RecursiveDump.GetElementInfo(obj));
				// Names are matched by substring, so "_BackingField" drops compiler-generated
				// auto-property fields, whose property is dumped instead.
				RemoveElement(infos, @"_syncRoot");
				RemoveElement(infos, @"SyncRoot");
				RemoveElement(infos, @"_BackingField");
			}
			else
			{
				string baseTypeName = @"null";
				if (obj.GetType().BaseType != null)
				{
					baseTypeName = obj.GetType().BaseType.FullName;
				}
				//only not marked classes stored about the TypeName
				this.SkipedTypes.Add(obj.GetType().FullName + @"   " + baseTypeName);
			}

			var dict = obj as System.Collections.IDictionary;
			if(null != dict)
			{
				// These members would repeat the entries dumped below.
				RemoveElement(infos, @"Keys");
				RemoveElement(infos, @"keys");
				RemoveElement(infos, @"Values");
				XmlElement dictElement = this._doc.CreateElement(@"Dictionary");
				current.AppendChild(dictElement);

				// Each entry becomes a key element followed by its value element, both named after
				// their runtime type. A null value uses the name "value==null" and the declared
				// type object.
				foreach (System.Collections.DictionaryEntry entry in dict)
				{
					this.DumpElement(dictElement, entry.Key, entry.Key.GetType().Name, entry.Key.GetType(), level + 1);
					string valueTypeName = @"value==null";
					Type valueType = typeof(object);
					if(null != entry.Value)
					{
						entry.Value.ToString();
						valueTypeName = entry.Value.GetType().Name;
						valueType = entry.Value.GetType();
					}
					this.DumpElement(dictElement, entry.Value, valueTypeName, valueType, level + 1);
				}
			}
			else
			{
				System.Collections.IEnumerable enumer = obj as System.Collections.IEnumerable;
				// Dictionaries were handled above, so this branch covers only other collections.
				if (enumer != null && type.FullName != @"System.String")
				{
					XmlElement enumerationElement = this._doc.CreateElement(@"Enumerable");
					current.AppendChild(enumerationElement);

					foreach (var enumObj in enumer)
					{
						if (enumObj == null)
						{
							// Null items appear as TypeOfEnumeration elements with the value
							// "null".
							this.AppendElement(enumerationElement, @"null", @"TypeOfEnumeration", typeof(string));
						}
						else
						{
							this.DumpElement(enumerationElement, enumObj, enumObj.GetType().Name, enumObj.GetType(), level + 1);
						}
					}
				}
			}
			// Members are written after any collection content, in SortText order.
			var orderedInfo = infos.OrderBy(ei => ei.SortText);
			foreach (var info in orderedInfo)
			{
				this.DumpElement(current, info.GetValue(obj), info.Name, info.Type, level + 1);
			}
		}

		private bool IsSimpleType(object obj)
		{
			Type type = obj.GetType();
			if (type.BaseType != null && type.BaseType.Name == @"MulticastDelegate")
			{
				return true;
			}
			switch (type.Name)
			{
				case @"Int32":
					return true;
				case @"Int16":
					return true;
				case @"Int8":
					return true;
				case @"UInt32":
					return true;
				case @"UInt16":
					return true;
				case @"UInt8":
					return true;
				case @"Boolean":
					return true;
				default:
					return false;
			}
		}

		private static List<DumpElementInfo> GetElementInfo(object obj)
		{
			List<DumpElementInfo> infos = new List<DumpElementInfo>();
			foreach (var item in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				infos.Add(new DumpElementInfo(item));
			}

			foreach (var item in obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				infos.Add(new DumpElementInfo(item));
			}

			return infos;
		}

		private void RemoveElement(List<DumpElementInfo> elementInfos, string text)
		{
			// The Where query is deferred and re-run on each pass, so the loop removes every
			// member whose name contains the text.
			IEnumerable<DumpElementInfo> removingElements = elementInfos.Where(ei => ei.Name.Contains(text));
			while (removingElements.Count() != 0)
				elementInfos.Remove(removingElements.ElementAt(0));
		}

		private XmlElement AppendElement(XmlElement parent, object obj, string name, Type type, uint objectId, bool exportFullObject)
		{
			XmlElement current = this._doc.CreateElement(XmlConvert.EncodeName(name));
			if (parent == null)
			{
				this._doc.AppendChild(current);
			}
			else
			{
				parent.AppendChild(current);
			}
			XmlAttribute currentType = this._doc.CreateAttribute("Type");
			// Type records the declared type passed by the caller, which can differ from the
			// runtime type.
			currentType.Value = type.FullName;
			current.Attributes.Append(currentType);

			// A first visit carries Id, and later visits carry IdRef with the same number.
			XmlAttribute currentId = this._doc.CreateAttribute(exportFullObject == true ? "Id" : "IdRef");
			currentId.Value = objectId.ToString();
			current.Attributes.Append(currentId);

			XmlAttribute currentValue = null;
			currentValue = this.AppendValue(obj, currentValue);
			current.Attributes.Append(currentValue);
			return current;
		}

		private XmlAttribute AppendValue(object obj, XmlAttribute attr)
		{
			// The incoming attribute is ignored and a fresh Value attribute is always created.
			attr = this._doc.CreateAttribute(@"Value");
			if(obj != null)
			{
				string temp = obj.ToString();
				if (null == temp)
				{
					attr.Value = @"ToString returns null";
				}
				else
				{
					// Any character from 0x00 to 0x1F, tab and newline included, makes the whole
					// value be replaced by a fixed placeholder text, since XML 1.0 forbids most of
					// these characters.
					Regex rx = new Regex(@"[\x00-\x1F]+"); // Steuerzeichen * +

					Match match = rx.Match(temp);
					if (match.Success)
					{
						attr.Value = @"ich bin ein ungültiger wert";
					}
					else
					{
						attr.Value = obj.ToString();
					}
				}
			}
			else
			{
				attr.Value = @"null";
			}
			return attr;
		}

		/// <summary>
		/// Variant without an id, used for null and simple values.
		/// </summary>
		private XmlElement AppendElement(XmlElement parent, object obj, string name, Type type)
		{
			XmlElement current = this._doc.CreateElement(XmlConvert.EncodeName(name));
			if (parent == null)
			{
				this._doc.AppendChild(current);
			}
			else
			{
				parent.AppendChild(current);
			}
			XmlAttribute currentType = this._doc.CreateAttribute(@"Type");
			currentType.Value = type.FullName;
			current.Attributes.Append(currentType);
			XmlAttribute currentValue = null;
			currentValue = this.AppendValue(obj, currentValue);
			current.Attributes.Append(currentValue);
			return current;
		}
	}
}
