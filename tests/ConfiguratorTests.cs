/*
 * Drives the configurator from outside through its real forms and controls. Each test opens it
 * inside a Scratch scope, acts on controls found by caption or type, and then checks the files in
 * the working folder, the checked and enabled states, the banners and the XML written on closing.
 * The private helpers walk the main form's control tree, taking its one tab page as the Scenery
 * and finding options by exact caption. Two banners are in play: errorPanelOf gives the main
 * form's banner, used for loading, simulator and browser errors, while each Scenery tab has its
 * own banner for season copies and the documentation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using MetroFramework;
using MetroFramework.Controls;
using Xunit;
using Conf = _eldeNo_CustomScenConfigPro;
using static Tests.User;

namespace Tests
{
    public class ConfiguratorTests
    {
        /// <summary>
        /// Single throws unless the form holds exactly one MetroTabControl with exactly one page,
        /// and the cast fails unless that page is a Scenery. A test whose XML fails to load
        /// therefore checks the tab control directly instead.
        /// </summary>
        private static Conf.Scenery sceneryOf(Conf.Main main)
        {
            return (Conf.Scenery)main.Controls.OfType<MetroTabControl>().Single().TabPages.Cast<TabPage>().Single();
        }

        private static Conf.DRATAZOErrorPanel errorPanelOf(Conf.Main main)
        {
            return main.Controls.OfType<Conf.DRATAZOErrorPanel>().Single();
        }

        /// <summary>
        /// Matches the caption exactly, case included. The ButtonBase bound lets this one helper
        /// find checkboxes, radio buttons and the reset MetroButton.
        /// </summary>
        private static T option<T>(Control scenery, string text) where T : ButtonBase
        {
            return find<T>(scenery, c => c.Text == text);
        }

        /// <summary>
        /// Returns null when no DRATAZOMessageBox is shown, which makes the caller's StartsWith
        /// fail. Main is private, static and parameterless, so it is reached by reflection and
        /// invoked with a null target and null arguments. The handler is registered before the call
        /// because Main shows the box itself.
        /// </summary>
        private static string startMessage()
        {
            string message = null;
            onOwnThread(() =>
            {
                whenShown<Conf.DRATAZOMessageBox>(box => message = box.textBox.Text);
                typeof(Conf.Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            });
            return message;
        }

        [Fact]
        public void startStopsOutsideASceneryFolderAndWhileASimulatorRuns()
        {
            // Scratch(false) gives a folder that the start rejects as lacking its necessary files.
            // The default Scratch passes that check, so with the FSX Simulator in scope the start
            // stops at the running-simulator check instead.
            using (new Scratch(false))
            {
                Assert.StartsWith("Necessary files could not be found.", startMessage());
            }
            using (new Scratch())
            using (new Simulator("fsx"))
            {
                Assert.StartsWith("FSX is running!", startMessage());
            }
        }

        [Fact]
        public void openingASceneryFillsItsTabAndMenuInTheThemeItAsksFor()
        {
            using (Scratch scratch = new Scratch())
            {
                Conf.Main main = scratch.openMain();
                Conf.Scenery scenery = sceneryOf(main);

                // The heading, the box order and the initial states come from the scratch XML.
                // Animated people and North start on, Parked cars and South start off, and the
                // season starts as Summer.
                Assert.Equal("Example Airfield", main.heading.Text);
                Assert.Equal(new[] { "Static Objects", "Windsock Position", "Season Switch" }, scenery.panelLeft.Controls.OfType<Conf.DRATAZOPanel>().Select(p => p.label.Text));
                Assert.True(option<CheckBox>(scenery, "Animated people").Checked);
                Assert.False(option<CheckBox>(scenery, "Parked cars").Checked);
                Assert.True(option<RadioButton>(scenery, "North").Checked);
                Assert.False(option<RadioButton>(scenery, "South").Checked);
                Assert.True(option<RadioButton>(scenery, "Summer").Checked);
                // The right column holds the picture, description, documentation link and reset
                // button in that order.
                Assert.Equal(new[] { typeof(Conf.DRATAZOPictureBox), typeof(Conf.DRATAZODescription), typeof(Conf.DRATAZODocumentation), typeof(MetroButton) }, scenery.panelRight.Controls.Cast<Control>().Select(c => c.GetType()));
                Assert.True(scenery.panelRight.Controls[0].Visible);
                Assert.Equal(3, main.Controls.OfType<Conf.DRATAZOMenu>().Single().Controls.Count);
                Assert.Equal(MetroThemeStyle.Dark, main.Theme);
            }
            using (Scratch scratch = new Scratch())
            {
                // Switching the XML style from Dark to Light flips the form's theme. The heading
                // turns black because the stub's foreColor for Light is Color.Black.
                scratch.editXml("style=\"Dark\"", "style=\"Light\"");
                Conf.Main main = scratch.openMain();

                Assert.Equal(MetroThemeStyle.Light, main.Theme);
                Assert.Equal(System.Drawing.Color.Black, main.heading.ForeColor);
            }
        }

        [Fact]
        public void aBrokenXmlShowsTheRedBannerAndAnEmptyWindow()
        {
            using (Scratch scratch = new Scratch())
            {
                // Dropping the closing bracket of <title> makes the XML malformed. Loading must
                // still open the window, showing the main form's banner, no tab pages and an empty
                // heading.
                scratch.editXml("<title>", "<title");
                Conf.Main main = scratch.openMain();

                Assert.Equal("The scenery configuration could not be loaded. Click for details.", errorPanelOf(main).label.Text);
                Assert.Empty(main.Controls.OfType<MetroTabControl>().Single().TabPages);
                Assert.Equal("", main.heading.Text);
            }
        }

        [Fact]
        public void missingFilesAreLeftOutAndSwitchNothing()
        {
            using (Scratch scratch = new Scratch())
            {
                // Each deletion removes one optional input. Without the PDF the documentation link
                // is left out, and without the thumbnail the picture stays hidden. Without
                // cars.bgl.off, checking Parked cars has nothing to rename, so no cars.bgl
                // appears.
                File.Delete("docs/Documentation.pdf");
                File.Delete("images/thumbnail.png");
                File.Delete("scenery/cars.bgl.off");
                Conf.Scenery scenery = sceneryOf(scratch.openMain());

                Assert.Empty(scenery.panelRight.Controls.OfType<Conf.DRATAZODocumentation>());
                Assert.False(scenery.panelRight.Controls.OfType<Conf.DRATAZOPictureBox>().Single().Visible);
                click(option<CheckBox>(scenery, "Parked cars"));
                Assert.False(File.Exists("scenery/cars.bgl"));
            }
        }

        [Fact]
        public void aCheckboxRenamesItsFilesAndItsConditionalFileFollowsTheRadioButton()
        {
            using (Scratch scratch = new Scratch())
            {
                Conf.Scenery scenery = sceneryOf(scratch.openMain());
                CheckBox cars = option<CheckBox>(scenery, "Parked cars");
                CheckBox people = option<CheckBox>(scenery, "Animated people");

                // Checking renames cars.bgl.off to cars.bgl, and unchecking renames it back.
                click(cars);
                Assert.True(File.Exists("scenery/cars.bgl"));
                Assert.False(File.Exists("scenery/cars.bgl.off"));
                click(cars);
                Assert.True(File.Exists("scenery/cars.bgl.off"));
                Assert.False(File.Exists("scenery/cars.bgl"));

                // Trace of the conditional file: with North on, unchecking Animated people turns
                // off both people.bgl and people_north.bgl. With South chosen, checking it again
                // turns on only people.bgl. people_north.bgl comes back only after North is chosen
                // again with the box rechecked.
                click(people);
                Assert.True(File.Exists("scenery/people.bgl.off"));
                Assert.True(File.Exists("scenery/people_north.bgl.off"));
                click(option<RadioButton>(scenery, "South"));
                click(people);
                Assert.True(File.Exists("scenery/people.bgl"));
                Assert.True(File.Exists("scenery/people_north.bgl.off"));
                click(people);
                click(option<RadioButton>(scenery, "North"));
                click(people);
                Assert.True(File.Exists("scenery/people_north.bgl"));
            }
        }

        [Fact]
        public void aRadioButtonSwitchesItsFilesOnAndItsSiblingsOffWithItsConditionalFileFollowingTheCheckbox()
        {
            using (Scratch scratch = new Scratch())
            {
                Conf.Scenery scenery = sceneryOf(scratch.openMain());

                // South turns windsock_south on and its sibling windsock_north off. cars_south
                // stays off because Parked cars is unchecked.
                click(option<RadioButton>(scenery, "South"));
                Assert.True(File.Exists("scenery/windsock_south.bgl"));
                Assert.True(File.Exists("scenery/windsock_north.bgl.off"));
                Assert.True(File.Exists("scenery/cars_south.bgl.off"));

                // Parked cars is checked before the round trip to North, so choosing South again
                // must now turn cars_south on.
                click(option<CheckBox>(scenery, "Parked cars"));
                click(option<RadioButton>(scenery, "North"));
                Assert.True(File.Exists("scenery/windsock_north.bgl"));
                Assert.True(File.Exists("scenery/windsock_south.bgl.off"));
                click(option<RadioButton>(scenery, "South"));
                Assert.True(File.Exists("scenery/cars_south.bgl"));
            }
        }

        [Fact]
        public void aSeasonCopiesItsFilesWhileHoldingTheButtonsAndIsSavedOnClosing()
        {
            using (Scratch scratch = new Scratch())
            {
                // A second Winter entry: still one Winter button, which copies both.
                scratch.editXml("</Seasons>", "<Winter><folder source=\"texture/Winter\" destination=\"images\"/></Winter></Seasons>");
                Conf.Main main = scratch.openMain();
                RadioButton winter = option<RadioButton>(sceneryOf(main), "Winter");

                click(winter);
                // Checked straight after the click, while the background copy still holds the
                // season buttons. waitFor then treats their release as the sign that the copy has
                // finished.
                Assert.False(winter.Enabled);
                waitFor(() => winter.Enabled);
                Assert.Equal("winter ground", File.ReadAllText("texture/ground.txt").Trim());
                Assert.Equal("winter ground", File.ReadAllText("images/ground.txt").Trim());

                // The chosen season is written back into scenery.xml only when the window closes.
                main.Close();
                Assert.Contains("current=\"Winter\"", File.ReadAllText("scripts/scenery.xml"));
            }
        }

        [Fact]
        public void aFailedSeasonCopyShowsTheBannerWithItsDetails()
        {
            using (Scratch scratch = new Scratch())
            {
                Conf.Scenery scenery = sceneryOf(scratch.openMain());
                RadioButton winter = option<RadioButton>(scenery, "Winter");
                // Removing a Winter source file after opening makes the background copy fail. The
                // failure shows on the tab page's own banner, whose label appends Click for
                // details. to the message.
                File.Delete("texture/Winter/ground.txt");

                click(winter);
                waitFor(() => winter.Enabled);
                Assert.True(scenery.errorPanel.Visible);
                Assert.Equal("The season could not be switched. Click for details.", scenery.errorPanel.label.Text);
            }
        }

        [Fact]
        public void resetPutsEveryOptionAndTheSeasonBackToTheDefaults()
        {
            using (Scratch scratch = new Scratch())
            {
                Conf.Scenery scenery = sceneryOf(scratch.openMain());
                RadioButton winter = option<RadioButton>(scenery, "Winter");
                click(option<CheckBox>(scenery, "Parked cars"));
                click(option<CheckBox>(scenery, "Animated people"));
                click(option<RadioButton>(scenery, "South"));
                click(winter);
                waitFor(() => winter.Enabled);

                // Reset also switches the season back by copying, so the test waits for the season
                // buttons again before checking.
                click(option<MetroButton>(scenery, "Reset Scenery to Default"));
                waitFor(() => winter.Enabled);

                // The expected names are the initial defaults: Parked cars and cars_south off,
                // Animated people and people_north on, North on and South off. The ordinal sort
                // makes the comparison independent of the order in which Directory.GetFiles
                // returns names.
                Assert.Equal(new[] { "cars.bgl.off", "cars_south.bgl.off", "people.bgl", "people_north.bgl", "windsock_north.bgl", "windsock_south.bgl.off" }, Directory.GetFiles("scenery").Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
                Assert.True(option<RadioButton>(scenery, "North").Checked);
                Assert.True(option<RadioButton>(scenery, "Summer").Checked);
                Assert.Equal("summer ground", File.ReadAllText("texture/ground.txt").Trim());
                Assert.Equal("Summer", Conf.Configuration.CurrentSeason);
            }
        }

        [Fact]
        public void hoveringShowsTheDescriptionAndTheOptionsThumbnail()
        {
            using (Scratch scratch = new Scratch())
            {
                Conf.Scenery scenery = sceneryOf(scratch.openMain());
                Conf.DRATAZODescription description = find<Conf.DRATAZODescription>(scenery, d => true);
                Conf.DRATAZOPictureBox picture = find<Conf.DRATAZOPictureBox>(scenery, p => true);

                // The picture shows on the hover over Animated people and hides again on the hover
                // over Parked cars, so visibility is decided per option.
                hover(option<CheckBox>(scenery, "Animated people"));
                Assert.Equal("People walking on the apron.", description.Text);
                Assert.True(picture.Visible);
                hover(option<CheckBox>(scenery, "Parked cars"));
                Assert.Equal("Cars in the parking lot.", description.Text);
                Assert.False(picture.Visible);
                hover(option<RadioButton>(scenery, "Winter"));
                Assert.Equal("Sets the texture set of the scenery to Winter.", description.Text);
                hover(find<Conf.DRATAZODocumentation>(scenery, d => true));
                Assert.StartsWith("Click to open the documentation", description.Text);
                hover(option<MetroButton>(scenery, "Reset Scenery to Default"));
                Assert.Equal("Reset the scenery settings to default.", description.Text);
            }
        }

        [Fact]
        public void theDocumentationButtonReportsThatNoProgramOpenedIt()
        {
            using (Scratch scratch = new Scratch())
            {
                Conf.Scenery scenery = sceneryOf(scratch.openMain());

                // The click is expected not to open the PDF, and the failure lands on the tab
                // page's banner rather than the main form's.
                click(find<Conf.DRATAZODocumentation>(scenery, d => true));
                Assert.Equal("Could not start the default PDF program!", scenery.errorPanel.label.Text);
            }
        }

        [Fact]
        public void theMenuShowsTheAboutBoxAndItsLinksOnlyWhereTheyAreSet()
        {
            using (Scratch scratch = new Scratch())
            {
                Conf.Main main = scratch.openMain();
                Control[] items = main.Controls.OfType<Conf.DRATAZOMenu>().Single().Controls.Cast<Control>().ToArray();
                List<string> about = null;

                whenShown<Conf.DRATAZOMessageBox>(box => about = all(box.panel).OfType<Label>().Select(l => l.Text).ToList());
                // The first menu item opens the about box. The handler collects every Label inside
                // the box's panel, whose text comes from the scratch XML and the running product
                // version.
                click(items[0]);
                Assert.Equal(new[] { "eldeNo - Scenery Configurator Pro v" + main.ProductVersion, "Licensed to Example Airfield", "Icons from flaticon.com", "© 2017 eldeNo Scenery Design" }, about);

                // The second menu item opens a link. The test expects the browser start to fail
                // and the main form's banner to report it.
                click(items[1]);
                Assert.Equal("Could not start your default browser.", errorPanelOf(main).label.Text);
            }
            using (Scratch scratch = new Scratch())
            {
                // Blanking one link in the XML drops its menu item, so three items become two.
                scratch.editXml("https://www.facebook.com/example", "");
                Assert.Equal(2, scratch.openMain().Controls.OfType<Conf.DRATAZOMenu>().Single().Controls.Count);
            }
        }

        [Fact]
        public void theBannerOpensEveryMessageSinceItWasLastDismissed()
        {
            using (Scratch scratch = new Scratch())
            {
                Conf.DRATAZOErrorPanel banner = errorPanelOf(scratch.openMain());
                string report = null;
                // Two messages set before any click pile up. One click on the label then opens a
                // single report holding both details and hides the banner.
                banner.setMessage("First.", "first detail", new Exception());
                banner.setMessage("Second.", "second detail", new Exception());

                whenShown<Conf.DRATAZOMailerErrorReport>(form => report = form.Controls.OfType<MetroTextBox>().Single().Text);
                click(banner.label);
                Assert.Contains("first detail", report);
                Assert.Contains("second detail", report);
                Assert.False(banner.Visible);

                // Dismissing the banner with its close button also discards the message it held,
                // so the next report holds only the fourth detail. Trim removes the whitespace
                // around the report text.
                banner.setMessage("Third.", "third detail", new Exception());
                click(banner.close);
                Assert.False(banner.Visible);
                banner.setMessage("Fourth.", "fourth detail", new Exception());
                whenShown<Conf.DRATAZOMailerErrorReport>(form => report = form.Controls.OfType<MetroTextBox>().Single().Text);
                click(banner.label);
                Assert.Equal("fourth detail", report.Trim());
            }
        }

        [Fact]
        public void aRunningSimulatorDisablesTheWindowUntilItCloses()
        {
            using (Scratch scratch = new Scratch())
            {
                Conf.Main main = scratch.openMain();
                // The private timer handler is invoked directly with a null sender, so the test
                // does not wait for the timer to fire.
                MethodInfo tick = typeof(Conf.Main).GetMethod("timer_Tick", BindingFlags.NonPublic | BindingFlags.Instance);
                MetroTabControl tabs = main.Controls.OfType<MetroTabControl>().Single();

                using (new Simulator("prepar3d"))
                {
                    // While the Prepar3D Simulator is in scope, a tick shows the banner and
                    // disables the tabs and the menu. After the Simulator is disposed, the next
                    // tick hides the banner and enables the tabs again.
                    tick.Invoke(main, new object[] { null, EventArgs.Empty });
                    Assert.StartsWith("Prepar3D is running!", errorPanelOf(main).label.Text);
                    Assert.False(tabs.Enabled);
                    Assert.False(main.Controls.OfType<Conf.DRATAZOMenu>().Single().Enabled);
                }
                tick.Invoke(main, new object[] { null, EventArgs.Empty });
                Assert.False(errorPanelOf(main).Visible);
                Assert.True(tabs.Enabled);
            }
        }

        [Fact]
        public void aNewerVersionOnTheServerShowsTheUpdateBannerAndAnOlderOneDoesNot()
        {
            using (Scratch scratch = new Scratch())
            using (UpdateServer server = new UpdateServer(9999, null))
            {
                // Both the default proxy and the API address point at the local server, so the
                // update check reaches it. Both are static settings that stay set after this test.
                WebRequest.DefaultWebProxy = new WebProxy(server.Address);
                Conf.Configuration.API = server.Address + "api?";
                Conf.Scenery scenery = sceneryOf(scratch.openMain());

                waitFor(() => scenery.updatePanel.Visible);
                Assert.Equal("Update for this program available! Click here to apply the update.", scenery.updatePanel.label.Text);
                // The request body must name the scenery taken from the XML.
                Assert.True(server.saw("\"Scenery\":\"Example Airfield\""));

                // With the server reporting version 1, a reopened window must not show the banner.
                // Since nothing signals a check that finds no update, the test waits a fixed three
                // seconds before asserting.
                server.Version = 1;
                scenery = sceneryOf(scratch.openMain());
                Stopwatch watch = Stopwatch.StartNew();
                waitFor(() => watch.Elapsed.TotalSeconds > 3);
                Assert.False(scenery.updatePanel.Visible);
            }
        }

        [Fact]
        public void clickingTheUpdateBannerExtractsAndStartsTheUpdater()
        {
            using (new Scratch())
            {
                onOwnThread(() =>
                {
                    // The banner is built directly rather than through the update check, so the
                    // url and version passed here are exactly what the updater must receive.
                    Conf.DRATAZOUpdatePanel banner = new Conf.DRATAZOUpdatePanel();
                    banner.setMessageConfiguratorUpdate("Update", new Conf.DRATAZOErrorPanel(), "http://127.0.0.1:1/update.zip", 4321);
                    click(banner.label);
                });

                // The extracted file must load as a .NET assembly named Updater, not merely exist
                // at that path.
                Assert.Equal("Updater", AssemblyName.GetAssemblyName("modules/Updater.exe").Name);
                string updater = started(Path.GetFullPath("modules/Updater.exe"));
                // The expected command line follows the Arguments built in
                // DRATAZOUpdatePanel_Click: url, version, Other, then the configurator's assembly
                // name.
                Assert.EndsWith("Updater.exe http://127.0.0.1:1/update.zip 4321 Other 001_eldeNoCustomScenConfigPro.exe ", updater);
                // The updater really was started, so it is stopped here rather than left running
                // after the test.
                kill(updater);
            }
        }
    }
}
