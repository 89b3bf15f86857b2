#if CTEDIT2
using CTEdit.Core;
using Xunit;

namespace CTEdit.Tests.Core
{
    public class LanguagesTests
    {
        [Fact]
        public void ProjectLanguages_DropDuplicates_AndAnIndexClashIsSetBack()
        {
            var ws = new WorkspaceOptions();
            var project = new Project(null, ws);
            Language first = ws.GetDefaultLanguage(project);   // index 0, with the project's index check
            var second = new Language(first.Id == "fr" ? "it" : "fr", true) { Index = 1 };
            project.Languages.Add(first);
            project.Languages.Add(second);
            project.Languages.Add(new Language(first.Id, false));

            Assert.Equal(2, project.Languages.Count);

            first.Index = 1;
            Assert.Equal(0, first.Index);
            first.Index = 2;
            Assert.Equal(2, first.Index);
        }

        [Fact]
        public void AddedProjectLanguage_GivesChannelNamesAnEmptyText_RemovingItDropsTheText()
        {
            var project = new Project(null, new WorkspaceOptions()) { ActiveLanguage = "de" };
            project.Languages.Add(new Language("de", true));
            var channel = new Channel(project, null) { Key = "Channel_01", Name = "Licht" };
            project.Channels.Add(channel);
            project.Init();

            var fr = new Language("fr", true);
            project.Languages.Add(fr);

            LocalizedItem item = channel.Names.GetItem("fr");
            Assert.Same(fr, item.Language);
            Assert.Equal("", item.Value);
            Assert.Equal("Licht", channel.GetName("de"));
            Assert.Equal("Licht", channel.DisplayName);

            project.Languages.Remove(fr);
            Assert.Null(channel.Names.GetItem("fr"));
            Assert.Single(channel.Names);
        }

        [Fact]
        public void LocalizedEtsParameter_WritesOnlyTheActiveLanguage_AndCloneKeepsAllTexts()
        {
            var project = new Project(null, new WorkspaceOptions()) { ActiveLanguage = "de" };
            var parameter = new ETSParameter("k1", "Text1", null, false, project) { UseLocalization = true };
            parameter.Value = "Hallo";

            project.ActiveLanguage = "fr";
            Assert.Null(parameter.Value);
            parameter.Value = "Salut";

            var clone = (ETSParameter)parameter.Clone();
            Assert.Equal("Hallo", clone.GetValue("de"));
            Assert.Equal("Salut", clone.GetValue("fr"));
            Assert.Equal(2, clone.LocalizedValue.Count);

            // a value given when the parameter is made goes to the active language, or stays with a plain parameter's clone
            Assert.Equal("Bonjour", new ETSParameter("k2", "Text2", "Bonjour", true, project).GetValue("fr"));
            Assert.Equal("1", ((ETSParameter)new ETSParameter("k3", "Mode", "1", false, project).Clone()).Value);
        }
    }
}
#endif
