/*
 * A radio button for one season in the season switch, built from a SeasonConfig. It collects every
 * scenery Season with that config's tag. On click it hands those seasons and the error panel to
 * the shared seasons worker, then stores the tag in Configuration.CurrentSeason. getName returns
 * the tag name, not the display name, and callers compare against the tag.
 */
using MetroFramework.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOSeason : MetroRadioButton
    {
        private List<Season> seasons;
        private string name;
        private string tagName;

        private DRATAZOErrorPanel errorPanel;
        private DRATAZODescription descriptionBox;
        private DRATAZOSeasonsWorker seasonsWorker;

        public DRATAZOSeason(SeasonConfig season, DRATAZOErrorPanel errorPanel, DRATAZODescription descriptionBox, 
            DRATAZOSeasonsWorker seasonsWorker)
        {
            seasons = new List<Season>();
            this.errorPanel = errorPanel;
            this.descriptionBox = descriptionBox;
            this.seasonsWorker = seasonsWorker;
            name = season.Name;
            tagName = season.TagName;
            Text = name;
            AutoSize = true;
            Click += DRATAZOSeason_Click;
            MouseEnter += DRATAZOSeason_MouseEnter;       
        }

        private void DRATAZOSeason_MouseEnter(object sender, EventArgs e)
        {
            // The hover text uses the display name, not the tag.
            descriptionBox.setDescription("Sets the texture set of the scenery to " + name + ".");
        }
             
        private void DRATAZOSeason_Click(object sender, EventArgs e)
        {
            applySeason();
        }

        public void applySeason()
        {
            seasonsWorker.run(seasons, errorPanel);
            // The current season is recorded after run returns.
            Configuration.CurrentSeason = tagName;
        }
        
        public void addSeason(Season season)
        {
            // Several scenery seasons can share one tag, and each is added to the same button.
            seasons.Add(season);
        }

        public string getName()
        {
            return tagName;
        }
    }
}
