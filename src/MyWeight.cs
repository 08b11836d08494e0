/*
 * Finds saved profiles and starts the application. ProfileItemCollection scans the numbered slot
 * files from prof01.mwd up to Settings.MaxProfilesNumber in the application folder, reading only
 * each file's header, and can also report the first unused slot. Main runs the data conversion,
 * loads the settings, maps the stored language to a culture for the resource strings and opens the
 * main form with those settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MyWeightVersionUpdate01;
using System.IO;

namespace MyWeight
{
    public class ProfileItemCollection
    {
        List<ProfileHeaderItem> phiList = new List<ProfileHeaderItem>();

        public ProfileItemCollection() { ReloadProfiles(); }

        public void ReloadProfiles()
        {
            phiList.Clear();
            for (int i = 1; i <= Settings.MaxProfilesNumber; ++i)
            {
                // Builds a two-digit slot name, so i = 3 gives prof03.mwd. Files whose header
                // reads back as null are skipped, and the list starts empty on every call.
                string fileName = string.Format("prof{0:00}.mwd", i);
                if (File.Exists(Settings.ApplicationPath + fileName))
                {
                    DataFile df = new DataFile(fileName);
                    ProfileHeaderItem phi = df.ReadProfileHeaderOnly();
                    if (phi != null)
                    {
                        phi.FileName = fileName;
                        phiList.Add(phi);
                    }
                }
            }
        }
        /// <summary>
        /// Linear search that returns the first profile with that name, or null; if two profiles
        /// share a name, the later one is never returned.
        /// </summary>
        public ProfileHeaderItem GetProfileByName(string name)
        {
            foreach (var phi in phiList)
                if (phi.Name == name) return phi;
            return null;
        }
        public ProfileHeaderItem GetProfileByFileName(string fileName)
        {
            foreach (var phi in phiList)
                if (phi.FileName == fileName) return phi;
            return null;
        }
        /// <summary>
        /// Returns the lowest-numbered slot with no file, for example prof02.mwd when only
        /// prof01.mwd exists, or an empty string when every slot is taken.
        /// </summary>
        public static string GetFreeFileName()
        {
            for (int i = 1; i <= Settings.MaxProfilesNumber; ++i)
            {
                string fileName = string.Format("prof{0:00}.mwd", i);
                if (!File.Exists(Settings.ApplicationPath + fileName)) return fileName;
            }
            return "";
        }

        public List<ProfileHeaderItem> Profiles { get { return phiList; } }
    }    

    static class Program
    {
        /// <summary>
        /// Punkt wejścia głównego aplikacji.
        /// </summary>
        [MTAThread]
        static void Main()
        {
            Conversion.ConvertData();

            Settings settings = new Settings();
            settings.ReadSettings();

            string strLocale = "";
            switch (settings.Language)
            {
            case ELanguages.Polski: strLocale = "pl"; break;
            case ELanguages.Deutsch: strLocale = "de"; break;
            case ELanguages.Ceske: strLocale = "cs"; break;
            case ELanguages.Norsk: strLocale = "no"; break;
            }
            // English leaves the locale empty, which gives the invariant culture and so the
            // default resources. This must be set before the main form is created so its strings
            // load in the chosen language.
            Properties.Resources.Culture = new System.Globalization.CultureInfo(strLocale, true);
            Application.Run(new FormMain(settings));
        }
    }
}
