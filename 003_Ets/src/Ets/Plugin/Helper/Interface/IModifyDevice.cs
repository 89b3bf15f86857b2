using System.IO;
using Ets.Plugin.Helper.ETS;

namespace Ets.Plugin.Helper.Interface
{
    /// <summary>
    /// Stelle eine Schnitstelle zum verändern eines Gerätes
    /// bereit.
    /// </summary>
    public interface IModifyDevice
    {
		/// <summary>
        /// 13.09.2012
        /// </summary>
        void ReadVisibleCommunicationObjects();

        /// <summary>
        /// 18.07.2011
        /// </summary>
        CommunicationObject GetCommunicationObject(string key);
        /// <summary>
        /// 18.07.2011
        /// </summary>
        void SetCommunicationObject(CommunicationObject commObj);

        /// <summary>
        /// Bewirkt das der Änderung ans COM-Interface von easy zürck gegeben wird
        /// und die Änderungen an das EtsDevice weiter gibt.
        /// </summary>
        /// <remarks>
        /// 22.04.2013
        /// </remarks>
        bool CommunicationObjectConfigurationChanged { get; }

        /// <summary>
        /// Gibt zurück, ob die Konfiguration im EIB Device gespeichert wurde.
        /// </summary>
        bool ConfigurationSaved { get; }

        /// <summary>
        /// Read and written through this contract. Its meaning is up to the implementing class.
        /// </summary>
        GroupAddress CreateGroupAddresses { get; set; }

        /// <summary>
        /// Resets the implementation's state. What gets cleared is up to the implementing class.
        /// </summary>
        void Clear();

        /// <summary>
        /// Bsp.: Setzen des Parameterwertes vom PlugIn an das easyETS Engine
        /// </summary>
        void SetParameterValue(string id, object value);
        /// <summary>
        /// Bsp.: Setzen des Parameterwertes vom easyETS Engine an das PlugIn
        /// </summary>
        void SetInitialParameterValue(string id, object value);

        /// <summary>
        /// Eigene Datenverwaltung
        /// </summary>
        Stream UserData { get; }

        /// <summary>
        /// Description text of the device, both readable and settable by the plug-in.
        /// </summary>
        string EtsDeviceDescription { get; set; }
    }
}
