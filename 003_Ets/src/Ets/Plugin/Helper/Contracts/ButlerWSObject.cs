/*
 * Data-contract object that gets a generated WSIdentifier from a name and an optional
 * WSDescription built from an IDescription. ExchangeIdentifier swaps in another identifier.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Ets.Plugin.Helper.Contracts
{
	[Serializable]
	[DataContract]
	public class ButlerWSObject
	{
		public ButlerWSObject(string idName)
		{
			Identifier = new WSIdentifier(idName);
		}

		[DataMember]
		public WSIdentifier Identifier { get; protected set; }

		[DataMember]
		public WSDescription Description { get; set;  }

		public void SetDescription(IDescription desc)
		{
			Description = new WSDescription(desc);
			
		}

		public void ExchangeIdentifier(WSIdentifier identifier)
		{
			Identifier = identifier;
		}
	}
}
