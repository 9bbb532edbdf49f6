/*
 * Version helpers: one classifies a version string by its final character, the other reads the
 * file version of the running assembly.
 */
using QuameTix.JalvirixUtils;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace QuameTix.JalvirixUtils
{
    public static class VersioningUtils
    {
        public static bool IsOfficialVersion(string v)
        {
            // Last throws InvalidOperationException on an empty string, and nothing here catches
            // it.
            var lastDigit = v.Last();
            
            if (char.IsNumber(lastDigit))
            {
                if (lastDigit == '0')
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        public static string GetSWVersion()
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                // Reads the version resource of the assembly's file on disk; any failure is logged
                // and yields an empty string.
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
                return versionInfo.FileVersion;
            }
            catch (Exception e)
            {
                JalvirixLog.WriteError("Unable to GetSWVersion", e);
                return "";
            }
        }
    }
}
