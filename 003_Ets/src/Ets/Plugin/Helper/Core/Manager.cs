 /*
  * Resolves ids of the form module|resource|key. It loads module.dll from the executing assembly's
  * directory, builds a ResourceManager named module.resource and reads the key for a culture.
  * Malformed ids, missing sets and empty strings give null. Any exception, including a missing
  * assembly, is rethrown wrapped.
  */
 using System;  
using System.Linq;  
using System.Text;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;

namespace Ets.Plugin.Helper.Core
{
	[Serializable]
	[DataContract]
    public class Manager
    {

		private static Assembly GetResourceAssembly(string assemblyName)
		{
			Assembly retVal = null;
			Assembly _executingAssembly = Assembly.GetExecutingAssembly();
			if(_executingAssembly != null)
			{
				string executingAssemblyDir = (new FileInfo(_executingAssembly.Location)).DirectoryName;
				retVal = TryFromPath(executingAssemblyDir, assemblyName);
			}
			if (retVal == null)
			{
				throw new Exception("Can't find assembly '" + assemblyName + "'");
			}
			return retVal;
		}
		private static Hashtable loadedAssemblies = new Hashtable();
		/// <summary>
		/// Loaded assemblies are cached by name. A missing file or a failed load returns null and
		/// is not cached, so it is retried on the next call.
		/// </summary>
		private static Assembly TryFromPath(string directory, string assemblyname)
		{
			string filename = Path.Combine(directory, (assemblyname + ".dll"));
			if (loadedAssemblies.Contains(assemblyname))
				return (Assembly)loadedAssemblies[assemblyname];
			try
			{
				Assembly assembly;
				if (File.Exists(filename))
				{
					assembly = Assembly.LoadFrom(filename);
				}
				else
				{
					return null;
				}
				if(assembly != null)
				{
					loadedAssemblies.Add(assemblyname, assembly);
				}
				return assembly;
			}
			catch
			{
				return null;
			}
		}

		public static string GetResString(string fullResourceID)
		{
			return GetResString(fullResourceID, new CultureInfo(Language.Active));
		}

		public static string GetResString(string fullResourceID, CultureInfo culture)
		{
			string userString = "";
			try
			{
				// Example: "Mod|Strings|Key1" loads Mod.dll with base name "Mod.Strings" and key
				// "Key1"; ids with two or four parts return null.
				string[] values = fullResourceID.Split('|');
				if (values.Length != 3)
				{
					return null;
				}
				string moduleName = values[0];
				string ressourceName = values[1];
				string resIDAsString = values[2];


				Assembly _asm = GetResourceAssembly(moduleName);

				ResourceManager _resourceManager = new ResourceManager(moduleName + "." + ressourceName, _asm);
				if(_resourceManager == null)
				{
					return null;
				}
				// Creates the set if needed and falls back to parent cultures when the exact
				// culture has no resources.
				ResourceSet resourceSet = _resourceManager.GetResourceSet(culture, true, true);
				if (resourceSet == null)
				{
					return null;
				}
				userString = resourceSet.GetString(resIDAsString);
				if (userString == null || userString.Length == 0)
				{
					return null;
				}
			}
			catch (System.Exception exp)
			{
				throw new Exception("Exception in Localization" , exp);
			}
			return userString;
		}

	}
}
