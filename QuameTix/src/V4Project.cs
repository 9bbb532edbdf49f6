/*
 * Bundles one project's data as public fields with no logic: protocols kept both as strings and as
 * typed objects, text metadata with dates as strings, a flag and two JalvirixIni objects.
 */
using Newtonsoft.Json;

namespace QuameTix
{
    public class V4Project
    {
        public string intV4Protocol;
        public string extV4Protocol;
        public Internal_Protocol intV6Protocol;
        public External_Protocol extV6Protocol;

        public string folderName;
        public string modifiedDate;
        public string sentDate;
        public string linkBoxVersion;
        public string projectName;

        public bool isV6Compatible;

        public JalvirixIni projINIFile;
        public JalvirixIni externalINIFile;

        public string signalsFile;
    }
}
