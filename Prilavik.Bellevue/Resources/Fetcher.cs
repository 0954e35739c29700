/*
 * Reads embedded text resources from this assembly; only the debugger stylesheet is mapped, and
 * any other resource value throws.
 */
using System;
using System.IO;

namespace Prilavik.Bellevue.Resources
{
    public class Fetcher
    {
        public static string Get(Resource resource)
        {
            switch (resource)
            {
                case Resource.DebuggerStyleSheet:
                    return getResourceFile("debugger.css");
            }
            throw new NotImplementedException("temp implementation");
        }

        private static string getResourceFile(string fileName)
        {
            // Resource names are the namespace prefix plus the file name.
            using (Stream stream = typeof(Fetcher).Assembly.GetManifestResourceStream("Prilavik.Bellevue.Resources." + fileName))
            using (StreamReader reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }
}
