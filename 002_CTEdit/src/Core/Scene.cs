/*
 * Stores a scene's per-channel values and builds, on demand, a set of functions copied from the
 * library for this scene. Only Channels is a data member and checksummed; the function cache is
 * not persisted and is rebuilt on first access. GetChannelValues adds a channel entry when asked
 * for an unknown key. IsConsistent checks the name and the used channels. Clone copies the channel
 * values into a new, unnamed scene.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Ets.Plugin.Helper.ChecksumUtils;

namespace CTEdit.Core
{
    [Serializable]
    [DataContract]
    [Checksum]
    public class Scene : GenericElement, ICloneable
    {
        /// <summary>
        /// Filled lazily by the Functions getter, so it stays null until first read.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<Function> _Functions;

        #region Constructors
        public Scene(Project project, CTEdit.Persistence.Library library)
            : base(project, library)
        {
            this.Channels = new ObservableCollection<ChannelValue>();
        }


        public Scene(string key, Project project, CTEdit.Persistence.Library library)
            : this(project, library)
        {
            this.Key = key;
        }
        #endregion

        [DataMember]
        [Checksum]
        public ObservableCollection<ChannelValue> Channels
        {
            get;
            private set;
        }		

		/// <summary>
		/// Returns false if Name is empty, if no channel is used, or if any used channel has no
		/// non-null function value. Unused channels are not checked. The consistent variable never
		/// changes, so reaching the end means true.
		/// </summary>
		public bool IsConsistent()
		{
            bool consistent = true;
            if (String.IsNullOrEmpty(Name))
			{
				return false;
			}
	        bool hasUsed = false;
            foreach(ChannelValue chanVal in Channels)
			{
				if(chanVal.IsUsed)
				{
                    hasUsed = true;
					bool found = false;
					foreach(ChannelFunctionValue y in chanVal.FunctionValues)
					{
						if(y.Val != null)
						{
							found = true;
							break;
						}
					}
					if(!found)
						return false;
				}	
			}
            if (!hasUsed)
            {
                return false;
            }
			return consistent;
		}

        public bool HasUsedChannels()
        {
            bool foundUsed = false;
            foreach (ChannelValue value in this.Channels)
            {
                if (value.IsUsed)
                {
                    foundUsed = true;
                    break;
                }
            }
            return foundUsed;
        }

        /// <summary>
        /// Creates the entry on a miss. For example, asking for key "X" when no entry has it
        /// appends a new ChannelValue with that key, so Channels grows by one. activeData is only
        /// read on that path.
        /// </summary>
        public ChannelValue GetChannelValues(DataCollection activeData, string channelKey)
        {
            foreach (ChannelValue chanVal in Channels)
            {
                if (chanVal.ChannelKey.Equals(channelKey))
                {
                    return chanVal;
                }
            }
            ChannelValue retVal = new ChannelValue(activeData.Project, activeData.Library);
            retVal.ChannelKey = channelKey;
            Channels.Add(retVal);
            return retVal;
        }

        public void ValidateChannelValues()
        {
            foreach (ChannelValue chanVal in this.Channels)
            {
                chanVal.ValidateValues();
            }
        }

        public ObservableCollection<Function> Functions
        {
            get
            {
                if (_Functions == null)
                {
                    _Functions = this.AttachFunctions();
                }
                // Headers are rebuilt on every read, replacing the one set in AttachFunctions, so
                // a renamed scene shows its new name.
                foreach (Function function in _Functions)
                {
                    function.Header = Properties.Resources.ResourceManager.GetString("Function_" + function.TypeKey, Properties.Resources.Culture) + " " + this.Name;
                }
                return _Functions;
            }
        }

        private ObservableCollection<Function> AttachFunctions()
        {
            ObservableCollection<Function> retVal = new ObservableCollection<Function>();

            if (Library.SceneGenericFunctions != null)
            {
                foreach (Function function in Library.SceneGenericFunctions)
                {
                    // Each library function is cloned per scene. The clone's key gets the scene
                    // key appended, so "Fade" with scene key "S1" becomes "FadeS1". The clone is
                    // also registered with the library.
                    Function newFunction = (Function)function.Clone();
                    newFunction.Header = String.Format(newFunction.NameFormat, this.Name);
                    newFunction.Key += this.Key;
                    Parameter param = newFunction.GetParameter("SzeneID0");
                    if (param != null) 
                    {
                        param.Value = this.Key;
                    }
                    retVal.Add(newFunction);
                    Library.AddToAllFunction(newFunction);
                }
            }
            return retVal;
        }

		public override string ToString()
		{
			if(String.IsNullOrEmpty(Name))
			{
				return DisplayName;
			}
			return Name;
		}

        public object Clone()
        {
            Scene retVal = new Scene(this.Project, Library);
            // The copy gets an empty Name and a cloned copy of each channel value. Its Key and
            // function cache start fresh.
            retVal.Name = "";
            foreach (ChannelValue value in Channels)
            {
                retVal.Channels.Add((ChannelValue)value.Clone());
            }
            return retVal;
        }
    }
}
