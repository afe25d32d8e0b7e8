/*
 * Tests the updater both in-process and as a separate mono process inside a scratch
 * scenery/modules folder, with UpdateServer playing the network. Each test builds the scratch
 * folder first, so the relative paths Updater.exe and ../Conf.exe resolve inside it. runUpdater
 * points http_proxy at the fake server or at a refused port, so the updater's connection check
 * either succeeds or fails. Results are read from the server's recorded requests, the bytes of
 * ../Conf.exe and the command line of any process started from it.
 */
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
        private static readonly byte[] updater = File.ReadAllBytes(typeof(Upd.Main).Assembly.Location);

        /// <summary>
        /// A scenery folder with the updater's working directory, modules/, made current. The old
        /// configurator there is a copy of the updater, so that its start can be seen.
        /// </summary>
        private static Scratch sceneryWithUpdater()
        {
            Scratch scratch = new Scratch(false);
            // Created inside the scratch folder, which is current at this point.
            Directory.CreateDirectory("scenery/modules");
            File.WriteAllBytes("scenery/Conf.exe", updater);
            // With modules/ current, ../Conf.exe is the configurator.
            Environment.CurrentDirectory = Path.Combine(scratch.Folder, "scenery/modules");
            return scratch;
        }

        /// <summary>
        /// Updater.exe alone in modules/, started as the configurator starts it; tells whether it
        /// ended within the seconds (else it is killed).
        /// </summary>
        private static bool runUpdater(string proxy, string url, UpdateServer server, int seconds = 60)
        {
            File.WriteAllBytes("Updater.exe", updater);
            ProcessStartInfo info = new ProcessStartInfo("mono", "Updater.exe " + url + " 5 Other Conf.exe");
            info.UseShellExecute = false;
            info.EnvironmentVariables["http_proxy"] = proxy;
            info.EnvironmentVariables["no_proxy"] = "127.0.0.1";
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = server.Trust;
            using (Process process = Process.Start(info))
            {
                // On timeout the process is killed and false is returned.
                bool ended = process.WaitForExit(seconds * 1000);
                if (!ended)
                {
                    process.Kill();
                }
                return ended;
            }
        }

        private static Upd.DRATAZOErrorPanel errorPanelOf(Upd.Main main)
        {
            // Single fails the test unless there is exactly one error panel.
            return main.Controls.OfType<Upd.DRATAZOErrorPanel>().Single();
        }

        [Fact]
        public void startedWithoutItsArgumentsItRefuses()
        {
            using (Scratch scratch = sceneryWithUpdater())
            {
                // With Developer cleared, constructing Main shows the refusal banner.
                Upd.Configuration.Developer = null;
                Upd.Main main = scratch.track(new Upd.Main());

                Assert.Equal("This application can only be launched by the software.", errorPanelOf(main).label.Text);
            }
            // Nor is a package offered over plain http taken.
            using (Scratch scratch = sceneryWithUpdater())
            using (UpdateServer server = new UpdateServer(5, UpdateServer.zip("Conf.exe", new byte[] { 1, 2, 3 })))
            {
                // With the package offered over plain http, the updater does not end within 8
                // seconds and is killed; nothing is downloaded and Conf.exe keeps its old bytes.
                Assert.False(runUpdater(server.Address, server.Address + "update.zip", server, 8));
                Assert.False(server.saw("GET"));
                Assert.Equal(updater, File.ReadAllBytes("../Conf.exe"));
            }
        }

        [Fact]
        public void aloneInModulesItInstallsThePackagesFirstEntryOverTheConfiguratorAndStartsItAgain()
        {
            using (Scratch scratch = sceneryWithUpdater())
            {
                // Three extra bytes make the replacement visible, while the file still starts like
                // the updater.
                byte[] update = updater.Concat(new byte[] { 1, 2, 3 }).ToArray();
                using (UpdateServer server = new UpdateServer(5, UpdateServer.zip("Conf.exe", update)))
                {
                    Assert.True(runUpdater(server.Address, server.SecureAddress + "update.zip", server));
                    // Shows that the connection check passed through the server acting as proxy.
                    Assert.True(server.saw("GET http://www.google.com"));
                }
                Assert.Equal(update, File.ReadAllBytes("../Conf.exe"));
                string configurator = started(Path.GetFullPath("../Conf.exe"));
                kill(configurator);
                // The trailing space comes from the NUL after the last argument.
                Assert.EndsWith("Conf.exe Updated Scenery Configurator Pro ", configurator);
            }
        }

        [Fact]
        public void withoutAConnectionItStartsTheConfiguratorAgainWithoutDownloading()
        {
            using (Scratch scratch = sceneryWithUpdater())
            using (UpdateServer server = new UpdateServer(5, UpdateServer.zip("Conf.exe", new byte[] { 1, 2, 3 })))
            {
                // Port 1 refuses at once, so the connection check fails.
                Assert.True(runUpdater("http://127.0.0.1:1", server.SecureAddress + "update.zip", server));
                Assert.False(server.saw("update.zip"));
                Assert.Equal(updater, File.ReadAllBytes("../Conf.exe"));
                string configurator = started(Path.GetFullPath("../Conf.exe"));
                kill(configurator);
                // Restarted with no arguments after the trailing space.
                Assert.EndsWith("Conf.exe ", configurator);
            }
        }

        [Fact]
        public void aFailedDownloadOrInstallShowsItsBanner()
        {
            using (Scratch scratch = sceneryWithUpdater())
            using (UpdateServer server = new UpdateServer(5, null))
            {
                // In-process requests, including the connection check, go through the server as
                // proxy.
                WebRequest.DefaultWebProxy = new WebProxy(server.Address);
                foreach (string banner in new[] { "Unable to connect to the server.", "An error occured during the installation." })
                {
                    // Each round needs a new Main; tracking it makes Scratch stop its timer and
                    // dispose it.
                    Upd.Main main = scratch.track(new Upd.Main());
                    main.Show();
                    // The test host's own arguments were read in place of the configurator's.
                    Upd.Configuration.Developer = Upd.Configuration.Other;
                    Upd.Configuration.CONFIGURATOR_FILENAME = "Conf.exe";
                    // The private fields and run are set and called by reflection, in place of the
                    // configurator's start.
                    typeof(Upd.Main).GetField("sourceFile", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, server.Address + "update.zip");
                    typeof(Upd.Main).GetField("destFile", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(main, Path.Combine(Upd.Configuration.TEMP_FOLDER, "update.zip"));
                    typeof(Upd.Main).GetMethod("run", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);

                    // First round: Package is null, so the 404 gives the connection banner; second
                    // round: the download succeeds but the bytes are not a zip, so the install
                    // banner follows.
                    waitFor(() => errorPanelOf(main).label.Text == banner);
                    Assert.Equal(updater, File.ReadAllBytes("../Conf.exe"));
                    // Not a zip: the download succeeds and the install fails.
                    server.Package = new byte[] { 1, 2, 3 };
                }
            }
        }
    }
}
