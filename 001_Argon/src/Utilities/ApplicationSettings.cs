/*
 * Thin static front over PersistentSettings. Initialise makes sure the app data folder exists and
 * loads the stored settings into PersistentSettings.Instance. Every getter and setter here goes
 * through that Instance, so Initialise has to run before them. Setters only assign to the loaded
 * instance. Nothing in this class writes anything out except SavePersistentSettings and
 * ClearRecentFileList.
 */
using System.Windows.Forms;
using System.IO;

namespace Argon.Utilities
{
    public sealed class ApplicationSettings : PersistentSettings
    {
        public ApplicationSettings()
        {
        }

        #region Properties

        public static string AppDataDirectory
        {
            get { return PersistentSettings.AppDataDirectory; }
        }
       
        #endregion

        public static void AddRecentArgonFileEntry(string fileEntry)
        {
            PersistentSettings.AddRecentArgonEntry(fileEntry);
        }

        public static void AddRecentArgonBatchFileEntry(string fileEntry)
        {
            PersistentSettings.AddRecentArgonBatchEntry(fileEntry);
        }

        public static string[] GetRecentArgonFileList()
        {
            return PersistentSettings.Instance.myRecentArgonFile;
        }

        public static string[] GetRecentArgonBatchFileList()
        {
            return PersistentSettings.Instance.myRecentArgonBatchFile;
        }

        public static void Initialise()
        {
            // Directory.CreateDirectory also creates any missing parent folders, so the whole path
            // exists before the settings are loaded.
            if (!Directory.Exists(PersistentSettings.AppDataDirectory))
            {
               Directory.CreateDirectory(PersistentSettings.AppDataDirectory);
            }
            // Replaces whatever instance was there before, so values set before this call are
            // discarded.
            PersistentSettings.Instance = PersistentSettings.Load();
        }

        public static void SetUserName(string username)
        {
            PersistentSettings.Instance.myUserName = username;
        }

        public static void SetOrganisation(string organisation)
        {
            PersistentSettings.Instance.myOrganisation = organisation;
        }

        /// <summary>
        /// The time base mode is held as a plain int, not as TimeBaseModeEnum, so any conversion
        /// happens in the caller.
        /// </summary>
        public static void SetTimeBaseMode(int timeBaseMode)
        {
            PersistentSettings.Instance.myTimeBaseMode = timeBaseMode;
        }

        public static void SetDefaultTemplateLocation(string folderLocation)
        {
            PersistentSettings.Instance.myDefaultTemplateFolder = folderLocation;
        }

        public static string GetUserName()
        {
            return PersistentSettings.Instance.myUserName;
        }
        
        public static string GetOrganisation()
        {
            return PersistentSettings.Instance.myOrganisation;
        }

        public static int GetTimeBaseMode()
        {
            return PersistentSettings.Instance.myTimeBaseMode;
        }

        public static string GetDefaultTemplateLocation()
        {
            return PersistentSettings.Instance.myDefaultTemplateFolder;
        }

        public static void SavePersistentSettings()
        {
            PersistentSettings.SaveSettings();
        }

        /// <summary>
        /// Sets each slot of the recent Argon file array to null in place, keeping the array's
        /// length, and then saves the settings.
        /// </summary>
        public static void ClearRecentFileList(bool tdmsList)
        {
            string[] list = PersistentSettings.Instance.myRecentArgonFile;
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = null;
            }
            PersistentSettings.SaveSettings();
        }
        public static string GetHardCodedDefaultTemplateFolderLocation()
        {
            return PersistentSettings.GetHardCodedDefaultTemplateFolderLocation();
        }
    }
}
