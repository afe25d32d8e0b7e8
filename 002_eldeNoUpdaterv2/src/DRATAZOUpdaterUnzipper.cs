/*
 * Extracts one zip entry into a fixed folder, naming the file after the configured program file
 * and overwriting any existing one. The exception is returned instead of thrown, so the caller can
 * collect failures.
 */
using System;
using System.IO.Compression;
using System.IO;

namespace _eldeNo___Updater_v2
{
    class DRATAZOUpdaterUnzipper
    {
        private string dir;

        public DRATAZOUpdaterUnzipper(string dir)
        {
            this.dir = dir;
        }

        public Exception extract(ZipArchiveEntry entry)
        {
            // The entry's own name is ignored; the file always takes CONFIGURATOR_FILENAME.
            String destinationFileName = Path.Combine(dir, Configuration.CONFIGURATOR_FILENAME);
            Exception exception = null;
            try
            {
                entry.ExtractToFile(destinationFileName, true);
            }catch(Exception e)
            {
                exception = e;
            }
            return exception;
        }
    }
}
