#if CTEDIT2
using System;
using System.Globalization;
using CTEdit.Core;
using Xunit;

namespace CTEdit.Tests.Core
{
    public class ChannelRulesTests
    {
        [Fact]
        public void ChannelName_MissingInALanguage_UsedByAnotherActiveChannel_OrOver50Characters_IsInvalid()
        {
            var project = new Project(null, new WorkspaceOptions()) { ActiveLanguage = "de" };
            project.Languages.Add(new Language("de", true));
            project.Languages.Add(new Language("en", true));
            var light = new Channel(project, null) { Key = "Channel_01", IsActive = true, Name = "Licht" };
            var other = new Channel(project, null) { Key = "Channel_02", IsActive = true, Name = "Licht" };
            var unused = new Channel(project, null) { Key = "Channel_03", IsActive = false, Name = "Rollo" };
            other.Names.SetString("en", "Light");
            project.Channels.Add(light);
            project.Channels.Add(other);
            project.Channels.Add(unused);

            Assert.False(light.IsChannelNameValid(out bool error, out string message));
            Assert.True(error);
            // one line per fault: German name used twice, English name missing
            string[] lines = message.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(2, lines.Length);
            Assert.StartsWith(new CultureInfo("de").DisplayName, lines[0]);
            Assert.StartsWith(new CultureInfo("en").DisplayName, lines[1]);

            light.Names.SetString("en", "Lamp");
            light.Name = "Rollo";   // same as an inactive channel only
            Assert.True(light.IsChannelNameValid(out error, out message));
            Assert.False(error);
            Assert.Equal("", message);

            // The editor allows at most 50 characters in each language.
            light.Name = new string('x', 51);
            Assert.False(light.IsChannelNameValid(out error, out message));
            Assert.True(error);
            Assert.StartsWith(new CultureInfo("de").DisplayName, message);
            Assert.EndsWith("50", message);
        }
    }
}
#endif
