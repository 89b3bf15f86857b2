/*
 * Holds a configuration id string and a version, and turns the id into a parameter string of
 * exactly MAX_BUFFER_LEN characters padded with spaces, or into its ASCII bytes. ToByteArray
 * builds on ToETSParameterString, which logs the padded text with a hex dump of its bytes before
 * returning it. FromETSParameterString stores a value back as given.
 */
using System;
using System.Text;
using System.Diagnostics;

namespace IconConverter
{
    /// <summary>
    /// This class generates md5-like strings that the ETS InteficeConfigurationView[TED] VA works in ETS 5.6.
    /// </summary>
    public class ConfigEncoder
    {
        public const int MAX_BUFFER_LEN = 54;

        public const string Md5Null = "00000000000000000000000000000000";

        public string Md5ComObjects { get; set; }
        System.Version version;
        
        public bool CreateTestConfigId
        {
            get { return _createTestConfigId; }
            private set { _createTestConfigId = value;}
        }

        public ConfigEncoder()
        {
            Md5ComObjects = Md5Null;
            version = new System.Version();
        }

        public ConfigEncoder(string md5ComObjects, System.Version version)
        {
            // Dashes are stripped, so "ab-cd" is stored as "abcd"; a null argument throws here.
            Md5ComObjects = md5ComObjects.Replace("-", "");
            this.version = version;
        }

        /// <summary>
        /// string to an byte array with encoding ASCII
        /// </summary>
        /// <returns></returns>
        public byte[] ToByteArray()
        {
            return Encoding.ASCII.GetBytes(ToETSParameterString());
        }

        public string ToETSParameterString()
        {
            if (CreateTestConfigId)
            {
                // In test mode the stored id is ignored and a fixed text padded to the same width
                // is returned.
                return "alles egal".PadRight(MAX_BUFFER_LEN, ' ');
            }
            string md5Hex = Md5ComObjects;
            // Longer ids throw rather than being cut; an id of exactly 54 characters passes and
            // gets no padding.
            if (md5Hex.Length > MAX_BUFFER_LEN)
            {
                throw new Exception("config id to long");
            }

            // now pad it
            md5Hex = md5Hex.PadRight(MAX_BUFFER_LEN, ' ');
            byte[] allBytes = Encoding.ASCII.GetBytes(md5Hex);
            
            
            StringBuilder stb = new StringBuilder();
            bool first = true;

            foreach (byte b in allBytes)
            {
                // Each byte becomes two lowercase hex digits, separated by single spaces: "ab"
                // padded gives "61 62 20 20 …". The result is used only in the log line.
                stb.AppendFormat("{0}{1:x2}", first ? "" : " ", b);
                first = false;
            }


            Log.Logger.SLogByLine(TraceLevel.Info, "RCEdit.Plugin\\Ets.Plugin.Helper\\IconConverter\\ConfigEncoder.cs", 98u, "ConfigEncoder",
                "ConfigId >{0}< bytes >{1}<", new object[] { md5Hex, stb.ToString() });

            return md5Hex;
        }
        
        public void FromETSParameterString(string value)
        {
            // Stored without removing dashes or trailing padding, unlike the constructor.
            Md5ComObjects = value;
        }

        public override string ToString()
        {
            return Md5ComObjects;
        }

        public string GetVersionIdString()
        {
            return version.ToString().PadRight(24);
        }

        #region Private Members

        private bool _createTestConfigId;
        #endregion
    }
}
