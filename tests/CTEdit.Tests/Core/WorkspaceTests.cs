#if CTEDIT2
using System;
using System.Collections.Generic;
using System.IO;
using CTEdit.Core;
using CTEdit.Persistence;
using Xunit;

namespace CTEdit.Tests.Core
{
    public class WorkspaceTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ctedit-ws-" + Guid.NewGuid().ToString("N"));

        public WorkspaceTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void InitFromPlugIn_ReadsTheSettingsFileOfThePluginFolder()
        {
            // Without a settings file the plug-in runs with the defaults.
            var ws = new WorkspaceOptions();
            ws.InitFromPlugIn(_dir);
            Assert.False(ws.DevelopmentMode);
            Assert.False(ws.ETSDevelopmentMode);
            Assert.Null(ws.GetGUILanguage());
            Assert.Null(ws.UnpackedSkinsFolder);

            File.WriteAllText(Path.Combine(_dir, AppConfig.FILE_NAME),
                "<AppConfig><DevelopmentMode>true</DevelopmentMode><ETSDevelopmentMode>1</ETSDevelopmentMode>" +
                "<GUILanguage>de</GUILanguage><UnpackedSkinsFolder>|ApplicationData|/Skins</UnpackedSkinsFolder></AppConfig>");

            ws = new WorkspaceOptions();
            ws.InitFromPlugIn(_dir);

            Assert.True(ws.IsPlugin);
            Assert.Equal(_dir, ws.BasePath);
            Assert.StartsWith(Path.GetTempPath(), ws.OutputPath);
            Assert.True(ws.DevelopmentMode);
            Assert.True(ws.ETSDevelopmentMode);
            Assert.False(ws.ShowTestObjects);
            Assert.Equal("de", ws.GetGUILanguage());
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/Skins", ws.UnpackedSkinsFolder);
        }

        [Fact]
        public void Save_WritesUserSettings_ThatANewWorkspaceReadsBack()
        {
            var ws = new WorkspaceOptions();
            ws.InitFromPlugIn(_dir);
            var library = new Library(new DataCollection { WorkspaceOptions = ws });
            library.WeatherSettings.DisplayModes.Add(new WeatherDisplayMode { ID = 3 });
            library.WeatherSettings.DisplayInfo.Add(new WeatherInfo { ID = 5, IsUsed = true });
            library.WeatherSettings.DisplayInfo.Add(new WeatherInfo { ID = 6, IsUsed = false });
            library.WeatherSettings.DisplayInfo.Add(new WeatherInfo { ID = 7, IsUsed = true });
            var project = new Project(library, ws) { ActiveSkinName = "magic" };
            ws.ShowWarnings = false;
            try
            {
                ws.Save(project, library);
                CTEdit.Properties.Settings.Default.Reload();

                var reloaded = new WorkspaceOptions();
                reloaded.InitFromPlugIn(_dir);
                Assert.False(reloaded.ShowWarnings);
                Assert.Equal("magic", reloaded.SkinName);
                Assert.Equal(3, reloaded.WeatherDisplayModeID);
                Assert.Equal("5,7,", reloaded.WeatherDisplayInfo);
            }
            finally
            {
                CTEdit.Properties.Settings.Default.Reset();
            }
        }

        [Fact]
        public void CheckParameterStatus_WarnsOnlyAfterASdCardParameterChanged()
        {
            var ws = new WorkspaceOptions();
            ws.InitFromUnitTests(false, _dir, _dir, _dir);
            var library = new Library(new DataCollection { WorkspaceOptions = ws });
            library.ETSDevice.LoadFromText(
                "<Device xmlns='http://rcedit/LibraryParameters.xsd' key='D' name='Dev'><CommunicationObjects/><Parameters>" +
                "<Parameter key='P1' name='Brightness' target='sdcard' highaccess='ParamReadWrite' lowaccess='ParamReadWrite' defaultvalue='5' displayorder='1'>" +
                "<Type basetype='BTUnsigned' minimumvalue='0' maximumvalue='9'/></Parameter></Parameters></Device>", "en");
            var project = new Project(library, ws);
            var warnings = new List<WarnUserEventArgs>();
            WarnUserEventHandler handler = (sender, e) => warnings.Add(e);
            WorkspaceOptions.WarnUserChanged += handler;
            try
            {
                project.Modifiers.SDModified = false;   // takes the snapshot and ends any warning
                ws.CheckParameterStatus(project, library);
                Assert.DoesNotContain(warnings, w => w.IsActive);

                library.ETSDevice.SetParameterValue("P1", "7");
                ws.CheckParameterStatus(project, library);

                Assert.Contains(warnings, w => w.IsActive && w.WarnType == ParameterTargetType.sdcard);
                Assert.True(WorkspaceOptions.SDCardWarning);
            }
            finally
            {
                WorkspaceOptions.WarnUserChanged -= handler;
                WorkspaceOptions.SDCardWarning = false;
                WorkspaceOptions.ProjectParamWarning = false;
            }
        }
    }
}
#endif
