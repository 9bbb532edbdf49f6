namespace QuameTix
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Creates a new instance of the INI file to read values
    /// </summary>
    public class JalvirixINI
    {
        private String path;

        #region ReadWrite
        /// <summary>
        /// Writes the private profile string.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        /// <param name="val">The value.</param>
        /// <param name="filePath">The file to write.</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// Gets the private profile string.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        /// <param name="def">The default value if not exists.</param>
        /// <param name="retVal">The return value.</param>
        /// <param name="size">The size of the value.</param>
        /// <param name="filePath">The file to look at.</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);



        /// <summary>
        /// Gets the private profile string.
        /// </summary>
        /// <param name="Section">The section.</param>
        /// <param name="Key">The key.</param>
        /// <param name="Value">The value.</param>
        /// <param name="Result">The result.</param>
        /// <param name="Size">The size.</param>
        /// <param name="FileName">Name of the file.</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string Section, int Key, string Value, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FileName);


        /// <summary>
        /// Gets the private profile string.
        /// </summary>
        /// <param name="Section">The section.</param>
        /// <param name="Key">The key.</param>
        /// <param name="Value">The value.</param>
        /// <param name="Result">The result.</param>
        /// <param name="Size">The size.</param>
        /// <param name="FileName">Name of the file.</param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(int Section, string Key, string Value, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FileName);

        #endregion ReadWrite

        /// <summary>
        /// Initializes a new instance of the <see cref="JalvirixINI"/> class.
        /// </summary>
        /// <param name="INIPath">The ini path.</param>
        public JalvirixINI(String INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// Writes the ini value.
        /// </summary>
        /// <param name="Section">The section.</param>
        /// <param name="Key">The key.</param>
        /// <param name="Value">The value.</param>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, path);
        }

        /// <summary>
        /// Reads the ini value.
        /// </summary>
        /// <param name="Section">The section.</param>
        /// <param name="Key">The key.</param>
        /// <param name="defaultVal">The default value.</param>
        /// <returns></returns>
        public string IniReadValue(string Section, string Key, string defaultVal = "")
        {
            // Values longer than 254 characters are silently truncated by the 255-character
            // buffer.
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, defaultVal, temp, 255, path);
            return temp.ToString();
        }

        /// <summary>
        /// Gets the section names.
        /// </summary>
        /// <returns></returns>
        public string[] GetSectionNames()
        {
            // The buffer starts at 500 bytes and doubles each pass until the result fits. The loop
            // only ends by returning.
            for (int maxsize = 500; true; maxsize *= 2)
            {
                byte[] bytes = new byte[maxsize];
                // Passing 0 as the section makes the API return every section name, each ending in
                // a null, with one extra null at the end of the list.
                int size = GetPrivateProfileString(0, "", "", bytes, maxsize, path);

                // The API truncates to maxsize - 2 when the buffer is too small, so a result at or
                // above that length means the list may be cut off and a bigger buffer is needed.
                // For example, 498 bytes returned with a 500-byte buffer triggers a retry with
                // 1000.
                if (size < maxsize - 2)
                {
                    // This drops the final list terminator before splitting. An empty file returns
                    // size 0 and yields a single empty string, not an empty array.
                    string sections = Encoding.UTF8.GetString(bytes, 0, size - (size > 0 ? 1 : 0));
                    return sections.Split('\0');
                }
            }
        }

        /// <summary>
        /// Gets the entry names.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <returns></returns>
        public string[] GetEntryNames(string section)
        {
            for (int maxsize = 500; true; maxsize *= 2)
            {
                byte[] bytes = new byte[maxsize];
                // Passing 0 as the key lists every key name in the section, using the same
                // null-separated format as section names.
                int size = GetPrivateProfileString(section, 0, "", bytes, maxsize, path);
                if (size < maxsize - 2)
                {
                    string entries = Encoding.UTF8.GetString(bytes, 0, size - (size > 0 ? 1 : 0));
                    return entries.Split('\0');
                }
            }
        }
    }
}
