/*
 * Two small types for seasonal texture sets. Season reads one XML entry: the element name is its
 * tag, and its first folder child gives a source and a destination directory. A Season is valid
 * only when both directories exist, and then it records the files in the source folder.
 * SeasonConfig pairs a display name with the tag name that Season entries are matched against.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using System.Linq;
using System;

namespace _eldeNo_CustomScenConfigPro
{
    class Season
    {
        private string name;
        private string source;
        private string destination;
        private bool valid;
        private List<string> sourceFiles;

        public Season(XElement entry)
        {
            valid = false;
            name = entry.Name.LocalName;
                       
            // Only the first folder descendant counts; without one, source and destination stay
            // null, Directory.Exists returns false for them and the season is invalid.
            XElement folder = entry.Descendants("folder").FirstOrDefault();

            if(folder != null)
            {
                source = (folder.Attribute("source") != null ? folder.Attribute("source").Value : null);
                destination = (folder.Attribute("destination") != null ? folder.Attribute("destination").Value : null);
            }
            
            if (Directory.Exists(source) && Directory.Exists(destination))
            {
                valid = true;
            }
            if(valid)
            {
                // The file list is taken once, at construction; for an invalid season it is never
                // set and getSourceFiles returns null.
                sourceFiles = Directory.GetFiles(source).ToList();
            }          
        }

        public bool isValid()
        {
            return valid;
        }

        public string getName()
        {
            return name;
        }

        public List<string> getSourceFiles()
        {
            return sourceFiles;
        }

        public string getDestination()
        {
            return destination;
        }        
    }

    class SeasonConfig
    {
        public SeasonConfig(string name, string tagName)
        {
            Name = name;
            TagName = tagName;
        }

        public string Name { get; set; }

        public string TagName { get; set; }
    }
}
