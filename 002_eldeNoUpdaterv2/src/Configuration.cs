/*
 * Holds process-wide settings shared by the updater form and the unzipper: the chosen developer
 * profile, the name and folder of the program to relaunch, the temporary download folder and the
 * result of a connectivity probe. The static constructor builds the three fixed profiles, and Main
 * picks one from the command line and assigns it to Developer, which stays null until then.
 */
using System.Net;

namespace _eldeNo___Updater_v2
{
    internal static class Configuration
    {
        /// <summary>
        /// Relative to the working directory, so it resolves one level above wherever the process
        /// was started.
        /// </summary>
        public const string TEMP_FOLDER = "../scripts/temp";
        public static Developer Developer;
        public static Developer DRATAZO;
        public static Developer Brabetia;
        public static Developer Other;
        /// <summary>
        /// Empty means not set; Main refuses to run until a command-line argument containing ".exe"
        /// fills it.
        /// </summary>
        public static string CONFIGURATOR_FILENAME = "";
        public static string CONFIGURATOR_PATH = "../";

        public static bool InternetConnection { get; set; }

        static Configuration()
        {
            DRATAZO = new Developer();
            DRATAZO.Name = "eldeNo";
            DRATAZO.AppName = "Configurator";
            Brabetia = new Developer();
            Brabetia.Name = "Brabetia";
            Brabetia.AppName = "Manager";
            Other = new Developer();
            Other.Name = "Scenery Configurator Pro";
            Other.AppName = "Scenery Configurator Pro";
        }

        public static void testInternetConnection()
        {
            // Any exception, from creating the client or from opening the stream, ends in false,
            // not only network failures.
            try
            {
                using (var client = new WebClient())
                using (var stream = client.OpenRead("http://www.google.com"))
                {
                    InternetConnection = true;
                }
            }
            catch
            {
                InternetConnection = false;
            }
        }

    }

    internal class Developer
    {
        public string Name { get; set; }
        public string AppName { get; set; }
    }
}
