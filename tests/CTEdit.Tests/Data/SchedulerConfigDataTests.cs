#if CTEDIT2
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CTEdit.Controls.Scheduler;
using Xunit;

namespace CTEdit.Tests.Data
{
    /// <summary>
    /// The shipped SchedulerConfig.xml, taken from the editor assembly's WPF resources, read by
    /// SchedulerDefaultSetup's own file reader (Load, used by Instance for SetupFile). Instance itself
    /// holds a WPF message box and its resource fallback goes through WPF, so the test calls Load.
    /// </summary>
    public class SchedulerConfigDataTests : IDisposable
    {
        private readonly string mFile = Path.Combine(Path.GetTempPath(), "SchedulerConfig-" + Guid.NewGuid().ToString("N") + ".xml");

        public void Dispose()
        {
            SchedulerDefaultSetup.SetupFile = null;
            File.Delete(mFile);
        }

        [Fact]
        public void ShippedSetup_GivesTimelineColoursAndEveryCategorysScenarios()
        {
            using (Stream resource = LibraryDataTests.WpfResource("controls/scheduler/schedulerconfig.xml"))
            using (FileStream file = File.Create(mFile))
            {
                resource.CopyTo(file);
            }
            SchedulerDefaultSetup.SetupFile = mFile;
            MethodInfo load = typeof(SchedulerDefaultSetup).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Static);
            SchedulerDefaultSetup setup = (SchedulerDefaultSetup)load.Invoke(null, null);

            Assert.NotNull(setup);
            Assert.Equal(TimeSpan.Zero, setup.TimelineStart);
            Assert.Equal(new TimeSpan(23, 59, 59), setup.TimelineEnd);
            Assert.Equal(1, setup.TimelineNavigationStep);
            Assert.Equal(new[] { -40f, 0f, 20f, 40f }, setup.Colors.Select(c => c.Value).ToArray());
            Assert.Equal(9, setup.AlternateColors.Count);
            Assert.Empty(setup.HeatingModes);
            Assert.Equal(new[] { "Heating", "Scene", "Channel" }, setup.Categories.Select(c => c.Name).ToArray());
            // Every category has a list, so the flattened defaults can be built.
            Assert.Equal(2, setup.DefaultScenarios.Count);

            var heating = setup.GetDefaultScenariosFromSetupFile("Heating");
            Assert.True(heating[0].Presence && heating[0].Period.FridayActive && !heating[0].Period.SaturdayActive);
            Assert.True(heating[1].Period.SundayActive && !heating[1].Period.MondayActive);
            Assert.NotSame(setup.Categories[0].DefaultScenarios[0], heating[0]);
            Assert.Empty(setup.GetDefaultScenariosFromSetupFile("Scene"));

            SchedulerScenario template = setup.GetTemplateFromSetupFile("Channel");
            Assert.Equal("Channel", template.Category);
            Assert.Empty(template.Intervals);
            Assert.NotSame(setup.Categories[2].TemplateNewScenario, template);

            // A file cut short does not deserialize: Load passes the error on for Instance to show.
            File.WriteAllText(mFile, File.ReadAllText(mFile).Substring(0, 300));
            Assert.IsType<InvalidOperationException>(Assert.Throws<TargetInvocationException>(() => load.Invoke(null, null)).InnerException);
        }
    }
}
#endif
