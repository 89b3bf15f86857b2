#if CTEDIT2
using System.Xml;
using CTEdit.Persistence;
using Xunit;

namespace CTEdit.Tests.Core
{
    public class ConvertProjectTests
    {
        [Fact]
        public void Convert8_9_AddsTheAttributesVersion9Reads_AndGivesNoMessageItsTemplate()
        {
            var xml = new XmlDocument();
            xml.LoadXml("<ConTouch ActiveSkinName='modern' DeviceKey='K' DeviceName='N' Version='8'><Layers>" +
                        "<Layer Key='NoMessage' LayerTemplate='NoAlarm'/><Layer Key='L1' LayerTemplate='NoAlarm' IsInEditMode='true'/>" +
                        "</Layers></ConTouch>");

            Assert.Equal(9, ConvertProject.Convert8_9(ref xml));

            XmlElement root = xml.DocumentElement;
            Assert.Equal("9", root.GetAttribute("Version"));
            Assert.Equal("false", root.GetAttribute("SDcardProgrammingRequired"));
            var layers = root.SelectNodes("Layers/Layer");
            Assert.Equal("NoMessage", ((XmlElement)layers[0]).GetAttribute("LayerTemplate"));
            Assert.Equal("false", ((XmlElement)layers[0]).GetAttribute("IsInEditMode"));
            Assert.Equal("NoAlarm", ((XmlElement)layers[1]).GetAttribute("LayerTemplate"));
            Assert.Equal("true", ((XmlElement)layers[1]).GetAttribute("IsInEditMode"));
        }
    }
}
#endif
