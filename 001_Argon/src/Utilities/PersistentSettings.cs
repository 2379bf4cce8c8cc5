/*
 * User settings are kept as XML in PersistentSettings.xml under the roaming application data
 * folder: name, organisation, time base mode, default template folder and two recent-file lists of
 * eight entries each. One shared instance lives in a static field behind Instance. The static
 * helpers AddRecentArgonEntry, AddRecentArgonBatchEntry and SaveSettings use that field directly,
 * so it must be set first, for example by assigning Load's result to Instance. Load reads the file
 * or falls back to defaults, fills in blank fields, and quietly rewrites the file if it changed
 * anything. Each addition to a recent list saves the whole file at once.
 */
namespace Argon.Utilities
{
  using System;

  using System.IO;
  using System.Xml;
  using System.Xml.Serialization;
  using System.Windows.Forms;
  using System.Deployment.Application;
  using Argon.Properties;

  [XmlRootAttribute("PersistentSettingsList")]
  public class PersistentSettings
  {
    public PersistentSettings()
    {
      myListName = PersistentSettings.XmlListName;
      this.myUserName = string.Empty;
      this.myOrganisation = string.Empty;
      this.myTimeBaseMode = 1;
      this.myDefaultTemplateFolder = string.Empty;

      // Both lists start as MaxNumRecentItems null slots, and the add methods index every one of
      // those slots, so the arrays must keep that length.
      this.myRecentArgonFile = new string[PersistentSettings.MaxNumRecentItems];
      this.myRecentArgonBatchFile = new string[PersistentSettings.MaxNumRecentItems];
    }

    protected static string AppDataDirectory
    {
      get
      {
        return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + PersistentSettings.ManufacturerNameCurrent + @"\Argon";
      }
    }

    protected static string SettingsFilePath
    {
      get
      {
        return AppDataDirectory + @"\" + SettingsFileName;
      }
    }

    private const int MaxNumRecentItems = 8;
    protected const int MaxNumLineColourConfigs = 15;
    private const string SettingsFileName = @"PersistentSettings.xml";

    private static string DefaultLocalTemplateFolderLocation = ApplicationSettings.AppDataDirectory;

    private static PersistentSettings staticIntance = null;
    /// <summary>
    /// The getter creates a default-constructed object rather than calling Load, so settings from
    /// the file are used only if a loaded instance is assigned through the setter.
    /// </summary>
    protected static PersistentSettings Instance
    {
      get
      {
        if (staticIntance == null)
        {
          staticIntance = new PersistentSettings();
        }
        return staticIntance;
      }

      set
      {
        staticIntance = value;
      }
    }

    private const string XmlListName = @"Argon Persistent Settings";
    [XmlElement("listName")]
    public string myListName;

    [XmlElement("UserName")]
    public string myUserName;

    [XmlElement("Organisation")]
    public string myOrganisation;

    [XmlElement("TimeBaseMode")]
    public int myTimeBaseMode;

    [XmlElement("DefaultTemplateFolder")]
    public string myDefaultTemplateFolder;

    [XmlArray("RecentArgonFileCollection")]
    [XmlArrayItem("RecentArgonFile")]
    public string[] myRecentArgonFile;

    [XmlArray("RecentArgonBatchFileCollection")]
    [XmlArrayItem("RecentArgonBatchFile")]
    public string[] myRecentArgonBatchFile;

    /// <summary>
    /// Moves the entry to the front and matches existing entries without regard to case. For
    /// example, adding "c" to [A,B,C,D,...] finds it at slot 2, shifts A and B down one and gives
    /// [c,A,B,D,...]. A name not in the list starts the shift from the last slot, which drops the
    /// oldest entry.
    /// </summary>
    private bool AddRecentArgonFile(string recentArgonFile)
    {
      bool recordAdded = false;

      if (!string.IsNullOrEmpty(recentArgonFile))
      {
        recordAdded = true;

        int locationToCopyFrom = PersistentSettings.MaxNumRecentItems - 1;
        for (int entryIdx = 0; entryIdx < PersistentSettings.MaxNumRecentItems; ++entryIdx)
        {
          if (string.Compare(this.myRecentArgonFile[entryIdx], recentArgonFile, true) == 0)
          {
            locationToCopyFrom = entryIdx;
            break;
          }
        }

        // Zero means the entry is already first, so nothing is shifted or replaced.
        if (locationToCopyFrom != 0)
        {
          for (int entryIdx = locationToCopyFrom - 1; entryIdx >= 0; --entryIdx)
          {
            this.myRecentArgonFile[entryIdx + 1] = this.myRecentArgonFile[entryIdx];
          }
          this.myRecentArgonFile[0] = recentArgonFile;
        }
      }

      // The file is saved even for an empty name, when nothing changed; the return value only says
      // whether the name was non-empty.
      Save(false);

      return recordAdded;
    }

    /// <summary>
    /// Same move-to-front logic and save as AddRecentArgonFile, applied to the batch file list.
    /// </summary>
    private bool AddRecentArgonBatchFile(string recentArgonBatchFile)
    {
      bool recordAdded = false;

      if (!string.IsNullOrEmpty(recentArgonBatchFile))
      {
        recordAdded = true;

        int locationToCopyFrom = PersistentSettings.MaxNumRecentItems - 1;
        for (int entryIdx = 0; entryIdx < PersistentSettings.MaxNumRecentItems; ++entryIdx)
        {
          if (string.Compare(this.myRecentArgonBatchFile[entryIdx], recentArgonBatchFile, true) == 0)
          {
            locationToCopyFrom = entryIdx;
            break;
          }
        }

        if (locationToCopyFrom != 0)
        {
          for (int entryIdx = locationToCopyFrom - 1; entryIdx >= 0; --entryIdx)
          {
            this.myRecentArgonBatchFile[entryIdx + 1] = this.myRecentArgonBatchFile[entryIdx];
          }
          this.myRecentArgonBatchFile[0] = recentArgonBatchFile;
        }
      }

      Save(false);

      return recordAdded;
    }

    private bool Save(bool ignoreError)
    {
      bool dataSaved = false;
      XmlSerializer serializer = new XmlSerializer(typeof(PersistentSettings));

      try
      {
        // FileMode.Create replaces any existing file. Any failure makes Save return false and,
        // unless ignoreError is set, shows an error box.
        using (FileStream xmlFileStream = new FileStream(SettingsFilePath, FileMode.Create))
        {
          serializer.Serialize(xmlFileStream, this);
          xmlFileStream.Close();
        }

        dataSaved = true;
      }
      catch (Exception)
      {
        if (!ignoreError)
        {
          MessageBox.Show("Error: Can not save Persistent Settings", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
      }

      return dataSaved;
    }

    protected static PersistentSettings Load()
    {
      PersistentSettings loadedPersistentSettings = null;

      // A missing, unreadable or invalid file gives a default-constructed object instead of an
      // error.
      try
      {
        using (FileStream xmlFileStream = new FileStream(SettingsFilePath, FileMode.Open))
        {
          XmlSerializer serializer = new XmlSerializer(typeof(PersistentSettings));
          loadedPersistentSettings = (PersistentSettings)serializer.Deserialize(xmlFileStream);
        }
      }
      catch (Exception)
      {
        loadedPersistentSettings = new PersistentSettings();
      }

      bool settingsChanged = false;

      // Swap user-name and/or organisation in case we currently have a
      // silent install with it's default configuration
      if (string.IsNullOrEmpty(loadedPersistentSettings.myUserName) && string.IsNullOrEmpty(loadedPersistentSettings.myOrganisation))
      {
        // Reached only when both fields are blank; each value is copied from the application
        // Settings only if it is non-empty there.
        if (!string.IsNullOrEmpty(Settings.Default.UserName))
        {
          loadedPersistentSettings.myUserName = Settings.Default.UserName;
          settingsChanged = true;
        }

        if (!string.IsNullOrEmpty(Settings.Default.Organisation))
        {
          loadedPersistentSettings.myOrganisation = Settings.Default.Organisation;
          settingsChanged = true;
        }
      }

      // A blank template folder gets the deployment-dependent default, and the previous network
      // location is replaced by the current one.
      if (string.IsNullOrEmpty(loadedPersistentSettings.myDefaultTemplateFolder))
      {
        loadedPersistentSettings.myDefaultTemplateFolder = GetHardCodedDefaultTemplateFolderLocation();
        settingsChanged = true;
      }
      else if (loadedPersistentSettings.myDefaultTemplateFolder == PrevDefaultNetworkTemplateFolderLocation)
      {
        loadedPersistentSettings.myDefaultTemplateFolder = DefaultNetworkTemplateFolderLocation;
        settingsChanged = true;
      }

      if (settingsChanged)
      {
        // Save(true) already catches its own failures and shows nothing, and the same object is
        // returned whether or not the write succeeded.
        try
        {
          // If it fails, it fails - doesn't have to be saved
          loadedPersistentSettings.Save(true);
        }
        catch (Exception)
        {
          // Nothing
        }
      }

      return loadedPersistentSettings;
    }

    protected static string GetHardCodedDefaultTemplateFolderLocation()
    {
      string defaultTemplateFolder = string.Empty;

      // A network-deployed (ClickOnce) install uses the network share; any other install uses the
      // local folder taken from ApplicationSettings.
      if (ApplicationDeployment.IsNetworkDeployed)
      {
        defaultTemplateFolder = PersistentSettings.DefaultNetworkTemplateFolderLocation;
      }
      else
      {
        defaultTemplateFolder = PersistentSettings.DefaultLocalTemplateFolderLocation;
      }

      return defaultTemplateFolder;
    }
    
    private const string ManufacturerNameCurrent = @"Network Earthing";
    private const string PrevDefaultNetworkTemplateFolderLocation = @"\\archive-files.example\Projects\Network Earthing\Standards Committee Work\ENA - Earthing Standards Working Group\Argon";
    private const string DefaultNetworkTemplateFolderLocation = @"\\team-files.example\E&IC\Standards Committee Work\ENA - Earthing Stds Wkg Grp\Argon";

    #region Argon Program Support Functions
    /// <summary>
    /// These helpers use the static field rather than Instance, so they fail if no instance has
    /// been created or assigned yet.
    /// </summary>
    protected static void AddRecentArgonEntry(string recentArgonEntry)
    {
      staticIntance.AddRecentArgonFile(recentArgonEntry);
    }

    protected static void AddRecentArgonBatchEntry(string recentArgonEntry)
    {
      staticIntance.AddRecentArgonBatchFile(recentArgonEntry);
    }

    protected static void SaveSettings()
    {
      staticIntance.Save(false);
    }

    #endregion
  }
}
