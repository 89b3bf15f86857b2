/*
 * Round-trips a small folder tree through the archive helpers. EncryptAndZipFolder encrypts or
 * copies the source into a staging folder and zips that folder. UnzipAndDecryptFolder and
 * UnzipAndDecryptStream unpack a zip into a folder that still holds encrypted files, and
 * DataEncryption.DecryptFolder turns those back into plain files. Each test works under its own
 * random temp folder, which Dispose deletes with everything in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ets.Plugin.Helper.Archive;
using Xunit;

namespace CTEdit.Tests.Helper
{
    public class ArchiveTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder name and
        /// tests never share files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "h3arch" + Guid.NewGuid().ToString("N"));

        private string Dir(string name)
        {
            return Path.Combine(root, name);
        }

        private void Source()
        {
            Directory.CreateDirectory(Path.Combine(Dir("src"), "sub"));
            File.WriteAllText(Path.Combine(Dir("src"), "a.xml"), "<skin name='a' />");
            // A binary file in a subfolder checks that both raw bytes and folder nesting survive
            // the round trip.
            File.WriteAllBytes(Path.Combine(Dir("src"), "sub", "b.bin"), new byte[] { 0, 1, 2, 250, 255, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18 });
        }

        [Fact]
        public void ZipEncryptThenUnzipDecrypt_GivesTheOriginalFiles()
        {
            Source();
            string zip = Path.Combine(Dir("out"), "skin.zip");
            // With true, the staging folder enc receives encrypted files, which the next line
            // confirms by comparing them with the source.
            DataArchiving.EncryptAndZipFolder(new List<string> { Dir("src") }, Dir("enc"), zip, "K3y-8chr", new[] { "*.*" }, true);
            Assert.NotEqual(File.ReadAllBytes(Path.Combine(Dir("src"), "a.xml")), File.ReadAllBytes(Path.Combine(Dir("enc"), "a.xml")));

            // the public unzip only unpacks; decrypting is the caller's second step
            DataArchiving.UnzipAndDecryptFolder(zip, Dir("unz"), Dir("packed"), "K3y-8chr");
            DataEncryption.DecryptFolder(Dir("packed"), Dir("plain"), "K3y-8chr", null);

            Assert.Equal(File.ReadAllText(Path.Combine(Dir("src"), "a.xml")), File.ReadAllText(Path.Combine(Dir("plain"), "a.xml")));
            Assert.Equal(File.ReadAllBytes(Path.Combine(Dir("src"), "sub", "b.bin")), File.ReadAllBytes(Path.Combine(Dir("plain"), "sub", "b.bin")));

            using (Stream s = File.OpenRead(zip))
            {
                DataArchiving.UnzipAndDecryptStream(s, Dir("unz2"), Dir("packed2"), "K3y-8chr");
            }
            // The stream variant also only unpacks, so its output matches the encrypted staging
            // files, not the plain source.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Dir("enc"), "sub", "b.bin")), File.ReadAllBytes(Path.Combine(Dir("packed2"), "sub", "b.bin")));

            // a source folder given with a trailing separator keeps its subfolder names, encrypted or copied
            string src = Dir("src") + Path.DirectorySeparatorChar;
            DataArchiving.EncryptAndZipFolder(new List<string> { src }, Dir("enc3"), Path.Combine(Dir("out"), "e.zip"), "K3y-8chr", new[] { "*.*" }, true);
            DataArchiving.EncryptAndZipFolder(new List<string> { src }, Dir("copy"), Path.Combine(Dir("out"), "c.zip"), "K3y-8chr", new[] { "*.*" }, false);
            Assert.True(File.Exists(Path.Combine(Dir("enc3"), "sub", "b.bin")) && File.Exists(Path.Combine(Dir("copy"), "sub", "b.bin")));
        }

        [Fact]
        public void WrongKey_IsRejectedOrGivesOtherBytes()
        {
            Source();
            DataEncryption.EncryptFolder(Dir("src"), Dir("enc"), "K3y-8chr", null);

            // A key shorter than eight characters raises a plain Exception with this message,
            // while an empty key raises ArgumentNullException instead.
            Exception shortKey = Assert.Throws<Exception>(() => DataEncryption.DecryptFolder(Dir("enc"), Dir("plain"), "short", null));
            Assert.Equal("Incorect encryption key(must have 8 chars)!", shortKey.Message);
            Assert.Throws<ArgumentNullException>(() => DataEncryption.EncryptFolder(Dir("src"), Dir("enc2"), "", null));

            byte[] original = File.ReadAllBytes(Path.Combine(Dir("src"), "sub", "b.bin"));
            // Decrypting with another eight-character key either throws CryptographicException on
            // bad padding or yields different bytes, and the test accepts both outcomes.
            try
            {
                DataEncryption.DecryptFile(Path.Combine(Dir("enc"), "sub", "b.bin"), Path.Combine(root, "wrong.bin"), "Other-8c");
                Assert.NotEqual(original, File.ReadAllBytes(Path.Combine(root, "wrong.bin")));
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                // invalid padding: the wrong key is detected
            }
        }

        public void Dispose()
        {
            // The check covers a test that failed before any folder under root was created.
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }
    }
}
