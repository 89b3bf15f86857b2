#if CTEDIT2
using System.IO;
using System.Xml;
using CTEdit.Core;
using CTEdit.Persistence;
using Ets.Plugin.Helper.RcEditUnitTests;
using Xunit;

namespace CTEdit.Tests.Helper
{
    /// <summary>
    /// The checksums ProjectModifiers takes of the project's areas, and the editor's dump of a
    /// project (btnDump), on a project of the shipped library: channel 1 a light, and a scene.
    /// </summary>
    public class ChecksumAndDumpTests
    {
        private static Project NewProject()
        {
            WorkspaceOptions ws = new WorkspaceOptions();
            ws.InitFromUnitTests(false, Path.GetTempPath(), Path.GetTempPath(), Path.GetTempPath());
            DataCollection data = new DataCollection { WorkspaceOptions = ws };
            CTEdit.Tests.Data.LibraryDataTests.LoadLibrary(data, Path.GetTempPath());
            Project project = new Project(data.Library, ws);
            project.Languages.Add(new Language("en", true));
            project.Channels.Add(new Channel(project, data.Library) { Key = "Channel_1", Definition = data.Library.Channels[0], IsActive = true, Value = "1" });
            project.Scenes.Add(new Scene("0", project, data.Library));
            return project;
        }

        [Fact]
        public void ProjectModifiers_SeeChannelAndSceneEdits_NotUncheckedMembers()
        {
            Project project = NewProject();
            Channel light = project.Channels[0];
            DataCollection data = new DataCollection { Project = project, Library = project.Scenes[0].Library };
            ChannelValue inScene = project.Scenes[0].GetChannelValues(data, light.Key);
            inScene.FunctionValues.Add(new ChannelFunctionValue { FunctionKey = light.Definition.Functions[0].Key, Val = "1" });
            ProjectModifiers modifiers = project.Modifiers;
            modifiers.ResetModifiedAll();
            Assert.False(modifiers.Modified || modifiers.ETSModified);

            // The channel's definition is not part of its checksum.
            light.Definition = null;
            Assert.False(modifiers.Modified);

            // A value inside a scene changes the project; the bus target compares only the channels.
            inScene.FunctionValues[0].Val = "0";
            Assert.True(modifiers.Modified);
            Assert.False(modifiers.ETSModified);

            modifiers.ResetModifiedAll();
            light.Value = "2";
            Assert.True(modifiers.Modified && modifiers.ETSModified);
        }

        [Fact]
        public void Dump_WritesTheProjectWithItsMembersAndRepeatedObjectsAsReferences()
        {
            Project project = NewProject();

            XmlDocument doc = new RecursiveDump().Dump(project);

            XmlElement root = doc.DocumentElement;
            Assert.Equal("Root", root.Name);
            Assert.Equal(typeof(Project).FullName, root.GetAttribute("Type"));
            Assert.Equal("0", root.GetAttribute("Id"));
            XmlElement channel = (XmlElement)root.SelectSingleNode("//Channel");
            Assert.Equal("1", channel.SelectSingleNode("_Value/@Value").Value);
            // the channel's project is the root, written once and then referenced
            Assert.Equal("0", channel.SelectSingleNode("Project/@IdRef").Value);
        }
    }
}
#endif
