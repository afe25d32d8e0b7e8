/*
 * Copies the updater executable embedded in the running assembly out to the modules folder,
 * creating that folder if needed. Every manifest resource whose name ends with
 * Configuration.UPDATER_PATH is written to the same target path, so with several matches the last
 * one wins.
 */
using System.IO;
using System.Reflection;
 
namespace _eldeNo_CustomScenConfigPro
{
    static class DRATAZOResourceExtractor
    {
        public static void extractExecutables()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            foreach (string resourceName in assembly.GetManifestResourceNames())
            {
                // Manifest resource names carry a namespace and folder prefix, so a suffix match
                // is used instead of equality.
                if(resourceName.EndsWith(Configuration.UPDATER_PATH))
                {
                    if(!Directory.Exists(Configuration.MODULES_PATH))
                    {
                        Directory.CreateDirectory(Configuration.MODULES_PATH);
                    }
                    // The target is built by plain string joining, so the path separator between
                    // the two parts must already be in one of the two values.
                    extract(resourceName, Configuration.MODULES_PATH + Configuration.UPDATER_PATH, assembly);
                }              
            }
        }

        private static void extract(string resourceName, string destination, Assembly assembly)
        {
            FileInfo fileInfo = new FileInfo(destination);
            // The old file is deleted first; OpenWrite alone would write over it in place and
            // could leave old bytes past the new end.
            if (fileInfo.Exists)
            {
                fileInfo.Delete();
            }

            FileStream stream = fileInfo.OpenWrite();
            
            Stream resourceStream = assembly.GetManifestResourceStream(resourceName);
            byte[] buffer = new byte[4096];

            int n;
            // Copies in 4096-byte chunks until Read returns 0, writing only the n bytes each read
            // returned, since a read can fill part of the buffer.
            while ((n = resourceStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                stream.Write(buffer, 0, n);
            }

            stream.Close();
            resourceStream.Close();
        }
    }
}
