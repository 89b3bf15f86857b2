using System;

namespace IconConverter
{
    /// <summary>
    /// Die verschiedenen Versionen des Tools
    /// </summary>
    public enum Version
    {
        /// <summary>
        /// Ursprungsversion
        /// </summary>
        Valavier = 0,
        /// <summary>
        /// aktuelle Version
        /// </summary>
        Current = 1
    }

    /// <summary>
    /// Die Bin-File Typen
    /// </summary>
    public enum BinFileType : byte
    {
        /// <summary>
        /// nicht unterstützerter Typ
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Menüstruktur
        /// </summary>
        Menu = 1,

        /// <summary>
        /// Schriftart Typ 1
        /// </summary>
        Font1 = 2,

        /// <summary>
        /// Schriftart Typ 2
        /// </summary>
        Font2 = 3,

        /// <summary>
        /// Schriftart Typ 3
        /// </summary>
        Font3 = 4,

        /// <summary>
        /// Text
        /// </summary>
        Text = 5,

        /// <summary>
        /// Kommunikationsobjekte
        /// </summary>
        ComObjects = 6,

        /// <summary>
        /// Szenen
        /// </summary>
        Szenarios = 7,

        /// <summary>
        /// globale Daten
        /// </summary>
        GlobalData = 8,

        /// <summary>
        /// Kanäle
        /// </summary>
        Channel = 9,

        /// <summary>
        /// Zeitschaltungen
        /// </summary>
        Timmings = 10,

        /// <summary>
        /// Alarme
        /// </summary>
        Alarms = 11,

        /// <summary>
        /// Grafik
        /// </summary>
        Bitmaps = 12

    }

    /// <summary>
    /// Die Version der Binary-Generierung
    /// </summary>
    public enum BinFileVersion : byte
    {
        /// <summary>
        /// nicht unterstützte Version
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// aktuelle Version
        /// </summary>
        First = 1
    }

    /// <summary>
    /// Die Version für die Firmware-Datei
    /// </summary>
    public enum FirmwareFileVersion : byte
    {
        /// <summary>
        /// nicht unterstützer Version
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// aktuelle Version
        /// </summary>
        First = 1
    }

    /// <summary>
    /// Die Version der Konfiguration
    /// </summary>
    public enum DeviceFamily : byte
    {
        /// <summary>
        /// nicht unterstütze Version
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// aktuelle Version
        /// </summary>
        RoomControllerBasic = 1
    }

    /// <summary>
    /// Die IDs der Funktionen
    /// </summary>
    public enum FunctionIDs
    {
        /// <summary>
        /// Gehe nichts
        /// </summary>
        Nothing = 0,

        /// <summary>
        /// Schalte die Jalousie in die aktuelle Einstellung
        /// </summary>
        SwitchLayer = 1,

        /// <summary>
        /// Schalte die Jalousie in die letzte Einstellung
        /// </summary>
        LastLayer = 2,

        /// <summary>
        /// Steuere den Dimmer
        /// </summary>
        ControllDimmer = 3,

        /// <summary>
        /// Schalte das Licht
        /// </summary>
        SwitchLight = 4,

        /// <summary>
        /// Zeige die Uhrzeit an
        /// </summary>
        Clock = 5,

        /// <summary>
        /// Zeige die Temperatur
        /// </summary>
        Temperature = 6,

        /// <summary>
        /// Zeige die Helligkeit
        /// </summary>
        Brightness = 7,

        /// <summary>
        /// Schreibe die Szene auf den Bus
        /// </summary>
        WriteSzenarioToBus = 8,

        /// <summary>
        /// Speicher die Szene
        /// </summary>
        SaveSzenario = 9,

        /// <summary>
        /// Öffne die Jalousie bzw. Stellung der Lamellen
        /// </summary>
        OpenShutterOrLamelle = 10,

        /// <summary>
        /// Stoppe die Jalousie und die Lamellen
        /// </summary>
        StopShutterAndLamelle = 11,

        /// <summary>
        /// Schließe die Jalousie bzw. Stellung der Lamellen
        /// </summary>
        CloseShutterOrLamelle = 12,

        /// <summary>
        /// Schalte alle Lichter im Raum aus
        /// </summary>
        AllOff = 13,

        /// <summary>
        /// Gebe alle Werte des Wetters weiter
        /// </summary>
        Weather = 14,

        /// <summary>
        /// Schalte alle Lichter im Raum ein
        /// </summary>
        AllOn = 15,

        /// <summary>
        /// Steuere die Jalousie
        /// </summary>
        ControllShutter = 16,

        /// <summary>
        /// Steuere die Lamellen
        /// </summary>
        ControllLamelle = 17,

        /// <summary>
        /// Verlinke funkbasierte Kanal
        /// </summary>
        LinkWirelessChannel = 18,

        /// <summary>
        /// Unlinke funkbasierte Kanäle
        /// </summary>
        UnlinkWirelessChannel = 19,

        /// <summary>
        /// Resetet den funkbasierten Kanal
        /// </summary>
        ResetWirelessChannel = 20,

        /// <summary>
        /// Steuere die Heizung
        /// </summary>
        ControlHeater = 21,

        /// <summary>
        /// Schalte den Heizungsmodus um
        /// </summary>
        SwitchHeaterMode = 22,

        /// <summary>
        /// Schaltet den Modus der Jalousienzeitschaltung um
        /// </summary>
        SwitchJalousieTimingMode = 23,

        /// <summary>
        /// Schaltet den Modus der Szenenlichtzeitschaltung um
        /// </summary>
        SwitchSzenarioLightTimingMode = 24,

        /// <summary>
        /// Zeigt den Status der Heizung an
        /// </summary>
        HeaterStatus = 25,

        /// <summary>
        /// Zeige COM-Obj-Abhängigen Status
        /// </summary>
        ComObjDependentStatus = 26,

        /// <summary>
        /// Zeige Störmeldung
        /// </summary>
        AlarmValue = 27,

        /// <summary>
        /// Quittiere Störmeldung
        /// </summary>
        AlarmAcknowledge = 28,

        /// <summary>
        /// Zeigt Störmeldungssymbol an
        /// </summary>
        DisplayAlarmSymbol = 29,

        /// <summary>
        /// Wechsel in Störmeldungs-Detail
        /// </summary>
        SwitchToAlarmDetail = 30,

        /// <summary>
        /// Stoerung Zeitstempel
        /// </summary>
        AlarmTimestampFunction = 31,

        /// <summary>
        /// Sende Festen Wert
        /// </summary>
        SendFixedValue = 32,

        /// <summary>
        /// Sende Variablen-Wert
        /// </summary>
        SendVariableValue = 33,

        /// <summary>
        /// Zwangssteuerung 1x2Bit
        /// </summary>
        ForcibleControl1x2Bit = 34,

        /// <summary>
        /// Zwangssteuerung 2x1Bit
        /// </summary>
        ForcibleControl2x1Bit = 35,

        /// <summary>
        /// Meldungswert
        /// </summary>
        MessageValue = 36,

        /// <summary>
        /// Zeige Alarmtext
        /// </summary>
        DisplayAlarmText = 37,

        /// <summary>
        /// Setze Comfort-Erweiterung
        /// </summary>
        SetComfortExtension = 38,

        /// <summary>
        /// Steuere Lumi
        /// </summary>
        ControllLumi = 39,

        /// <summary>
        /// Aktivieren Putzmodus
        /// </summary>
        ActivatePutzMode = 40,

        /// <summary>
        /// Zeige Status Stellung Jalousie
        /// </summary>
        StatusShutterPosition = 41,

        /// <summary>
        /// Position Jalousie bzw. Lamellen
        /// </summary>
        PositionShutterOrLamelle = 42,

        /// <summary>
        /// Wechsel in Meldungs-Detail-Bereich
        /// </summary>
        SwitchToMessageDetail = 43,

        /// <summary>
        /// Ebene nächste
        /// </summary>
        NextLayer = 44,

        /// <summary>
        /// Ebene vorherige
        /// </summary>
        PreviousLayer = 45,

        /// <summary>
        /// Schalte Lüftungsmodus um
        /// </summary>
        SwitchLuefterMode = 46,

        /// <summary>
        /// Zeigt das Datum
        /// </summary>
        ShowDate = 47,

        /// <summary>
        /// wechselt in die Heizungsmodus-Details
        /// </summary>
        GotoHeatingModeDetail = 48,

        /// <summary>
        /// Letzte Sprache, eine Nummer
        /// </summary>
        SwitchLanguage = 49,

        /// <summary>
        /// Audio-Steuerung
        /// </summary>
        AudioControl = 50,

        /// <summary>
        /// Audio-Steuerung Lautstärke
        /// </summary>
        AudioControlVolume = 51,

        /// <summary>
        /// Aktueller Soll-Temperatur
        /// </summary>
        CurrentTargetTemperature = 52,

        /// <summary>
        /// Alarm Text der Position 1
        /// </summary>
        DisplayAlarmText1 = 53

    }

    /// <summary>
    /// HeizungsModi
    /// </summary>
    public enum HeaterModes
    {
        /// <summary>
        /// automatischer Modus
        /// </summary>
        Automatic = 0,

        /// <summary>
        /// Komfortmodus
        /// </summary>
        Komfort = 1,

        /// <summary>
        /// Prekomfortmodus
        /// </summary>
        PreKomfort = 2,

        /// <summary>
        /// Energiesparmodus
        /// </summary>
        Energiespar = 3,

        /// <summary>
        /// Schutzbetriebmodus
        /// </summary>
        Schutzbetrieb = 4
    }

    /// <summary>
    /// Die Geräte-Typen
    /// </summary>
    [Flags]
    public enum DeviceType : ushort
    {

        /// <summary>
        /// nicht unterstütztes Gerät
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// Diese Basic-Gerät
        /// </summary>
        SiemensBasic = 0x08,

        /// <summary>
        /// Diese Komfort-Gerät
        /// </summary>
        SiemensComfort = 0x10,

        /// <summary>
        /// Diese Komfort-Gerät mit Funk
        /// </summary>
        SiemensRF = 0x20,

        /// <summary>
        /// Das Touch-Panel, für das der Editor Projekte erstellt
        /// </summary>
        SelsatiaF1 = 0x40,

        /// <summary>
        /// Alle Geräte
        /// </summary>
        All = 0xffff
    }

    /// <summary>
    /// Die Störmelde-Detail-Modi
    /// </summary>
    public enum AlarmSendOnModes
    {
        /// <summary>
        /// Sende nur bei Quittierung
        /// </summary>
        Quittierung = 0,

        /// <summary>
        /// Sende bei Alarmauslösung
        /// </summary>
        BeiAlarmausloesung = 1,

        /// <summary>
        /// Beider Alarmauslösung und bei Alarmtextausgabe
        /// </summary>
        BeiAlarmausloesungMitAlarmtext = 2
    }

    /// <summary>
    /// Ausführungsbedingung der Störmeldung
    /// </summary>
    public enum AlarmTriggerWhenModes
    {
        /// <summary>
        /// Nur beim ersten Alarm
        /// </summary>
        NurBeimErstenAlarm = 0,

        /// <summary>
        /// Bei jedem Alarm
        /// </summary>
        BeiJedemAlarm = 1,
    }

    /// <summary>
    /// Modi der Alarmtonauslösung
    /// </summary>
    public enum AlarmBehaviour
    {
        /// <summary>
        /// ohne Alarmton
        /// </summary>
        OhneAlarmton = 0,

        /// <summary>
        /// Alarmton (einmaltig)
        /// </summary>
        AlarmtonEinmalig = 1,

        /// <summary>
        /// Alarmton (dauerhaft wiederholt)
        /// </summary>
        AlarmtonDauerhaftWiederholt = 2
    }

    /// <summary>
    /// Die verschiedenen Alarm-Modi der LEDs
    /// </summary>
    public enum AlarmLEDAlarmModes
    {
        /// <summary>
        /// Aktion Aus
        /// </summary>
        Aus = 0,

        /// <summary>
        /// Dauerhaft Rot
        /// </summary>
        DauerhaftRot = 1,

        /// <summary>
        /// Blinkend Rot
        /// </summary>
        BlinkendRot = 2

    }

    /// <summary>
    /// Die verschiedenen Modi der LEDs
    /// </summary>
    public enum AlarmLEDMessageModes
    {
        /// <summary>
        /// Aktion Aus
        /// </summary>
        Aus = 0,

        /// <summary>
        /// Dauerhaft Gelb
        /// </summary>
        DauerhaftGelb = 1,

        /// <summary>
        /// Blinkend Gelb
        /// </summary>
        BlinkendGelb = 2
    }

    /// <summary>
    /// WirelessFunctions
    /// </summary>
    public enum WirelessFunctions
    {
        /// <summary>
        /// Schreiben auf funkbasiertes Kommunikationsobjekt
        /// </summary>
        ComObj = 1,
        /// <summary>
        /// Szene abspielen
        /// </summary>
        Szene = 2
    }

    /// <summary>
    /// Modi der Funktion
    /// </summary>
    public enum AlarmTypModes
    {
        /// <summary>
        /// Ein Bit
        /// </summary>
        OneBit = 0,

        /// <summary>
        /// Ein Byte (Prozent)
        /// </summary>
        OneByteInPercent = 1,

        /// <summary>
        /// Ein Byte (vorzeichenlos)
        /// </summary>
        OneByteCountUnsigned = 2,

        /// <summary>
        /// Ein Byte (vorzeichenbehaftet)
        /// </summary>
        OneByteCountSigned = 3,

        /// <summary>
        /// Wert im Gleitpunktformat (Zwei Byte)
        /// </summary>
        TwoByteFloatingPoint = 4,

        /// <summary>
        /// Zwei Byte (vorzeichenlos)
        /// </summary>
        TwoByteCountUnsigned = 5,

        /// <summary>
        /// Zwei Byte (vorzeichenbehaftet)
        /// </summary>
        TwoByteCountSigned = 6,

        /// <summary>
        /// Wert im Gleitpunktformat (Vier Byte)
        /// </summary>
        FourByteFloatingPoint = 7,

        /// <summary>
        /// Vier Byte (vorzeichenlos)
        /// </summary>
        FourByteCountUnsigned = 8,

        /// <summary>
        /// Vier Byte (vorzeichenbehaftet)
        /// </summary>
        FourByteCountSigned = 9,

        /// <summary>
        /// Anzeigefunktion
        /// </summary>
        DisplayFunction = 10

    }

    /// <summary>
    /// Kommunikationsobjekt-Flag
    /// </summary>
    [Flags]
    public enum ComObjectFlags
    {
        /// <summary>
        /// normales Ereignis
        /// </summary>
        Default = 0x00,

        /// <summary>
        /// emuliertes Ereignis
        /// </summary>
        IsEmulated = 0x01,

        /// <summary>
        /// COMOBJ-EREIGNIS-FLAG_NICHT_UPDATEN: aktualisieren?
        /// </summary>
        IsUpdateNeeded = 0x02,

        /// <summary>
        /// COMOBJ-EREIGNIS-UMSCHALT-LESEN-FLAG
        /// </summary>
        IsSwitchReadComObj = 0x04
    }

    /// <summary>
    /// Die verschiedenen Controltypen
    /// </summary>
    public enum ControlType
    {
        /// <summary>
        /// Taste
        /// </summary>
        Button = 1,

        /// <summary>
        /// Fortschrittsbalken-Taste (horizontal)
        /// </summary>
        ProgressButton = 2,

        /// <summary>
        /// Statischer Text
        /// </summary>
        StaticText = 3,

        /// <summary>
        /// Dynamischer Text
        /// </summary>
        DynamicText = 4,

        /// <summary>
        /// Fortschrittsbalken-Taste - folgend dem verbundenen Objekt (horizontal)
        /// </summary>
        ProgressButton2 = 5,

        /// <summary>
        /// Listensteuerung
        /// </summary>
        ListControl = 6,

        /// <summary>
        /// Zahlensteuerung
        /// </summary>
        NumberControl = 7,

        /// <summary>
        /// PictureTextListe
        /// </summary>
        PictureTextList = 8,

        /// <summary>
        /// Taste mit Status
        /// </summary>
        ButtonWithStatus = 9,

        /// <summary>
        /// Fortschrittsbalken-Taste vertikal
        /// </summary>
        VerticalProgressButton = 10,

        /// <summary>
        /// Vertikale Schieberegler Taste
        /// </summary>
        VerticalSliderButton = 11

    }

    /// <summary>
    /// Kommunikationsobjekt Typen
    /// </summary>
    public enum MainDataType
    {
        /// <summary>
        /// Noch nicht setzt
        /// </summary>
        dataType_not_set = -1,

        /// <summary>
        /// Ein Bit
        /// </summary>
        dataType_1_bit = 1,

        /// <summary>
        /// Ein Bit gesteuert
        /// </summary>
        dataType_1_bit_controlled = 2,

        /// <summary>
        /// Drei Bit gesteuert
        /// </summary>
        dataType_3_bit_controlled = 3,

        /// <summary>
        /// Zeichen (ASCII-Kode, 8 Bit)
        /// </summary>
        dataType_Character = 4,

        /// <summary>
        /// Acht Bit vorzeichenlos
        /// </summary>
        dataType_8_bit_unsigned = 5,

        /// <summary>
        /// Acht Bit abzüglich des Vorzeichens
        /// </summary>
        dataType_8_bit_signed = 6,

        /// <summary>
        /// Zwei Bytes unsigned
        /// </summary>
        dataType_2_byte_unsigned = 7,

        /// <summary>
        /// Zwei Bytes signed
        /// </summary>
        dataType_2_byte_signed = 8,

        /// <summary>
        /// Zwei Bytes im Gleitpunktformat
        /// </summary>
        dataType_2_byte_float = 9,

        /// <summary>
        /// Zeitliche Funktionalität für 1. Zueordnung zu KO (3. Byte + 0xE1)
        /// </summary>
        dataType_Time = 10,

        /// <summary>
        /// Zeitliche Funktionalität für 2. Zueordnung zu KO (3. Byte + 0xE2))
        /// </summary>
        dataType_Date = 11,

        /// <summary>
        /// Vier Byte unsigned
        /// </summary>
        dataType_4_byte_unsigned = 12,

        /// <summary>
        /// Vier Byte signed
        /// </summary>
        dataType_4_byte_signed = 13,

        /// <summary>
        /// Vier Byte im Gleitpunktformat
        /// </summary>
        dataType_4_byte_float = 14,

        /// <summary>
        /// Zeitabhängige Funktionalität für 3. Zuordnung zu KO (3. Byte + 0xE3)
        /// </summary>
        dataType_Entrance_access = 15,

        /// <summary>
        /// Zeichenkette 
        /// </summary>
        dataType_Character_string = 16,

        /// <summary>
        /// Byte-Kette
        /// </summary>
        dataType_Byte_array = 1111
    }

    /// <summary>
    /// Zeitschaltungs-Modi
    /// </summary>
    public enum TimeSwitchModes
    {
        /// <summary>
        /// Heizungszeitschaltung
        /// </summary>
        HeaterTimeSwitch = 2,

        /// <summary>
        /// Szene Licht Zeitschaltung
        /// </summary>
        SzeneLightTimeSwitch = 4,

        /// <summary>
        /// Jalousien-Zeitschaltung
        /// </summary>
        ShutterTimeSwitch = 6,

        /// <summary>
        /// Heizungszeitschaltung abwesend
        /// </summary>
        HeaterTimeSwitchAbsent = 3,

        /// <summary>
        /// Szene Licht Zeitschaltung abwesend
        /// </summary>
        SzeneLightTimeSwitchAbesent = 5,

        /// <summary>
        /// Jalousien-Zeitschaltung abwesend
        /// </summary>
        ShutterTimeSwitchAbsent = 7,

        /// <summary>
        /// Kanal Zeitschaltung
        /// </summary>
        ChannelTimeSwitch = 8
    }

    /// <summary>
    /// Zugriff-Levels
    /// </summary>
    public enum AccessLevel
    {

        /// <summary>
        /// Benutzer Modus
        /// </summary>
        User = 1,

        /// <summary>
        /// Administrator Modus
        /// </summary>
        Admin = 2
    }

    /// <summary>
    /// IBal convertierung Konwersierung Typ
    /// </summary>
    public enum ConversionType
    {
        /// <summary>
        /// nicht setzen
        /// </summary>
        dataType_not_set = 0,

        /// <summary>
        /// ein Bit
        /// </summary>
        dataType_1_bit = 1,

        /// <summary>
        /// zwei Bit gesteuert
        /// </summary>
        dataType_2_bit_controlled = 2,

        /// <summary>
        /// drei Bit gesteuert
        /// </summary>
        dataType_3_bit_controlled = 3,

        /// <summary>
        /// acht Bit im Prozent
        /// </summary>
        dataType_8_bit_percentage = 4,

        /// <summary>
        /// acht Bit vorzeichenlos
        /// </summary>
        dataType_8_bit_unsigned = 5,

        /// <summary>
        /// acht Bit vorzeichenbehaftet
        /// </summary>
        dataType_8_bit_signed = 6,

        /// <summary>
        /// zwei Bytes vorzeichenlos
        /// </summary>
        dataType_2_byte_unsigned = 7,

        /// <summary>
        /// zwei Bytes vorzeichenbehaftet
        /// </summary>
        dataType_2_byte_signed = 8,

        /// <summary>
        /// zwei Bytes Gleitpunktformat
        /// </summary>
        dataType_2_byte_float = 9,

        /// <summary>
        /// vier Bytes vorzeichenlos
        /// </summary>
        dataType_4_byte_unsigned = 10,

        /// <summary>
        /// vier Bytes vorzeichenbehaftet
        /// </summary>
        dataType_4_byte_signed = 11,

        /// <summary>
        /// vier Bytes Gleitpunktformat
        /// </summary>
        dataType_4_byte_float = 12,

        /// <summary>
        /// Zeit-Wert
        /// </summary>
        dataType_Time = 13,

        /// <summary>
        /// Datums-Wert
        /// </summary>
        dataType_Date = 14,

        /// <summary>
        /// Zeichen-Wert
        /// </summary>
        dataType_Character = 15,

        /// <summary>
        /// Zeichenketten-Wert
        /// </summary>
        dataType_Character_string = 16,

        /// <summary>
        /// Byteketten-Wert
        /// </summary>
        dataType_Byte_array = 17
    }
}
