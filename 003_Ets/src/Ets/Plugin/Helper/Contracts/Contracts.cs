/*
 * WSDescription mirrors name, help and vendor from an IDescription and stores each value it reads
 * in a serialized field. WSIdentifier pairs a random GUID with a human-readable id. When a parent
 * handler is subscribed, that id is rebuilt from the parent's id on every read.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Ets.Plugin.Helper.Contracts
{
    [Serializable]
    [DataContract]
	public class WSDescription
	{
		[DataMember]
		private IDescription desc = null;
		[DataMember]
		private string mName;

		public WSDescription(IDescription description)
		{
			desc = description;
		}

		/// <summary>
		/// Each read with a description present refreshes mName, so serialization carries the last
		/// value read. Without a description, the stored field is returned. Help and Vendor work
		/// the same way.
		/// </summary>
		public string Name
		{
			get
			{
				if(desc != null)
				{
					mName = desc.GetName;
				}
				return mName;
			}
			private set
			{
				mName = value;
			}
		}

		[DataMember]
		private string mHelp;
		public string Help
		{
			get
			{
				if(desc != null)
				{
					mHelp = desc.GetHelp;
				}
				return mHelp;
			}
			private set
			{
				mHelp = value;
			}
		}

		[DataMember]
		private string mVendor;
		public string Vendor
		{
			get
			{
				if(desc != null)
				{
					mVendor = desc.GetVendor;
				}
				return mVendor;
			}
			private set
			{
				mVendor = value;
			}
		}
	}

    [Serializable]
    [DataContract]
	public class WSIdentifier
	{
		/// <summary>
		/// Every instance gets a fresh GUID; only this constructor sets the human-readable parts.
		/// </summary>
		public WSIdentifier(string idName)
		{
			UUID = System.Guid.NewGuid().ToString();
			HumanUniqueIdPart = idName;
			HumanreadableUniqueId = idName;
		}

		public WSIdentifier()
		{
			UUID = System.Guid.NewGuid().ToString();
		}

		[DataMember]
		public string HumanUniqueIdPart { get; set; }

		[DataMember]
		public string UUID { get; set; }
		
		[DataMember]
		private string mHumanId;
		[XmlIgnore]
		public string HumanreadableUniqueId
		{
			get
			{
				// With a handler, the stored value is replaced on each read. Parent "A.B" with
				// part "C" gives "A.B.C", while an empty parent gives "C". With several handlers,
				// the last handler's return value is used.
				if(requestParentIdHandler != null)
				{
					mHumanId = requestParentIdHandler.Invoke();
					if(mHumanId.Length > 0)
					{
						mHumanId += ".";
					}
					mHumanId += this.HumanUniqueIdPart;
				}
				return mHumanId;
			}
			set
			{
				mHumanId = value;
			}
		}
		
		public delegate string RequestParentIdHandler();
		private RequestParentIdHandler requestParentIdHandler;
		public event RequestParentIdHandler RequestParentId
		{
			// Retries Combine until no other thread changed the field between the read and
			// CompareExchange; remove works the same way with Remove.
			add
			{
				RequestParentIdHandler handlerDelegate = requestParentIdHandler;
				RequestParentIdHandler initialHandlerDelegate;
				do
				{
					initialHandlerDelegate = handlerDelegate;
					RequestParentIdHandler newHandlerDelegate =
						(RequestParentIdHandler)System.Delegate.Combine(initialHandlerDelegate, value);
					handlerDelegate = System.Threading.Interlocked.CompareExchange(ref requestParentIdHandler, newHandlerDelegate, initialHandlerDelegate);
				}
				while (handlerDelegate != initialHandlerDelegate);
			}
			remove
			{
				RequestParentIdHandler handlerDelegate = requestParentIdHandler;
				RequestParentIdHandler initialHandlerDelegate;
				do
				{
					initialHandlerDelegate = handlerDelegate;
					RequestParentIdHandler newHandlerDelegate =
						(RequestParentIdHandler)System.Delegate.Remove(initialHandlerDelegate, value);
					handlerDelegate = System.Threading.Interlocked.CompareExchange(ref requestParentIdHandler, newHandlerDelegate, initialHandlerDelegate);
				}
				while (handlerDelegate != initialHandlerDelegate);
			}
		}
	}

}
