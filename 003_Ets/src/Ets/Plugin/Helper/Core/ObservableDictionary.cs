/*
 * Dictionary raising DictionaryChanged on Add, Remove and Clear. These hide the base methods with
 * new, so calls through a Dictionary<,> reference, and indexer writes, raise no event. Handlers
 * owned by a WPF DispatcherObject run on that object's dispatcher thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Ets.Plugin.Helper.Core
{
	public class ObservableDictionary<TKEY, TVALUE> : Dictionary<TKEY,TVALUE>
	{

		public event NotifyCollectionChangedEventHandler DictionaryChanged;
		
		public new void Add(TKEY key, TVALUE value)
		{
			// A duplicate key throws in base.Add before any event is raised.
			base.Add (key, value);
			OnDictionaryChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
			                                                                 new KeyValuePair<TKEY,TVALUE>(key, value)));
		}
		
		public new bool Remove(TKEY key)
		{
			// A missing key makes Remove return false without raising an event.
			TVALUE val;
			if (TryGetValue(key, out val) && base.Remove(key))
			{
				OnDictionaryChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
				                                                 new KeyValuePair<TKEY,TVALUE>(key, val)));
				return true;
			}
			return false;
		}
		
		public new void Clear()
		{
            // Entries are copied before clearing so the Remove event can list them; the event
            // fires even when the dictionary was empty.
            var item = new List<KeyValuePair<TKEY, TVALUE>>();
            foreach (TKEY k in this.Keys) {
                item.Add(new KeyValuePair<TKEY,TVALUE>(k, this[k]));
            }
			base.Clear();
			OnDictionaryChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
		}

		protected void OnDictionaryChanged(NotifyCollectionChangedEventArgs args)
		{
			if (DictionaryChanged == null)
			{
				return;
			}
			Delegate[] copyDelegates = DictionaryChanged.GetInvocationList();
			foreach (Delegate d in copyDelegates)
			{
				NotifyCollectionChangedEventHandler del = (NotifyCollectionChangedEventHandler)d;
				System.Windows.Threading.DispatcherObject dobj = del.Target as System.Windows.Threading.DispatcherObject;
				// Dispatcher.Invoke blocks until the handler has run on the owner's thread at
				// DataBind priority; other handlers run directly on the caller's thread.
				if (dobj != null && dobj.CheckAccess() == false)
				{
					dobj.Dispatcher.Invoke(
						System.Windows.Threading.DispatcherPriority.DataBind,
						del,
						this,
						args);
				}
				else
				{
					del(this, args);               
				}
			}
		}
	}
}
