/*
 * Builds a device model from a library XML document in a fixed namespace. Each Load overload wraps
 * its source in a language-filtering reader and passes it to Import. Import fills the device
 * descriptor first, then the communication objects, then the parameters. Communication objects
 * must come first because parameters look up their dependent communication objects by key. Parent
 * and dependent parameter links are collected as keys during the parameter pass and handed on only
 * once every parameter is registered. Every parsing failure is rethrown wrapped, and the remaining
 * public methods query or update the loaded parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Linq;

namespace Ets.Plugin.Helper
{
	using Ets.Plugin.Helper.Project.eib;
	using Ets.Plugin.Helper.Project.eib.DeviceParameter;

	/// <summary>
	/// Marks the class for RecursiveDump, which dumps fields and properties only of types carrying
	/// this attribute or a DataContract attribute.
	/// </summary>
	[Dump]
	public class RCEditDeviceAdapter : Device, IDisposable
	{
		/// <summary>
		/// Element names are qualified with this namespace; attribute names are read without any
		/// namespace.
		/// </summary>
		private const string NS = "http://rcedit/LibraryParameters.xsd";

		public RCEditDeviceAdapter() : base(true)
		{
			
		}

		#region Public interface

		/// <summary>
		/// Load library from an XmlReader
		/// </summary>
		/// <param name="reader"></param>
		public void Load(XmlReader reader)
		{
			Import(reader);
		}

		/// <summary>
		/// Load a library from an XML file, using the system default text language
		/// </summary>
		/// <param name="fileName"></param>
		public void Load(string fileName)
		{
			// The UI culture's two-letter code, e.g. "de" for de-DE, becomes the language suffix
			// for the filtering reader.
			CultureInfo wantedCulture = Thread.CurrentThread.CurrentUICulture;
			Load(fileName, wantedCulture.TwoLetterISOLanguageName);
		}

		/// <summary>
		/// Load a library from an XML file, using the given text language accepting standard suffixes without the leading underscore character
		/// </summary>
		/// <param name="fileName">Name of file</param>
		/// <param name="xmlLang">Language suffix to use</param>
		public void Load(string fileName, string xmlLang)
		{
			// create a reader for the given file and language
			using (XmlReader xmlReader = XmlLangFilterNodeReader.Create(fileName, xmlLang))
			{
				Import(xmlReader);
			}
		}

		/// <summary>
		/// Load a library from a stream, using the given text language accepting standard suffixes without the leading underscore character
		/// </summary>
		/// <param name="fileContent">Content of file</param>
		/// <param name="xmlLang">Language suffix to use</param>
		public void Load(Stream fileContent, string xmlLang)
		{
			// create a reader for the given content and language
			using (XmlReader xmlReader = XmlLangFilterNodeReader.Create(fileContent, xmlLang))
			{
				Import(xmlReader);
			}
		}

		/// <summary>
		/// Create library from text
		/// </summary>
		/// <param name="xmlContent">String containing the text xml</param>
		/// <param name="xmlLang">language to filter texts</param>
		public void LoadFromText(string xmlContent, string xmlLang)
		{
			using (XmlReader xmlReader = XmlLangFilterNodeReader.CreateFromText(xmlContent, xmlLang))
			{
				Import(xmlReader);
			}
		}

		#endregion

		// Private methods

		#region Import methods

		private void Import(XmlReader reader)
		{
			try
			{
				// Skips the declaration and leading whitespace so XElement.Load starts on the root
				// element.
				reader.MoveToContent();
				XElement root = XElement.Load(reader);
				// A root that is not Device in the namespace above leaves the device unchanged and
				// raises no error.
				if (root != null && root.Name == XName.Get("Device", NS))
				{
					LoadDescriptor(this, root);

					// ElementAt(0) throws when no CommunicationObjects element exists, which
					// surfaces as a library read error. This pass must run before the parameter
					// pass because parameters resolve dependent communication objects by key.
					XElement communicationObjects = root.Descendants(XName.Get("CommunicationObjects", NS)).ElementAt(0);
					ImportCommunicationObjects(communicationObjects);

					XElement parameters = root.Descendants(XName.Get("Parameters", NS)).ElementAt(0);
					ImportParameters(parameters);
				}
			}
			catch (Exception ex)
			{
				// Wraps every failure, including those already wrapped by the import helpers. The
				// message chain then reads e.g. "Library read error", then "Failed to read
				// Parameters", then the parse error.
				throw new Exception(@"Library read error", ex);
			}
		}

		private void ImportCommunicationObjects(XElement communicationObjects)
		{
			try
			{
				foreach (XElement xmlComObject in communicationObjects.Elements(XName.Get("CommunicationObject", NS)))
				{
					DeviceCommunicationObject comObject = LoadCommunicationObject(xmlComObject);

					// Entries are keyed by the key attribute read in LoadDescriptor.
					DeviceCommunicationObjects.Add(comObject.Key, comObject);
				}
			}
			catch (Exception ex)
			{
				throw new Exception(@"Failed to read CommunicationObjects", ex);
			}
		}

		private DeviceCommunicationObject LoadCommunicationObject(XElement xmlElement)
		{
			DeviceCommunicationObject comObject = new DeviceCommunicationObject();
			LoadDescriptor(comObject, xmlElement);

			// short.Parse throws when the attribute is missing, is "NULL" (GetValue then returns
			// null) or lies outside -32768..32767, which aborts the whole import.
			comObject.Number = short.Parse(GetValue(xmlElement, @"number"));
			comObject.Function = GetValue(xmlElement, @"function");
			comObject.DataLength = short.Parse(GetValue(xmlElement, @"datatypelength"));
			string parentParameterValue = GetValue(xmlElement, @"parentparametervalue");
			comObject.ParentParameterValue = parentParameterValue == "NULL" ? null : parentParameterValue;
			// Missing boolean attributes read as false.
			comObject.WriteEnabled = GetBooleanValue(xmlElement, @"write");
			comObject.ReadEnabled = GetBooleanValue(xmlElement, @"read");
			comObject.TransmissionEnabled = GetBooleanValue(xmlElement, @"transmission");
			comObject.UpdateEnabled = GetBooleanValue(xmlElement, @"update");
			comObject.CommunicationEnabled = GetBooleanValue(xmlElement, @"communication");
			comObject.Visible = true;
			comObject.Parent = this;

			comObject.ReadOnInitEnabled = GetBooleanValue(xmlElement, @"readoninit");

			return comObject;
		}

		private void ImportParameters(XElement parameters)
		{
			try
			{
				// Maps a parameter key to the keys of its dependents, while backwardReferences
				// maps a key to its parent key. Both Dictionary.Add calls throw on a repeated
				// parameter key.
				Dictionary<string, List<string>> forwardReferences = new Dictionary<string, List<string>>();
				Dictionary<string, string> backwardReferences = new Dictionary<string, string>();
				foreach (XElement xmlParam in parameters.Elements(XName.Get("Parameter", NS)))
				{
					string parentKey;
					List<string> dependentKeys;

					DeviceParameter param = new DeviceParameter(this);

					LoadDeviceParameter(xmlParam, param, out parentKey, out dependentKeys);

					if (parentKey != null)
					{
						backwardReferences.Add(param.Key, parentKey);
					}
					if (dependentKeys.Count > 0)
					{
						forwardReferences.Add(param.Key, dependentKeys);
					}

					DeviceParameters.Add(param.Key, param);
				}
				// Runs after the loop so that every key referenced as a parent or dependent is
				// already in DeviceParameters, even one defined later in the file.
				UpdateParameters(forwardReferences, backwardReferences);
			}
			catch (Exception ex)
			{
				throw new Exception(@"Failed to read Parameters", ex);
			}
		}

		private void LoadDeviceParameter(XElement xmlParam, DeviceParameter param, out string parentParameter, out List<string> dependentParameters)
		{
			// actual IDevice param
			param.Visible = true;
			LoadDescriptor(param, xmlParam);
			// A Human/Language text, when present, replaces the desc attribute read by
			// LoadDescriptor.
			string localizedDescription = GetLocalizedValue(xmlParam);
			if (localizedDescription != null)
			{
				param.Description = localizedDescription;
			}

			param.Target = GetValue(xmlParam, @"target");

			// Parameter part of IDevice param
			UIParameter uiParam = param.Parameter;

			// These copies must come after the localized override above so the UI parameter
			// carries the localized description.
			uiParam.Name = param.Name;
			uiParam.ShortName = param.ShortName;
			uiParam.Key = param.Key;
			uiParam.Description = param.Description;
			uiParam.Comment = param.Comment;

			// Enum.Parse throws for a missing attribute or for a name not defined in
			// ParameterAccessRight; matching is case-sensitive.
			uiParam.HighAccess = (ParameterAccessRight)Enum.Parse(typeof(ParameterAccessRight), GetValue(xmlParam, @"highaccess"));
			uiParam.LowAccess = (ParameterAccessRight)Enum.Parse(typeof(ParameterAccessRight), GetValue(xmlParam, @"lowaccess"));
			// The default value also becomes the parameter's initial current value.
			param.Value = uiParam.DefaultValue = GetValue(xmlParam, @"defaultvalue");
			uiParam.DisplayOrder = long.Parse(GetValue(xmlParam, @"displayorder"));
			uiParam.IsPageParameter = GetBooleanValue(xmlParam, @"ispageparam");
			uiParam.ParentParameterValue = GetValue(xmlParam, @"parentparametervalue");
			// Only the key is kept here; ImportParameters records it for linking after all
			// parameters exist.
			parentParameter = GetValue(xmlParam, @"parentParameter");

			LoadDeviceParameterType(uiParam.ParamType, xmlParam);

			// get references to parent parameter and dependent parameters (to be linked after import is complete)
			dependentParameters = new List<string>();
			IEnumerable<XElement> dependentParametersWrapper = xmlParam.Elements(XName.Get(@"DependentParameters", NS));
			// At most one DependentParameters wrapper is allowed; the list stays empty when there
			// is none.
			if (dependentParametersWrapper.Count() > 1 /* must be 0 or 1 */)
			{
				throw new Exception(@"More than one DependentParameters element found");
			}
			if (dependentParametersWrapper.Count() == 1)
			{
				XElement dependentParameterWrapper = dependentParametersWrapper.ElementAt(0);
				foreach (XElement dependentParameter in dependentParameterWrapper.Elements(XName.Get("DependentParameter", NS)))
				{
					dependentParameters.Add(GetValue(dependentParameter, @"key"));
				}
			}

			//parse the dependent comobjects
			IEnumerable<XElement> dependentCommunicationObjectsWrapper = xmlParam.Elements(XName.Get(@"DependentCommunicationObjects", NS));
			// Each referenced key must already be in DeviceCommunicationObjects, which
			// ImportCommunicationObjects fills first.
			foreach (XElement dependentCommunicationObject in dependentCommunicationObjectsWrapper.Elements(XName.Get(@"CommunicationObject", NS)))
			{
				var key = GetValue(dependentCommunicationObject, @"key");
				var comObject = DeviceCommunicationObjects[key];
				uiParam.DependentCommunicationObjects.Add(comObject);
			}
		}

		private static void LoadDeviceParameterType(ParameterType paramType, XElement xmlParam)
		{
			// Only the first Type descendant is used.
			XElement type = xmlParam.Descendants(XName.Get(@"Type", NS)).ElementAt(0);
			if (type == null)
			{
				throw new Exception(@"No parameter type defined");
			}

			paramType.BaseType = (ParameterBaseType)Enum.Parse(typeof(ParameterBaseType), GetValue(type, @"basetype"));
			paramType.Hint = GetValue(type, @"hint");

			string value = GetValue(type, @"minimumvalue");
			// A missing or "unbound" bound becomes null, meaning no limit. For example, "-5.5"
			// with BT2ByteFloat is parsed invariantly to a float, and "0" with an integer type is
			// parsed to long 0. For BT4ByteFloat the text is not parsed and float.MinValue is
			// stored.
			if (value == null || value == @"unbound")
			{
				paramType.MinimumValue = null;
			}
			else
			{
				if(ParameterBaseType.BT2ByteFloat == paramType.BaseType)
					paramType.MinimumValue = float.Parse(value, CultureInfo.InvariantCulture);
				else
				if(ParameterBaseType.BT4ByteFloat == paramType.BaseType)
					paramType.MinimumValue = float.MinValue;
				else
					paramType.MinimumValue = long.Parse(value, CultureInfo.InvariantCulture);
			}

			// Same rules as the minimum, except that float.MaxValue is stored for BT4ByteFloat.
			value = GetValue(type, @"maximumvalue");
			if (value == null || value == @"unbound")
			{
				paramType.MaximumValue = null;
			}
			else
			{
				if(ParameterBaseType.BT2ByteFloat == paramType.BaseType)
					paramType.MaximumValue = float.Parse(value, CultureInfo.InvariantCulture);
				else
				if(ParameterBaseType.BT4ByteFloat == paramType.BaseType)
					paramType.MaximumValue = float.MaxValue;
				else
					paramType.MaximumValue = long.Parse(value, CultureInfo.InvariantCulture);
			}

			// Each Enum child becomes one enumeration value in document order; realvalue and
			// displayorder must be integers or the import fails.
			foreach (XElement enumValue in type.Elements(XName.Get(@"Enum", NS)))
			{
				ParameterEnumerationValue paramEnumValue = new ParameterEnumerationValue();
				paramEnumValue.Description = GetValue(enumValue, @"text");
				paramEnumValue.DisplayedValue = GetValue(enumValue, @"displayvalue");
				paramEnumValue.RealValue = long.Parse(GetValue(enumValue, @"realvalue"));
				paramEnumValue.DisplayOrder = long.Parse(GetValue(enumValue, @"displayorder"));
				paramEnumValue.BinaryValue = GetValue(enumValue, @"binaryvalue");

				// A localized text overrides the displayvalue attribute.
				string localizedDisplayedValue = GetLocalizedValue(enumValue);
				if (localizedDisplayedValue != null)
				{
					paramEnumValue.DisplayedValue = localizedDisplayedValue;
				}

				paramType.EnumValues.Add(paramEnumValue);
			}
		}

		private static void LoadDescriptor(Descriptor descriptor, XElement xmlElement)
		{
			descriptor.Key = GetValue(xmlElement, @"key");
			descriptor.Name = GetValue(xmlElement, @"name");
			// ShortName is always cleared here.
			descriptor.ShortName = null;
			descriptor.Description = GetValue(xmlElement, @"desc");
			descriptor.Comment = GetValue(xmlElement, @"comment");
		}

		/// <summary>
		/// Reads the value attribute of the first Language child under the first Human child, or
		/// returns null when either element is absent.
		/// </summary>
		private static string GetLocalizedValue(XElement xmlElement)
		{
			XElement humanElement = xmlElement.Element(XName.Get(@"Human", NS));
			if (humanElement == null)
			{
				return null;
			}

			XElement language = humanElement.Element(XName.Get(@"Language", NS));
			if (language != null)
			{
				return GetValue(language, @"value");
			}

			return null;
		}

		/// <summary>
		/// A missing attribute and the literal text "NULL" both yield null, so callers treat them
		/// alike.
		/// </summary>
		private static string GetValue(XElement xmlElement, string attribute)
		{
			XAttribute xmlAttribute = xmlElement.Attribute(XName.Get(attribute));
			if (xmlAttribute == null || xmlAttribute.Value == @"NULL")
			{
				return null;
			}
			else
			{
				return xmlAttribute.Value;
			}
		}

		private static bool GetBooleanValue(XElement xmlElement, string attribute)
		{
			string value = GetValue(xmlElement, attribute);

			// bool.Parse accepts "true" or "false" in any letter case and throws on other text
			// such as "1".
			return value != null && bool.Parse(value);
		}
		#endregion

		//Helper Funktions

		// Searches for a parameter based on its Name. Only those parameters directly under DeviceParameters.
		public Project.eib.DeviceParameter.TopParameter GetParameter(string name)
		{
			// Null or empty names return null; otherwise the first top-level parameter whose Name
			// matches exactly, case included, is returned.
			if (string.IsNullOrEmpty(name)) return null;
			IEnumerable<Project.eib.DeviceParameter.TopParameter> selectedParameters = from param in TopParameters where param.Name == name select param;

			if (selectedParameters.Count() == 0)
				return null;

			return selectedParameters.First();
		}

		/// <summary>
		/// Sets the parameter value 
		/// </summary>
		public void SetParameterValue(string key, string value)
		{
			Project.eib.DeviceParameter.DeviceParameter param;
			// Unknown keys are ignored silently.
			if(DeviceParameters.TryGetValue(key, out param))
			{
				param.Value = value;
			}
		}

		public IEnumerable<KeyValuePair<string, Project.eib.DeviceParameter.DeviceParameter>> GetVisibleParameters()
		{
			// The query is deferred, so visibility and SortText are read when the result is
			// enumerated, not when this method returns.
			var selectedParams = from param in DeviceParameters where param.Value.Visible select param;

			var orderedSelParams = selectedParams.OrderBy(param => param.Value.SortText);

			return orderedSelParams;
		}

		#region IDisposable implementation

		public void Dispose()
		{
		}

		#endregion
	}
}
