using SelroTor.XModem;
using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using MetroFramework;
using QuameTix.Properties;
using QuameTix.Projects;
using System.IO.Compression;

namespace QuameTix.JalvirixUtils
{
    /// <summary>
    /// Static helpers for the settings file and for project archives. Archives are written to and
    /// unpacked from fixed names under the user temp folder, so two calls running at once would
    /// overwrite each other's files.
    /// </summary>
    public static class ProjectUtils
    {
        /// <summary>
        /// Returns true only when the settings load without a ConfigurationErrorsException. After a
        /// failed load it tries to delete the file the exception names and still returns false, so
        /// the caller sees false even when the repair worked.
        /// </summary>
        public static bool CheckConfigFile()
        {
            ConfigurationErrorsException exception = null;
            try
            {
                // Opening the per-user configuration and reading one setting is what makes a
                // corrupted file throw here, before any other code touches the settings.
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                string x = Settings.Default.InitialLocation;
                Settings.Default.Upgrade();
            }
            catch (ConfigurationErrorsException cfgEx)
            {
                exception = cfgEx;
            }
            if (exception != null)
            {
                JalvirixLog.WriteError("Corrupted Configuration File. Trying to restore...", exception);

                // The exception's Filename points at the file that failed to parse, so only that
                // file is deleted and rebuilt by Upgrade.
                string filename = exception.Filename;
                if (File.Exists(filename))
                {
                    Exception deleteException = null;
                    try
                    {
                        File.Delete(filename);
                        Settings.Default.Upgrade();
                        JalvirixLog.WriteAction(ActionKind.OnlyLog, ActionType.Configuration, new string[] { "Restore succeed!" }, " ");
                    }
                    catch (Exception ex)
                    {
                        deleteException = ex;
                    }
                    if (deleteException != null)
                    {
                        JalvirixLog.WriteError("Restoring configuration", deleteException);
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Save a project file and constructs the final project path
        /// </summary>
        /// <param name="projectData"></param>
        /// <param name="newProjectTempPath"></param>
        /// <returns></returns>
        public static bool SaveProjectFileData(byte[] projectData, ref string newProjectTempPath)
        {
            // Null or empty data writes nothing and leaves newProjectTempPath unchanged.
            if (Equals(null, projectData) || projectData.Length == 0)
            {
                return false;
            }
            var zipPath = Path.GetTempPath() + "receivedFile.zip";
            var dirPath = Path.GetTempPath() + "LB";

            // Cleared before any work, so every exit after this point leaves an empty path unless
            // the extraction succeeds.
            newProjectTempPath = "";
            //Delete same file if exists
            if (File.Exists(zipPath)) File.Delete(zipPath);

            //Delete folder if it exists
            if (Directory.Exists(dirPath)) Directory.Delete(dirPath, true);

            //Recreate file and folder
            File.WriteAllBytes(zipPath, projectData);

            try
            {
                // Extraction throws if the target folder already exists, which is why the folder
                // is deleted again just before extracting.
                using (ZipArchive archive = ZipFile.OpenRead(zipPath))
                {
                    // Extract the zip in the temp folder
                    if (Directory.Exists(dirPath)) Directory.Delete(dirPath, true);

                    ZipFileExtensions.ExtractToDirectory(archive, dirPath);
                    archive.Dispose();
                }

            }
            catch (Exception exc)
            {
                JalvirixLog.WriteError(exc);

                // This dialog needs at least one open form, because OpenForms[0] throws when no
                // form is open.
                MetroMessageBox.Show(Application.OpenForms[0], Resources.error_uncompressProject, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                //Clear temp file
                if (File.Exists(zipPath)) File.Delete(zipPath);

                //Free temp dir
                if (Directory.Exists(dirPath)) Directory.Delete(dirPath, true);

                return false;
            }

            // Only the last file listed in the extracted folder is kept, so the archive is
            // expected to hold a single project file at its root.
            foreach (string projectFile in Directory.GetFiles((Path.GetTempPath() + "\\LB")))
            {
                newProjectTempPath = projectFile;
            }

            return true;
        }

        /// <summary>
        /// The data starts with a 4-byte big-endian length N. The first N + 8 bytes are returned.
        /// For example, a length field of 00 00 01 00 gives 256, so 264 bytes are copied. The input
        /// must hold at least that many bytes, or the copy throws.
        /// </summary>
        public static byte[] ExtractXBLDataFromComplete(byte[] allData)
        {
            if (Equals(null, allData) || allData.Length == 0)
            {
                return new byte[0];
            }
            //Read projectData
            //Extract first 4 bytes (uncompressed Length)
            var zipMsgLength = new byte[4];
            Buffer.BlockCopy(allData, 0, zipMsgLength, 0, 4);
            // The length is stored most-significant byte first. Reversing it lets BitConverter
            // read it on a little-endian machine.
            Array.Reverse(zipMsgLength);
            var convertedCompLength = BitConverter.ToInt32(zipMsgLength, 0);

            //Extract XBL from the whole file
            var fileData = new byte[convertedCompLength + 8];
            Buffer.BlockCopy(allData, 0, fileData, 0,
                convertedCompLength + 8);

            return fileData;
        }

        /// <summary>
        /// Returns everything after the N + 8 leading bytes plus headerLength. For example, 1000
        /// bytes with N = 256 and headerLength 0 give the last 736 bytes. If the sum is larger than
        /// content.Length, the array size is negative and this throws.
        /// </summary>
        public static byte[] ExtractProjectData(byte[] content, int headerLength = 0)
        {
            if (Equals(null, content) || content.Length == 0)
            {
                return new byte[0];
            }
            //Read projectData
            //Extract first 4 bytes (uncompressed Length)
            var zipMsgLength = new byte[4];
            Buffer.BlockCopy(content, 0, zipMsgLength, 0, 4);
            Array.Reverse(zipMsgLength);
            var convertedCompLength = BitConverter.ToInt32(zipMsgLength, 0);

            //Extract the ZipFile from the whole file
            var projectData = new byte[content.Length - convertedCompLength - 8 - headerLength];
            // Fill array with last bytes, from X to end
            Buffer.BlockCopy(content, (convertedCompLength + 8 + headerLength), projectData, 0, content.Length - convertedCompLength - 8 - headerLength);
            return projectData;
        }

        /// <summary>
        /// Generates the 362-byte header to send XBL to USB
        /// </summary>
        /// <returns></returns>
        public static byte[] GenerateProjectZIPHeader(JalvirixProject _mProject, byte[] zipBytes)
        {
            // Header layout: bytes 0–3 hold the compressed length in host (little-endian) order,
            // unlike the big-endian length read above. Then come the name (64 bytes), the
            // timestamp (32), the comment (256), the zip CRC32 at 356–359, and a CRC16 over bytes
            // 0–359 at 360–361. Total 362.
            var usbHeader = new byte[362];
            //Compressed length on bytes 0x0000-0x0003
            Array.Copy(BitConverter.GetBytes((uint)zipBytes.Length), 0, usbHeader, 0, 4);

            //Configuration name on bytes 0x0004-0x0043
            Array.Copy(
                XBLParser.ConvertStringToByteArrayFixed(
                    _mProject.ConfigName, 64), 0, usbHeader, 4, 64);

            //Date and time on bytes 0x0044-0x0063
            Array.Copy(
                XBLParser.ConvertStringToByteArrayFixed(
                    DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), 32), 0, usbHeader, 68, 32);

            //Comments on bytes 0x0064-0x0163
            Array.Copy(
            XBLParser.ConvertStringToByteArrayFixed(
            "no_comments", 256), 0, usbHeader, 100, 256);

            //CRC original file on bytes 0x0164-0x0167
            var Crc32Alg = new Crc32();
            // The CRC32 must be written before the CRC16 is computed, because the CRC16 covers
            // these four bytes.
            Array.Copy(Crc32Alg.ComputeChecksumBytes(zipBytes), 0, usbHeader, 356, 4);

            //Compute header CRC and add it to its last 2 bytes
            //First create an array for the first 360 bytes of the header and pass it to function
            var headerWithoutCRC = new byte[360];
            Buffer.BlockCopy(usbHeader, 0, headerWithoutCRC, 0, 360);
            // The CRC16 has its bytes reversed before BitConverter writes it, so its byte order
            // differs from the length field at the start.
            Array.Copy(BitConverter.GetBytes(XBLParser.ReverseBytes(Crc16.CRC16_ccitt(headerWithoutCRC, 0, headerWithoutCRC.Length))), 0, usbHeader, 360, 2);
            return usbHeader;
        }
    }
}
