/*
 * Holds the scheduler defaults, meaning the timeline range and step, the colors, the heating
 * modes, and per-category new-scenario templates and default scenarios, as one lazily created
 * shared instance. The first Instance read tries the XML setup file, then an XML resource embedded
 * in the application, then hard-coded defaults, and writes the file when it is absent. TimeSpan
 * values reach XmlSerializer through string mirror properties, and the timeline fields carry their
 * own defaults for when those elements are absent. Template and default-scenario lookups hand out
 * clones, so callers can edit what they receive without changing the loaded setup. The static
 * SetupFile and DisplayHeatingModes are set from outside because XmlSerializer skips static
 * members.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml.Serialization;
using CTEdit.Properties;

namespace CTEdit.Controls.Scheduler
{
    [Serializable]
    [DataContract]
    public class SchedulerDefaultSetup
    {
        /// <summary>
        /// Cached shared instance, created on the first Instance read and reused afterwards.
        /// </summary>
        private static SchedulerDefaultSetup _Instance;
        [XmlIgnore]
        private TimeSpan _timelineStart = new TimeSpan(8, 0, 0);
        [XmlIgnore]
        private TimeSpan _timelineEnd = new TimeSpan(20, 0, 0);

        private SchedulerDefaultSetup()
        {
            // The collections exist from construction, so GenerateDefaultSetup's collection
            // initializer for Colors adds to this collection; without it that initializer would
            // throw on a null collection.
            this.Colors = new ObservableCollection<ColorSetup>();
            this.Categories = new ObservableCollection<CategorySetup>();
            this.AlternateColors = new ObservableCollection<ColorSetup>();
            this.HeatingModes = new ObservableCollection<HeatingMode>();
        }

        public static SchedulerDefaultSetup Instance
        {
            get
            {
                if (_Instance == null)
                {
                    bool needToGenerateDefaultSetup = false;
                    try
                    {
                        _Instance = SchedulerDefaultSetup.Load();
                        // DisplayHeatingModes is static and never read from the file, so its value
                        // at the first Instance read decides this. A loaded file without heating
                        // modes then gets the four defaults and is marked to be written back with
                        // them.
                        if (_Instance != null && DisplayHeatingModes)
                        {
                            if (_Instance.HeatingModes == null || _Instance.HeatingModes.Count == 0)
                            {
                                _Instance.HeatingModes = SchedulerDefaultSetup.GenerateHeatingModes();
                                needToGenerateDefaultSetup = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A file that fails to parse is reported here, and _Instance stays null
                        // because the assignment above never completed.
                        MessageBox.Show(Resources.SchedulerDefaultSetup_ErrorPrefix + ex.Message);
                    }
                    // Load returns null when the file is missing and throws, shown above, when it
                    // fails to parse; either case falls through to the embedded resource, which is
                    // saved only where no file is there, so a file that fails to parse is kept.
                    if (_Instance == null)
                    {
                        _Instance = SchedulerDefaultSetup.LoadFromResourceFile();
                        if (_Instance == null)
                        {
                            _Instance = SchedulerDefaultSetup.GenerateDefaultSetup();
                        }
                        needToGenerateDefaultSetup = !File.Exists(GetSetupFile());
                    }

                    if (needToGenerateDefaultSetup)
                    {
                        // Save errors are swallowed, so a read-only location still yields a
                        // working in-memory instance, and saving is tried again only if the cached
                        // instance is lost.
                        try
                        {
                            _Instance.Save();
                        }
                        catch
                        {
                        }
                    }
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Ignored by XmlSerializer; XmlTimelineStart below carries the same field.
        /// </summary>
        [XmlIgnore]
        public TimeSpan TimelineStart
        {
            get
            {
                return _timelineStart;
            }
            set
            {
                _timelineStart = value;
            }
        }

        [DataMember]
        [XmlElement("TimelineStart")]
        public string XmlTimelineStart
        {
            // TimeSpan.ToString writes 8 hours as "08:00:00", which TimeSpan.Parse reads back. A
            // malformed string throws during deserialization, and Load rethrows it to Instance.
            get
            {
                return this._timelineStart.ToString();
            }
            set
            {
                _timelineStart = TimeSpan.Parse(value);
            }
        }

        [XmlIgnore]
        public TimeSpan TimelineEnd
        {
            get
            {
                return _timelineEnd;
            }
            set
            {
                _timelineEnd = value;
            }
        }

        /// <summary>
        /// The end of the timeline round-trips as text in the same way, e.g. 23:59:59 as
        /// "23:59:59".
        /// </summary>
        [DataMember]
        [XmlElement("TimelineEnd")]
        public string XmlTimelineEnd
        {
            get
            {
                return this._timelineEnd.ToString();
            }
            set
            {
                _timelineEnd = TimeSpan.Parse(value);
            }
        }

        /// <summary>
        /// Navigation offset on the timeline, in hours according to GenerateDefaultSetup, which
        /// sets it to 1.
        /// </summary>
        [DataMember]
        public int TimelineNavigationStep { get; set; }

        // color used as a select color
        [DataMember]
        public string ColorSelect { get; set; }

        [DataMember]
        // Define the number of color 
        public ObservableCollection<ColorSetup> Colors { get; set; }

        [DataMember]
        // Define the alternate color of a scheduler row
        public ObservableCollection<ColorSetup> AlternateColors { get; set; }

        [DataMember]
        public ObservableCollection<HeatingMode> HeatingModes { get; set; }

        /// <summary>
        /// Static, so XmlSerializer neither reads nor writes it. It gates both the heating-mode
        /// fill-in in Instance and the use of heating-mode values in
        /// CreateTemperatureTemplateScenario.
        /// </summary>
        [DataMember]
        public static Boolean DisplayHeatingModes { get; set; }

        [DataMember]
        public ObservableCollection<CategorySetup> Categories { get; set; }

        /// <summary>
        /// Flattens the default scenarios of every category into a new collection. The scenario
        /// objects themselves are not cloned, unlike in GetDefaultScenariosFromSetupFile.
        /// </summary>
        public ObservableCollection<SchedulerScenario> DefaultScenarios
        {
            get
            {
                ObservableCollection<SchedulerScenario> result = new ObservableCollection<SchedulerScenario>();
                foreach (CategorySetup setup in Categories)
                {
                    foreach (SchedulerScenario scenario in setup.DefaultScenarios)
                    {
                        result.Add(scenario);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Categories are matched by Name with case-sensitive string equality. A match whose
        /// TemplateNewScenario is null is skipped and the search goes on. With no match, or a null
        /// category, a blank scenario carrying the given category (even null) is returned.
        /// </summary>
        public SchedulerScenario GetTemplateFromSetupFile(string category)
        {
            SchedulerScenario template = null;
            if (category != null)
            {
                foreach (CategorySetup setup in Categories)
                {
                    if (category.Equals(setup.Name))
                    {
                        SchedulerScenario scenario = setup.TemplateNewScenario;
                        if (scenario != null)
                        {
                            template = (SchedulerScenario)scenario.Clone();
                            break;
                        }
                    }
                }
            }

            if (template == null)
            {
                template = new SchedulerScenario();
                template.Category = category;
            }
            return template;
        }

        /// <summary>
        /// Clones every default of the first matching category that has a non-null list. With no
        /// such category, or a null category, an empty collection comes back instead of null.
        /// </summary>
        public ObservableCollection<SchedulerScenario> GetDefaultScenariosFromSetupFile(string category)
        {
            ObservableCollection<SchedulerScenario> result = new ObservableCollection<SchedulerScenario>();
            if (category != null)
            {
                foreach (CategorySetup setup in Categories)
                {
                    if (category.Equals(setup.Name))
                    {
                        ObservableCollection<SchedulerScenario> defaults = setup.DefaultScenarios;
                        if (defaults != null)
                        {
                            foreach (SchedulerScenario scenario in defaults)
                            {
                                result.Add((SchedulerScenario)scenario.Clone());
                            }
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Last-resort setup when neither the file nor the embedded resource yields one. Categories
        /// stays empty, so every template lookup falls back to a blank scenario and every
        /// default-scenario lookup returns an empty list.
        /// </summary>
        private static SchedulerDefaultSetup GenerateDefaultSetup()
        {
            SchedulerDefaultSetup setup = new SchedulerDefaultSetup
            {
                // define default select color
                ColorSelect = Resources.SchedulerDefaultSetup_DefaultColor,
                // define a default color of cell
                Colors =
                {
                    new ColorSetup(Resources.SchedulerDefaultSetup_Color1, -40),
                    new ColorSetup(Resources.SchedulerDefaultSetup_Color2, 0),
                    new ColorSetup(Resources.SchedulerDefaultSetup_Color3, 20),
                    new ColorSetup(Resources.SchedulerDefaultSetup_Color4, 40),
                },
                // define a default alternate color despend on current day
                AlternateColors = GenerateAlternateColors(),
                // define a default heating modes
                HeatingModes = GenerateHeatingModes(),
                // define a default timeline
                TimelineStart = new TimeSpan(0, 0, 0),
                TimelineEnd = new TimeSpan(23, 59, 59),
                // define a default offset for navigation on timeline (hours)
                TimelineNavigationStep = 1
            };
            return setup;
        }

        /// <summary>
        /// Four modes in this order with values 21, 17, 15 and 12.
        /// CreateTemperatureTemplateScenario takes the first three by position.
        /// </summary>
        internal static ObservableCollection<HeatingMode> GenerateHeatingModes()
        {
            ObservableCollection<HeatingMode> result = new ObservableCollection<HeatingMode>()
            {
                new HeatingMode(Resources.SchedulerDefaultSetup_HeatingModeComfortName, 21f),
                new HeatingMode(Resources.SchedulerDefaultSetup_HeatingModeStandbyName, 17f),
                new HeatingMode(Resources.SchedulerDefaultSetup_HeatingModeEconomyName, 15f),
                new HeatingMode(Resources.SchedulerDefaultSetup_HeatingModeBuildingProtectionName, 12f)
            };
            return result;
        }

        /// <summary>
        /// Nine alternate colors, grouped in threes by the second argument: 0, 0, 0, then 1, 1, 1,
        /// then 2, 2, 2.
        /// </summary>
        internal static ObservableCollection<ColorSetup> GenerateAlternateColors()
        {
            ObservableCollection<ColorSetup> result = new ObservableCollection<ColorSetup>()
            {
                new ColorSetup(Resources.SchedulerDefaultSetup_AlternateColor1, 0f),
                new ColorSetup(Resources.SchedulerDefaultSetup_AlternateColor2, 0f),
                new ColorSetup(Resources.SchedulerDefaultSetup_AlternateColor3, 0f),
                new ColorSetup(Resources.SchedulerDefaultSetup_AlternateColor4, 1f),
                new ColorSetup(Resources.SchedulerDefaultSetup_AlternateColor5, 1f),
                new ColorSetup(Resources.SchedulerDefaultSetup_AlternateColor6, 1f),
                new ColorSetup(Resources.SchedulerDefaultSetup_AlternateColor7, 2f),
                new ColorSetup(Resources.SchedulerDefaultSetup_AlternateColor8, 2f),
                new ColorSetup(Resources.SchedulerDefaultSetup_AlternateColor9, 2f)
            };
            return result;
        }

        /// <summary>
        /// Builds three intervals covering 0:00 to 8:00, 8:00 to 16:00 and 16:00 to 23:59:59, with
        /// no active weekday and Presence false. The values 19, 17 and 22 apply unless
        /// DisplayHeatingModes is on; then heating modes 0 to 2 replace them as far as they exist,
        /// giving 21, 17 and 15 with the generated defaults. Reading Instance here can trigger the
        /// whole first-load sequence.
        /// </summary>
        public static SchedulerScenario CreateTemperatureTemplateScenario(string category)
        {
            SchedulerScenario template = new SchedulerScenario();
            template.Category = category;

            float comfort = 19f;
            float eco = 17f;
            float frost = 22f;
            var heatingModes = SchedulerDefaultSetup.Instance.HeatingModes;
            if (DisplayHeatingModes && heatingModes != null)
            {
                if (heatingModes.Count > 0)
                {
                    comfort = heatingModes[0].Value;
                }
                if (heatingModes.Count > 1)
                {
                    eco = heatingModes[1].Value;
                }
                if (heatingModes.Count > 2)
                {
                    frost = heatingModes[2].Value;
                }
            }

            var first = new SchedulerInterval(new TimeSpan(0, 0, 0), new TimeSpan(8, 0, 0), new Temperature(comfort));
            var second = new SchedulerInterval(new TimeSpan(8, 0, 0), new TimeSpan(16, 0, 0), new Temperature(eco));
            var third = new SchedulerInterval(new TimeSpan(16, 0, 0), new TimeSpan(23, 59, 59), new Temperature(frost));

            template.AddInterval(first);
            template.AddInterval(second);
            template.AddInterval(third);

            template.Presence = false;

            var period = new SchedulerPeriod();
            period.MondayActive = false;
            period.TuesdayActive = false;
            period.WednesdayActive = false;
            period.ThursdayActive = false;
            period.FridayActive = false;
            period.SaturdayActive = false;
            period.SundayActive = false;

            template.Period = period;

            return template;
        }

        /// <summary>
        /// Returns two scenarios: the template with Presence set to true, and a clone of it active
        /// on Saturday and Sunday only. The clone's intervals are replaced by fixed values 20, 25
        /// and 50 that ignore the heating modes.
        /// </summary>
        public static ObservableCollection<SchedulerScenario> CreateTemperatureDefaultScenarious(string category)
        {
            ObservableCollection<SchedulerScenario> scenarios = new ObservableCollection<SchedulerScenario>();

            SchedulerScenario normalScenario = CreateTemperatureTemplateScenario(category);
            normalScenario.Presence = true;
            scenarios.Add(normalScenario);

            SchedulerScenario secondScenario = (SchedulerScenario)normalScenario.Clone();
            secondScenario.Period.ResetPeriod();
            secondScenario.Period.SaturdayActive = true;
            secondScenario.Period.SundayActive = true;
            secondScenario.Intervals.Clear();

            var second = new SchedulerInterval(new TimeSpan(0, 0, 0), new TimeSpan(8, 0, 0), new Temperature(20));
            secondScenario.AddInterval(second);
            second = new SchedulerInterval(new TimeSpan(8, 0, 0), new TimeSpan(16, 0, 0), new Temperature(25));
            secondScenario.AddInterval(second);
            second = new SchedulerInterval(new TimeSpan(16, 0, 0), new TimeSpan(23, 59, 59), new Temperature(50));
            secondScenario.AddInterval(second);

            scenarios.Add(secondScenario);
            return scenarios;
        }

        /// <summary>
        /// Static and skipped by XmlSerializer. It only takes effect if it is set before the first
        /// Instance read, because later reads return the cached instance.
        /// </summary>
        [DataMember]
        // Setup filename used for which setup file to read
        public static string SetupFile { get; set; }

        /// <summary>
        /// Returns SetupFile when it is non-empty; otherwise it uses SchedulerConfig.xml in the
        /// folder of the assembly holding this type.
        /// </summary>
        private static String GetSetupFile()
        {
            string setupFile = null;
            if (!string.IsNullOrEmpty(SetupFile))
            {
                setupFile = SetupFile;
            }
            else
            {
                string assemblyFolder = Path.GetDirectoryName(Assembly.GetAssembly(typeof(SchedulerDefaultSetup)).Location);

                setupFile = assemblyFolder + "\\SchedulerConfig.xml";
            }
            return setupFile;
        }

        private static SchedulerDefaultSetup LoadFromResourceFile()
        {
            SchedulerDefaultSetup schedulerDefaultSetup = null;

            // The pack URI names the assembly only, so it resolves for any version of the build.
            System.Windows.Resources.StreamResourceInfo resourceInfo = Application.GetResourceStream(new Uri("pack://application:,,,/CTEdit2;component/Controls/Scheduler/SchedulerConfig.xml", UriKind.RelativeOrAbsolute));
            if (resourceInfo != null)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SchedulerDefaultSetup));
                    TextReader reader = new StreamReader(resourceInfo.Stream);
                    // Unlike Load, errors here are not caught by Instance, so a bad resource makes
                    // the Instance getter throw and leaves _Instance null for the next read.
                    schedulerDefaultSetup = (SchedulerDefaultSetup)serializer.Deserialize(reader);
                    reader.Close();
                }
                catch (Exception)
                {
                    throw;
                }
            }
            return schedulerDefaultSetup;
        }

        private static SchedulerDefaultSetup Load()
        {
            SchedulerDefaultSetup schedulerDefaultSetup = null;

            string setupFile = GetSetupFile();
            //is setup file defined and exists
            if (!File.Exists(setupFile))
            {
                return schedulerDefaultSetup;
            }

            // The reader is closed in the finally block even when parsing fails; a parse failure
            // is passed on to Instance, which shows it.
            StreamReader streamReader = new StreamReader(setupFile);
            if (streamReader != null)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SchedulerDefaultSetup));
                    schedulerDefaultSetup = (SchedulerDefaultSetup)serializer.Deserialize(streamReader);
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    streamReader.Close();
                }
            }
            return schedulerDefaultSetup;
        }

        private void Save()
        {
            // StreamWriter creates the file or overwrites an existing one with the full serialized
            // setup.
            string setupFile = GetSetupFile();
            if (!string.IsNullOrEmpty(setupFile))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SchedulerDefaultSetup));
                TextWriter writer = new StreamWriter(setupFile);
                serializer.Serialize(writer, this);

                writer.Close();
            }
        }
    }
}
