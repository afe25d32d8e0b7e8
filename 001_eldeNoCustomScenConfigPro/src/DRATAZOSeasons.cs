/*
 * Builds the season switch panel for one scenery. It keeps the configured seasons whose tag
 * matches at least one scenery season, in the order of Configuration.Seasons, makes a radio button
 * for each and checks the one whose tag equals the current season. Each button then gets every
 * scenery season with its tag, the buttons are added to the panel, and the list is handed to the
 * seasons worker. resetToDefaults applies and checks the button whose tag equals a given default.
 */
using System.Collections.Generic;

namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOSeasons : DRATAZOPanel
    {
        private DRATAZODescription descriptionBox;
        private List<DRATAZOSeason> seasons;

        public DRATAZOSeasons(DRATAZOSeasonsWorker seasonsWorker, DRATAZODescription descriptionBox, Scenery scenery, 
            DRATAZOErrorPanel errorPanel, string currentSeason)
        {
            this.descriptionBox = descriptionBox;
            this.seasons = new List<DRATAZOSeason>();
            label.Text = "Season Switch";

            List<Season> scenerySeasons = scenery.getSeasons();
            List<SeasonConfig> configSeasons = new List<SeasonConfig>();

            // A config is added once, however many scenery seasons share its tag.
            foreach (SeasonConfig config in Configuration.Seasons)
            {
                foreach(Season season in scenerySeasons)
                {
                    // Tags match exactly and case-sensitively against the Season's element name.
                    if(season.getName() == config.TagName && !configSeasons.Contains(config))
                    {
                        configSeasons.Add(config);
                    }
                }
            }
            
            foreach(SeasonConfig config in configSeasons)
            {
                DRATAZOSeason dratazoSeason = new DRATAZOSeason(config, errorPanel, descriptionBox, seasonsWorker);
                // If currentSeason matches no tag, no button starts checked.
                if (currentSeason.Equals(dratazoSeason.getName()))
                {
                    dratazoSeason.Checked = true;
                }
                this.seasons.Add(dratazoSeason); 
            }

            // Seasons are attached by tag whether or not they are valid; if the scenery has two
            // entries with the Winter tag, the Winter button gets both and passes both to the
            // worker on click.
            foreach(Season season in scenery.getSeasons())
            {
                foreach(DRATAZOSeason dratazoSeason in this.seasons)
                {
                    if(season.getName().Equals(dratazoSeason.getName()))
                    {
                        dratazoSeason.addSeason(season);
                    }
                }             
            }

            addControls();
            // The worker gets the same list object this panel keeps.
            seasonsWorker.setRadioButtons(this.seasons);
        }

        public void resetToDefaults(SeasonConfig defaultSeason)
        {
            foreach (DRATAZOSeason dratazoSeason in seasons)
            {
                if (dratazoSeason.getName().Equals(defaultSeason.TagName))
                {
                    // applySeason runs before Checked is set, and setting Checked does not raise
                    // Click, so the season is applied once; with no matching tag nothing changes.
                    dratazoSeason.applySeason();
                    dratazoSeason.Checked = true;
                }
            }
        }

        private void addControls()
        {
            foreach (DRATAZOSeason season in seasons)
            {
                panel.Controls.Add(season);
            }
        }
    }
}
