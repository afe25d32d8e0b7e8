using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Xunit;
using Upd = _eldeNo___Updater_v2;
using static Tests.User;

namespace Tests
{
    public class UpdaterTests
    {
        /// <summary>
        /// A scenery folder holding the old configurator, with the updater started from modules/.
        /// </summary>
        private static Scratch sceneryWithUpdater()
        {
            Scratch scratch = new Scratch(false);
            File.WriteAllText("Conf.exe", "old configurator");
            Directory.CreateDirectory("modules");
            Environment.CurrentDirectory = Path.Combine(scratch.Folder, "modules");
            return scratch;
        }

        private static Process startUpdater(string proxy, string url)
        {
            File.Copy(typeof(Upd.Main).Assembly.Location, "Updater.exe");
            ProcessStartInfo info = new ProcessStartInfo("mono", "Updater.exe " + url + " 5 Other Conf.exe");
            info.UseShellExecute = false;
            info.EnvironmentVariables["http_proxy"] = proxy;
            info.EnvironmentVariables["no_proxy"] = "127.0.0.1";
            return Process.Start(info);
        }

        private static Upd.DRATAZOErrorPanel errorPanelOf(Upd.Main main)
        {
            return main.Controls.OfType<Upd.DRATAZOErrorPanel>().Single();
        }

        [Fact]
        public void startedWithoutItsArgumentsItRefuses()
        {
            using (Scratch scratch = sceneryWithUpdater())
            {
                Upd.Configuration.Developer = null;
                Upd.Main main = scratch.track(new Upd.Main());

                Assert.Equal("This application can only be launched by the software.", errorPanelOf(main).label.Text);
            }
        }

        [Fact]
        public void aloneInModulesItDownloadsThePackageAndWritesItsFirstEntryOverTheConfigurator()
        {
            using (Scratch scratch = sceneryWithUpdater())
            using (UpdateServer server = new UpdateServer(5, UpdateServer.zip("Conf.exe", "new configurator")))
            using (Process updater = startUpdater(server.Address, server.Address + "update.zip"))
            {
                Assert.True(updater.WaitForExit(60000));
                Assert.True(server.saw("GET http://www.google.com"));
                Assert.Equal("new configurator", File.ReadAllText("../Conf.exe"));
            }
        }

        [Fact]
        public void withoutAConnectionItCountsDownWithoutDownloading()
        {
            using (Scratch scratch = sceneryWithUpdater())
            using (UpdateServer server = new UpdateServer(5, UpdateServer.zip("Conf.exe", "new configurator")))
            using (Process updater = startUpdater("http://127.0.0.1:1", server.Address + "update.zip"))
            {
                Assert.True(updater.WaitForExit(60000));
                Assert.False(server.saw("update.zip"));
                Assert.Equal("old configurator", File.ReadAllText("../Conf.exe"));
            }
        }

        [Fact]
        public void aFailedDownloadOrInstallShowsItsBanner()
        {
            using (Scratch scratch = sceneryWithUpdater())
            using (UpdateServer server = new UpdateServer(5, null))
            {
                WebRequest.DefaultWebProxy = new WebProxy(server.Address);
                foreach (string banner in new[] { "Unable to connect to the server.", "An error occured during the installation." })
                {
                    Upd.Main main = scratch.track(new Upd.Main());
                    main.Show();
                    // The test host's own arguments were read in place of the configurator's.
                    Upd.Configuration.Developer = Upd.Configuration.Other;
                    Upd.Configuration.CONFIGURATOR_FILENAME = "Conf.exe";
                    typeof(Upd.Main).GetField("sourceFile", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, server.Address + "update.zip");
                    typeof(Upd.Main).GetField("destFile", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, Path.Combine(Upd.Configuration.TEMP_FOLDER, "update.zip"));
                    typeof(Upd.Main).GetMethod("run", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);

                    waitFor(() => errorPanelOf(main).label.Text == banner);
                    Assert.Equal("old configurator", File.ReadAllText("../Conf.exe"));
                    // Not a zip: the download succeeds and the install fails.
                    server.Package = new byte[] { 1, 2, 3 };
                }
            }
        }
    }
}
