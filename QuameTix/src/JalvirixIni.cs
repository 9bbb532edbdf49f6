/*
 * Reads and writes the INI file whose path is given to the constructor, through the Win32
 * private-profile functions. When kernel32 cannot be loaded, each wrapper catches
 * DllNotFoundException and passes the same request to Kernel32.PrivateProfile. The string
 * overloads read or write one key. The overloads with an int section or key pass 0, which arrives
 * as a null pointer, so the call fills a byte buffer with names separated by '\0'. GetSectionNames
 * and GetEntryNames grow that buffer until the list fits.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace QuameTix
{
    public class JalvirixIni
    {
        private string path;

        public JalvirixIni(string INIPath)
        {
            path = INIPath;
        }

        public static class NativeMethods
        {
            [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
            static extern long _WritePrivateProfileString(string section, string key, string val, string filePath);

            public static long WritePrivateProfileString(string section, string key, string val, string filePath)
            {
                // Without kernel32 (Mono on Linux) the stand-in does the same on the file.
                try { return _WritePrivateProfileString(section, key, val, filePath); }
                catch (DllNotFoundException) { return Kernel32.PrivateProfile.WritePrivateProfileString(section, key, val, filePath); }
            }

            [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
            private static extern int _GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

            /// <summary>
            /// Only DllNotFoundException triggers the fallback; any other exception from the native
            /// call reaches the caller.
            /// </summary>
            public static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
            {
                try { return _GetPrivateProfileString(section, key, def, retVal, size, filePath); }
                catch (DllNotFoundException) { return Kernel32.PrivateProfile.GetPrivateProfileString(section, key, def, retVal, size, filePath); }
            }
            

            /// <summary>
            /// Passing 0 as Key asks for every key name in Section, each ended by '\0'. The
            /// fallback receives Section and the buffer but not Key.
            /// </summary>
            [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
            private static extern int _GetPrivateProfileString(string Section, int Key, string Value, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FileName);

            public static int GetPrivateProfileString(string Section, int Key, string Value, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FileName)
            {
                try { return _GetPrivateProfileString(Section, Key, Value, Result, Size, FileName); }
                catch (DllNotFoundException) { return Kernel32.PrivateProfile.GetPrivateProfileNames(Section, Value, Result, Size, FileName); }
            }

            /// <summary>
            /// Passing 0 as Section asks for every section name. The fallback is given null as the
            /// section, and Key is not forwarded.
            /// </summary>
            [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
            private static extern int _GetPrivateProfileString(int Section, string Key, string Value, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FileName);

            public static int GetPrivateProfileString(int Section, string Key, string Value, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FileName)
            {
                try { return _GetPrivateProfileString(Section, Key, Value, Result, Size, FileName); }
                catch (DllNotFoundException) { return Kernel32.PrivateProfile.GetPrivateProfileNames(null, Value, Result, Size, FileName); }
            }
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            JalvirixIni.NativeMethods.WritePrivateProfileString(Section, Key, Value, this.path);
        }

        public string IniReadValue(string Section, string Key, string defaultVal = "")
        {
            // The buffer and the size are both 255, so longer values come back cut to fit, with
            // room kept for the terminator.
            StringBuilder temp = new StringBuilder(255);
            int i = JalvirixIni.NativeMethods.GetPrivateProfileString(Section, Key, defaultVal, temp, 255, this.path);
            return temp.ToString();
        }

        /// <summary>
        /// Return all the sections in an INI File.
        /// </summary>
        /// <returns></returns>
        public string[] GetSectionNames()
        {
            // When the list does not fit, the call returns maxsize - 2, so the loop doubles the
            // buffer until the count drops below that. For example, a 700-byte list returns 498 at
            // 500 bytes and fits at 1000.
            for (int maxsize = 500; true; maxsize *= 2)
            {
                byte[] bytes = new byte[maxsize];
                int size = JalvirixIni.NativeMethods.GetPrivateProfileString(0, "", "", bytes, maxsize, path);
                if (size < maxsize - 2)
                {
                    // The count covers every name and its '\0' separator, so dropping the last
                    // byte stops Split from adding a trailing empty entry. With "a\0b\0", size is
                    // 4, which gives {"a","b"}. An empty file gives size 0 and an array holding
                    // one empty string.
                    string Selected = Encoding.UTF8.GetString(bytes, 0, size - (size > 0 ? 1 : 0));
                    return Selected.Split(new char[] { '\0' });
                }
            }
        }

        public string[] GetEntryNames(string section)
        {
            for (int maxsize = 500; true; maxsize *= 2)
            {
                byte[] bytes = new byte[maxsize];
                // Uses the same doubling and trimming as GetSectionNames, applied to the key names
                // of one section.
                int size = JalvirixIni.NativeMethods.GetPrivateProfileString(section, 0, "", bytes, maxsize, path);
                if (size < maxsize - 2)
                {
                    string entries = Encoding.UTF8.GetString(bytes, 0, size - (size > 0 ? 1 : 0));
                    return entries.Split(new char[] { '\0' });
                }
            }
        }
    }
}
