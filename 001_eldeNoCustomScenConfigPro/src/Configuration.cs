/*
 * Holds application-wide static state: the list of season configurations, the UI theme, layout
 * constants, the update service address and the values set while the program runs, such as the
 * current season, the scenery name and the configurator version. Main and Scenery fill the
 * properties during startup. On closing, Main calls saveSceneryConfigs so that CurrentSeason is
 * written back into the loaded scenery files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace _eldeNo_CustomScenConfigPro
{
    static class Configuration
    {
        #region GLOBAL VARIABLES
        /// <summary>
        /// Filled by the static constructor with the 17 season fields below, in declaration order.
        /// Static field initializers run before the constructor body, so no entry is null.
        /// </summary>
        public static List<SeasonConfig> Seasons = new List<SeasonConfig>();
        //Configure seasons
        public static SeasonConfig Spring = new SeasonConfig("Spring", "Spring");
        public static SeasonConfig Summer = new SeasonConfig("Summer", "Summer");
        public static SeasonConfig Fall = new SeasonConfig("Fall", "Fall");
        public static SeasonConfig Winter = new SeasonConfig("Winter", "Winter");
        public static SeasonConfig HardWinter = new SeasonConfig("Hard Winter", "HardWinter");
        public static SeasonConfig January = new SeasonConfig("January", "January");
        public static SeasonConfig February = new SeasonConfig("February", "February");
        public static SeasonConfig March = new SeasonConfig("March", "March");
        public static SeasonConfig April = new SeasonConfig("April", "April");
        public static SeasonConfig May = new SeasonConfig("May", "May");
        public static SeasonConfig June = new SeasonConfig("June", "June");
        public static SeasonConfig July = new SeasonConfig("July", "July");
        public static SeasonConfig August = new SeasonConfig("August", "August");
        public static SeasonConfig September = new SeasonConfig("September", "September");
        public static SeasonConfig October = new SeasonConfig("October", "October");
        public static SeasonConfig November = new SeasonConfig("November", "November");
        public static SeasonConfig December = new SeasonConfig("December", "December");

        /// <summary>
        /// Defaults to Dark. Main switches it to Light before building the heading and menu, which
        /// read it only once when they are created.
        /// </summary>
        public static MetroFramework.MetroThemeStyle THEME = MetroFramework.MetroThemeStyle.Dark;

        /// <summary>
        /// Width of the right-hand column. The menu width, the reset button width and the menu's
        /// offset from the right edge also use it.
        /// </summary>
        public const int TABPAGE_RIGHT_WIDTH = 260;
        public const int DESCRIPTION_BOX_HEIGHT = 100;
        public const int HOME_GROUPINGPANEL_WIDTH = 600;
        public const float SPLITTER_DISTANCE = 0.7f;

        public const string MODULES_PATH = "modules/";
        public const string UPDATER_PATH = "Updater.exe";

        /// <summary>
        /// Read from the API key in the application settings, with a built-in fallback. JSONRequest
        /// appends the action parameter directly, so the value must end where a query parameter can
        /// follow.
        /// </summary>
        public static string API = System.Configuration.ConfigurationManager.AppSettings["API"] ?? "https://www.eldeno.example/api?";

        #endregion

        #region CONSTRUCTORS

        static Configuration()
        {
            Seasons.Add(Spring);
            Seasons.Add(Summer);
            Seasons.Add(Fall);
            Seasons.Add(Winter);
            Seasons.Add(HardWinter);
            Seasons.Add(January);
            Seasons.Add(February);
            Seasons.Add(March);
            Seasons.Add(April);
            Seasons.Add(May);
            Seasons.Add(June);
            Seasons.Add(July);
            Seasons.Add(August);
            Seasons.Add(September);
            Seasons.Add(October);
            Seasons.Add(November);
            Seasons.Add(December);
        }

        #endregion

        #region PROPERTIES
        public static string CurrentSeason { get; set; }
        public static bool InternetConnection { get; set; }
        public static int ConfiguratorVersion { get; set; }
        public static string Scenery { get; set; }
        #endregion

        #region METHODS
        /// <summary>
        /// Sets InternetConnection by opening a stream to a public website; any exception gives
        /// false. The call blocks until the request finishes.
        /// </summary>
        public static void testInternetConnection() 
        {
            try
            {
                using (WebClient client = new WebClient())
                using (client.OpenRead("http://www.google.com"))
                {
                    InternetConnection = true;
                }
            }
            catch
            {
                InternetConnection = false;
            }
        }

        /// <summary>
        /// Reloads each file from disk rather than using the in-memory document, so the only change
        /// this method makes is the current attribute of the first Seasons element. Save errors are
        /// ignored, but a failing load propagates to the caller.
        /// </summary>
        public static void saveSceneryConfigs(List<Scenery> sceneries)
        {
            foreach (Scenery scenery in sceneries)
            {
                XDocument XmlSceneryDoc = XDocument.Load(scenery.XmlSceneryDocPath);
                XElement SeasonTag = XmlSceneryDoc.Descendants("Seasons").FirstOrDefault();
                if (SeasonTag != null)
                {
                    SeasonTag.Attribute("current").Value = CurrentSeason;
                }
                try
                {
                    XmlSceneryDoc.Save(scenery.XmlSceneryDocPath);
                }
                catch { }

            }
        }
        #endregion
    }
}
