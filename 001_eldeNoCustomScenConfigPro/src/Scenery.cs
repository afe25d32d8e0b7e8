/*
 * A tab page built from one scenery XML document. It reads the title, the season setup, an
 * optional logo and thumbnail, the option groups and the documentation entries, and adds matching
 * controls to the left and right panels. The title and current season are also stored in
 * Configuration, where the update request and the closing save read them. Construction order
 * matters: seasons are parsed before any controls are made, and the picture and description boxes
 * exist before option groups and seasons receive them.
 */
using MetroFramework.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace _eldeNo_CustomScenConfigPro
{
    class Scenery : DRATAZOTabPage
    {
        List<DRATAZOGroupBox> optionGroups;

        DRATAZOPictureBox pictureBox;

        DRATAZOPanoramaBox panoramaBox;

        DRATAZODescription descriptionBox;

        MetroButton reset;

        string currentSeason;
        XElement SeasonTag;

        DRATAZOSeasons seasons;
        DRATAZOSeasonsWorker seasonsWorker;

        List<Season> scenerySeasons;

        bool hasSeason;


        public Scenery(XDocument XmlSceneryDoc, string XmlSceneryDocPath)
        {
            this.XmlSceneryDoc = XmlSceneryDoc;
            this.XmlSceneryDocPath = XmlSceneryDocPath;

            // The title element is required. First throws when it is missing, and Main then
            // reports the load failure.
            this.Name = XmlSceneryDoc.Descendants("title").First().Value;
            Configuration.Scenery = this.Name;

            scenerySeasons = new List<Season>();
            SeasonTag = XmlSceneryDoc.Descendants("Seasons").FirstOrDefault();
            // Without a Seasons element the current season is Summer. A Seasons element must carry
            // a current attribute.
            currentSeason = (SeasonTag != null ? SeasonTag.Attribute("current").Value : "Summer");
            Configuration.CurrentSeason = currentSeason;


            // Runs before addSeasons, which relies on the hasSeason flag set here.
            createSeasons();

            optionGroups = new List<DRATAZOGroupBox>();

            // Created early because option groups and seasons receive these boxes, but added to
            // panelRight only after those controls are built.
            pictureBox = new DRATAZOPictureBox();
            descriptionBox = new DRATAZODescription();

            addPanoramaBox();

            addThumbnail();

            //Example Attribute: <Optiongroup name="Windsockposition" type="single" default="4" label="Windsock Position">
            addOptionGroups();

            //Example XElement: <Seasons current="USA-Winter"/> <USA-Winter/> (arbitrary)
            addSeasons();

            panelRight.Controls.Add(pictureBox);
            panelRight.Controls.Add(descriptionBox);

            //Example XElement: <doc path="modules\Documentation_Whisper_Of_The_River.pdf"/>
            addDocumentation();

            addResetButton();
        }

        public string Name
        {
            get;
            set;
        }

        public string ICAO
        {
            get;
            set;
        }

        public XDocument XmlSceneryDoc
        {
            get;
            set;
        }

        public string XmlSceneryDocPath
        {
            get;
            set;
        }

        public List<Season> getSeasons()
        {
            return scenerySeasons;
        }

        private void addPanoramaBox()
        {
            XElement logoTag = XmlSceneryDoc.Descendants("logo").FirstOrDefault();

            if (logoTag != null)
            {
                // A logo element must have a path attribute. A missing file simply leaves out the
                // panorama box.
                string path = logoTag.Attribute("path").Value;

                if (File.Exists(path))
                {
                    // The image is copied and the file-backed bitmap disposed, which releases the
                    // lock GDI+ holds on the image file.
                    using (Bitmap originalImage = new Bitmap(path))
                    {
                        Image image = new Bitmap(originalImage);
                        panoramaBox = new DRATAZOPanoramaBox();
                        panoramaBox.setImage(image);
                        this.Controls.Add(panoramaBox);
                    }
                }
            }
        }

        /*
         *  <Seasons current="USA-Winter"/>
         *      <USA-Winter/>
         */
        private void addSeasons()
        {
            // The season selector appears only when createSeasons found at least one valid season.
            // It is added to panelLeft after the option groups.
            if (hasSeason)
            {
                seasonsWorker = new DRATAZOSeasonsWorker();
                seasons = new DRATAZOSeasons(seasonsWorker, descriptionBox, this, errorPanel, currentSeason);
                panelLeft.Controls.Add(seasons);

                seasons.panel.Controls.Add(seasonsWorker);
            }
            
        }

        private void createSeasons() 
        {
            if (SeasonTag != null)
            {
                // Any child element under Seasons enables the loop. The loop then walks only the
                // direct children, parses each one into a Season, and keeps only those that pass
                // isValid.
                IEnumerable<XElement> scenerySeasons = SeasonTag.Descendants().FirstOrDefault() != null ? SeasonTag.Elements() : null;
                if (scenerySeasons != null && scenerySeasons.Count() > 0)
                {
                    foreach (XElement scenerySeason in scenerySeasons)
                    {
                        Season season = new Season(scenerySeason);
                        if (season.isValid())
                        {
                            this.scenerySeasons.Add(season);
                            hasSeason = true;
                        }
                        
                    }
                }
            }
            
        }

        private void addThumbnail()
        {
            XElement thumbnailTag = XmlSceneryDoc.Descendants("thumbnail").FirstOrDefault();
            // A thumbnail element with an existing file sets the image, copied the same way as the
            // logo. A missing element or a missing file hides the picture box.
            if (thumbnailTag != null)
            {

                string path = thumbnailTag.Attribute("path").Value;

                if (File.Exists(path))
                {
                    using (Bitmap originalImage = new Bitmap(path))
                    {
                        Image image = new Bitmap(originalImage);

                        pictureBox.setImage(image);
                    }
                }
                else
                {
                    pictureBox.Visible = false;
                    return;
                }
            }
            else
            {
                pictureBox.Visible = false;
            }
        }

        private void addOptionGroups()
        {
            // Groups follow document order. Each group receives the description box, the error
            // panel, the picture box and this page.
            foreach (XElement optiongroup in XmlSceneryDoc.Descendants("Optiongroup"))
            {
                DRATAZOGroupBox optionGroup = new DRATAZOGroupBox(optiongroup, descriptionBox, errorPanel, pictureBox, this);
                optionGroups.Add(optionGroup);
            }

            foreach (DRATAZOGroupBox optionGroup in optionGroups)
            {
                panelLeft.Controls.Add(optionGroup);
            }
        }

        private void addDocumentation()
        {
            IEnumerable<XElement> docTags = XmlSceneryDoc.Descendants("doc").FirstOrDefault() != null ? XmlSceneryDoc.Descendants("doc") : null;

            if (docTags != null)
            {
                foreach (XElement docTag in docTags)
                {
                    // A doc element without a path gets an empty path, which File.Exists rejects,
                    // so such entries and missing files are skipped.
                    string path = docTag.Attribute("path") != null ? docTag.Attribute("path").Value : "";

                    if (File.Exists(path))
                    {
                        DRATAZODocumentation doc = new DRATAZODocumentation(path, descriptionBox, errorPanel);
                        panelRight.Controls.Add(doc);
                    }
                }
            }
        }

        private void addResetButton()
        {
            reset = new MetroButton();
            reset.Text = "Reset Scenery to Default";
            reset.Click += reset_Click;
            reset.MouseEnter += reset_MouseEnter;
            // Matches the right column width from Configuration.
            reset.Width = Configuration.TABPAGE_RIGHT_WIDTH;
            panelRight.Controls.Add(reset);
        }

        void reset_MouseEnter(object sender, EventArgs e)
        {
            descriptionBox.setDescription("Reset the scenery settings to default.");
        }

        void reset_Click(object sender, EventArgs e)
        {
            resetToDefaults();
        }

        /// <summary>
        /// Resets every option group, then resets the season selector to the Summer entry, which is
        /// the same default used when no Seasons element exists.
        /// </summary>
        public void resetToDefaults()
        {
            foreach (DRATAZOGroupBox optionGroup in optionGroups)
            {
                optionGroup.resetToDefaults();
            }

            if (seasons != null)
            {
                seasons.resetToDefaults(Configuration.Summer);
            }
        }


    }
}
