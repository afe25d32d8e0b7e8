/*
 * One switchable file with an on path and an off path, read from an XML file element; it counts as
 * present when a file exists at the on path. Activation and deactivation rename the file between
 * the two paths. An optional conditional attribute names another control whose check the caller
 * tests before activating.
 */
using System.Xml.Linq;
using System.IO;
using System;

namespace _eldeNo_CustomScenConfigPro
{
    class DRATAZOFile
    {
        private string onpath;
        private string offpath;
        private string ConditionalId;
        private bool IsConditional;
        
        public DRATAZOFile(XElement file)
        {
            // The onpath and offpath attributes are read without a null check, so both must be
            // present.
            onpath = file.Attribute("onpath").Value;
            offpath = file.Attribute("offpath").Value;
            ConditionalId = (file.Attribute("conditional") != null ? file.Attribute("conditional").Value : "");
            // An empty conditional attribute counts the same as a missing one.
            IsConditional = ConditionalId != "";
        }

        public void activateFile()
        {
            // If both copies exist, the off copy is deleted and the on copy kept; if neither
            // exists, nothing happens.
            if (File.Exists(offpath) && !File.Exists(onpath))
            {
                File.Move(offpath, onpath);
            }
            else if (File.Exists(offpath))
            {
                File.Delete(offpath);
            }  
        }

        public void deactivateFile()
        {
            // The mirror of activateFile: with both copies present, the on copy is deleted and the
            // off copy kept.
            if (File.Exists(onpath) && !File.Exists(offpath))
            {
                File.Move(onpath, offpath);
            }
            else if(File.Exists(onpath))
            {
                File.Delete(onpath);
            }  
        }

        public bool isConditional()
        {
            return IsConditional;
        }

        public string conditionalId()
        {
            return ConditionalId;
        }

        public bool Exists()
        {
            if(File.Exists(onpath))
            {
                return true;
            }
            
            return false;
        }
    }
}
