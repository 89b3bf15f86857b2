/*
 * Holds one string in several languages, keyed by language code. A ResourceId switches on resource
 * mode, in which entries are fetched per language on demand through Manager.GetResString. Setting
 * Value or calling SetValues ends that mode. Reads fall back from the requested language to
 * Language.Default, then to any stored entry.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

namespace Ets.Plugin.Helper.Core
{
	[Serializable]
	[DataContract]
	public class LocalizedButlerString
	{

		public LocalizedButlerString(ResourceId resourceValue)
			: this()
		{
			Load(resourceValue);
		}

		public LocalizedButlerString()
		{
			Values = new Dictionary<string, string>();
		}

		[DataMember]
		public Dictionary<string, string> Values { get; private set; }

		public void Load(ResourceId resourceId)
		{
			mResID = resourceId;
			Loadedfromresources = true;
			loadString (Language.Active);
		}

		[DataMember]
		public bool Loadedfromresources
		{
			get;
			private set;
		}

		/// <summary>
		/// Discards all strings, including ones set by hand, and re-enters resource mode. With no
		/// stored ResourceId, Values stays empty.
		/// </summary>
		public void SetDefaultValue()
		{
			Values.Clear();
			Load(mResID);
		}

		[DataMember]   
		private ResourceId mResID;
		/// <summary>
		/// Fetches only in resource mode and only for a language not yet present, so a found string
		/// is looked up once. A null result leaves Values unchanged and raises no event.
		/// </summary>
		private void loadString(string lan)
		{
			if (Loadedfromresources && !Values.ContainsKey (lan) && mResID != null) 
			{
				string s = Ets.Plugin.Helper.Core.Manager.GetResString (mResID.Id, new CultureInfo (lan));
				if (s != null) 
				{
					if (Values.ContainsKey (lan)) 
					{
						if (Values [lan] == s) 
						{
							return;
						}
						Values [lan] = s;
					} 
					else 
					{
						Values.Add (lan, s);
					}
					if (valueChangedHandler != null) 
					{
						valueChangedHandler(this, new EventArgs());
					}
				} 
			}
		}

		public string Value
		{
			get
			{
				return GetValue(Language.Active);
			}
			set
			{
				// In resource mode, setting replaces all fetched strings. With Active "en" and
				// Default "de", setting "X" leaves {en: X, de: X}, and then resource mode ends.
				if (Loadedfromresources)
				{
					Values.Clear();
				}
				if (!Values.ContainsKey(Language.Active))
				{
					Values.Add(Language.Active, value);
				}
				else
				{
					Values[Language.Active] = value;
				}
				if (Loadedfromresources)
				{
					if (!Values.ContainsKey (Language.Default)) 
					{
						Values.Add(Language.Default, value);
					}
					Loadedfromresources = false;
				}

				if (valueChangedHandler != null)
				{
					valueChangedHandler(this, new EventArgs());
				}
			}
		}


		/// <summary>
		/// Returns null only when nothing is stored. The last fallback takes the first entry in
		/// dictionary enumeration order.
		/// </summary>
		public string GetValue(string lanID)
		{
			loadString (lanID);
			if (Values.ContainsKey(lanID))
			{
				return Values[lanID];
			}
			else
			{
				loadString (Language.Default);
				if (Values.ContainsKey (Language.Default)) 
				{
					return Values[Language.Default];
				} 
				else 
				{
					if (Values.Count > 0)
					{
						return Values.Values.First();
					}
					else
					{
						return null;
					}
				}
			}
		}

		/// <summary>
		/// Keeps the caller's dictionary itself, so later changes to it show here; no ValueChanged
		/// is raised.
		/// </summary>
		public void SetValues(Dictionary<string, string> values)
		{
			Loadedfromresources = false;
			Values = values;
		}

		private EventHandler<EventArgs> valueChangedHandler;
		public event EventHandler<EventArgs> ValueChanged
		{
			add
			{
				EventHandler<EventArgs> handlerDelegate = valueChangedHandler;
				EventHandler<EventArgs> initialHandlerDelegate;
				do
				{
					initialHandlerDelegate = handlerDelegate;
					EventHandler<EventArgs> newHandlerDelegate =
						(EventHandler<EventArgs>)System.Delegate.Combine(initialHandlerDelegate, value);
					handlerDelegate = System.Threading.Interlocked.CompareExchange(ref valueChangedHandler, newHandlerDelegate, initialHandlerDelegate);
				}
				while (handlerDelegate != initialHandlerDelegate);
			}
			remove
			{
				EventHandler<EventArgs> handlerDelegate = valueChangedHandler;
				EventHandler<EventArgs> initialHandlerDelegate;
				do
				{
					initialHandlerDelegate = handlerDelegate;
					EventHandler<EventArgs> newHandlerDelegate =
						(EventHandler<EventArgs>)System.Delegate.Remove(initialHandlerDelegate, value);
					handlerDelegate = System.Threading.Interlocked.CompareExchange(ref valueChangedHandler, newHandlerDelegate, initialHandlerDelegate);
				}
				while (handlerDelegate != initialHandlerDelegate);
			}
		}

		public override string ToString()
		{
			return Value;
		}

	}
}
