/*
 * Holds process-wide static active and default language codes, both initially "de".
 */
using System;
using System.Runtime.Serialization;

namespace Ets.Plugin.Helper.Core
{
	[Serializable]
	[DataContract]
	public class Language
	{
		static Language()
		{
			Default = "de";
			Active = "de";
		}

		[DataMember]
		public static string Active { get; set; }
		[DataMember]
		public static string Default { get; set; }
	}
}
