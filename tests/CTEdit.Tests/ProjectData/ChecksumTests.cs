using System;
using System.IO;
using System.Reflection;
using System.Xml;
using CTEdit.ProjectData;
using XmlLib;
using Xunit;

namespace CTEdit.Tests.ProjectData
{
    public class ChecksumTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "checksum-" + Guid.NewGuid() + ".xml");

        public void Dispose()
        {
            File.Delete(_file);
        }

        // Reached by reflection as ProjectSave and ProjectLoad do.
        private static object Call(string name, string file, Algorithm algorithm)
        {
            object checksum = typeof(CTEdit.Core.Utils).Assembly.CreateInstance("XmlLib.Checksum");
            MethodInfo method = checksum.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static);
            return method.Invoke(checksum, new object[] { file, algorithm });
        }

        private void SaveSignedProject()
        {
            var doc = new XmlDocument();
            ProjectFileTests.LoadFromText(ProjectFileTests.ProjectXml).Save(doc);
            doc.Save(_file);
            Call("Write", _file, Algorithm.CRC16_CCITT);
        }

        [Fact]
        public void SignedFile_ChecksOk_AndStillLoads()
        {
            SaveSignedProject();

            Assert.Equal(ErrorCode.Ok, (ErrorCode)Call("Check", _file, Algorithm.Sha512));
            var xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.Load(_file);
            var ct = new ConTouch();
            ct.Load(xml.DocumentElement);
            Assert.Equal("Room 1", ct.Attributes.DeviceName.Value);
        }

        [Fact]
        public void ChangedOrUnsignedFile_GivesSignatureError()
        {
            SaveSignedProject();
            File.WriteAllText(_file, File.ReadAllText(_file).Replace("Room 1", "Room 2"));
            Assert.Equal(ErrorCode.SignatureError, (ErrorCode)Call("Check", _file, Algorithm.Sha512));

            File.WriteAllText(_file, ProjectFileTests.ProjectXml);
            Assert.Equal(ErrorCode.SignatureError, (ErrorCode)Call("Check", _file, Algorithm.Sha512));
        }

        [Fact]
        public void MissingFile_GivesFileNotFound()
        {
            Assert.Equal(ErrorCode.FileNotFound, (ErrorCode)Call("Check", _file, Algorithm.Sha512));
        }
    }
}
