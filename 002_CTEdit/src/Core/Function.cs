using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace CTEdit.Core
{
    /// <summary>
    /// A function of the library: what a button does, with its communication objects and
    /// constant parameters. Channel and scene functions are read from the library file; scenes
    /// work on clones.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Function : ICloneable
    {
        // Keys of the navigation functions in the library file. They are case labels, so they
        // must stay constants.
        public const string GOTO_PREVIOUS = "GotoPrevious";
        public const string GOTO_HOME = "GotoHome";
        public const string GOTO_NEXT = "GotoNext";
        public const string GOTO_LAYER = "GotoLayer";
        public const string GOTO_HEATING_MODES = "GotoHeatingModes";

        // Library data that is neither binary serializable nor part of a saved project.
        [NonSerialized]
        private ControlList _ControlList;
        [NonSerialized]
        private ControlTypeSettings _Settings;

        public Function()
        {
            ChannelDependency = new Dependency();
            DeviceComObjects = new ObservableCollection<DevCommunicationObject>();
            BCUComObjects = new ObservableCollection<BCUCommunicationObject>();
            Parameters = new ObservableCollection<Parameter>();
        }

        [DataMember]
        public string Key { get; set; }

        /// <summary>
        /// Key of the function type (the Type attribute in the library file), also the key of the
        /// value format.
        /// </summary>
        [DataMember]
        public string TypeKey { get; set; }

        [DataMember]
        public string Header { get; set; }

        /// <summary>
        /// Format of the display name; {0} is the name of the channel or scene.
        /// </summary>
        [DataMember]
        public string NameFormat { get; set; }

        [DataMember]
        public string SubFunction { get; set; }

        [DataMember]
        public string SymbolFileName { get; set; }

        [DataMember]
        public bool UsedInMenu { get; set; }

        [DataMember]
        public bool UsedInFooter { get; set; }

        [DataMember]
        public FunctionType FunctionType { get; set; }

        [DataMember]
        public Dependency ChannelDependency { get; set; }

        [DataMember]
        public Dependency ParameterDependency { get; set; }

        public ControlList ControlList
        {
            get { return _ControlList; }
            set { _ControlList = value; }
        }

        /// <summary>
        /// Set only when a control type lists this function itself; null otherwise.
        /// </summary>
        public ControlTypeSettings Settings
        {
            get { return _Settings; }
            set { _Settings = value; }
        }

        [DataMember]
        public ObservableCollection<DevCommunicationObject> DeviceComObjects { get; private set; }

        [DataMember]
        public ObservableCollection<BCUCommunicationObject> BCUComObjects { get; private set; }

        [DataMember]
        public ObservableCollection<Parameter> Parameters { get; private set; }

        /// <summary>
        /// The parameters are copied, so a clone can take its own values (a scene sets its number
        /// into "SzeneID0"); type, dependencies and communication objects stay shared.
        /// </summary>
        public object Clone()
        {
            Function f = (Function)MemberwiseClone();
            f.DeviceComObjects = new ObservableCollection<DevCommunicationObject>(DeviceComObjects);
            f.BCUComObjects = new ObservableCollection<BCUCommunicationObject>(BCUComObjects);
            f.Parameters = new ObservableCollection<Parameter>();
            foreach (Parameter p in Parameters)
            {
                f.Parameters.Add(new Parameter { Name = p.Name, Value = p.Value });
            }
            return f;
        }

        /// <summary>
        /// Null when no parameter has this name.
        /// </summary>
        public Parameter GetParameter(string name)
        {
            return Parameters.FirstOrDefault(p => p.Name == name);
        }

        /// <summary>
        /// A function can be part of a scene when one of its communication objects is marked for
        /// scenes.
        /// </summary>
        public bool CanBeUsedInScene()
        {
            return DeviceComObjects.Any(o => o.UsedInScene) || BCUComObjects.Any(o => o.UsedInScene);
        }

        /// <summary>
        /// First communication object of this type (for example "ReadComObj"), or null.
        /// </summary>
        public BCUCommunicationObject GetBCUComObject(string comObjectType)
        {
            return BCUComObjects.FirstOrDefault(o => o.ComObjectType == comObjectType);
        }
    }
}
