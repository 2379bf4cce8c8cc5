/*
 * Static helpers for Windows path strings: taking the file name after the last backslash,
 * replacing every match of a substring under a chosen comparison, and deciding whether a path is
 * UNC. A path counts as UNC if it starts with two backslashes, or if WMI reports its drive letter
 * as a network drive; IsUNCPath relies on CheckUNCPath for that lookup.
 */
using System;


using System.Linq;

using System.Text;


namespace Argon.Utilities
{
  using System.IO;
  using System.Management;

  public class GlobalUtilities
  {
    /// <summary>
    /// Returns empty for null or empty input, for a path with no backslash, or for one ending in a
    /// backslash; for example "C:\a\b.txt" gives "b.txt".
    /// </summary>
    public static string GetFilenameFromPath(string filePath)
    {
      string filenameOnly = string.Empty;

      if (!string.IsNullOrEmpty(filePath))
      {
        int locationOfLastSlash = filePath.LastIndexOf('\\');
        if ((locationOfLastSlash != -1) && (filePath.Length > (locationOfLastSlash + 1)))
        {
          filenameOnly = filePath.Substring(locationOfLastSlash + 1);
        }
      }

      return filenameOnly;
    }

    public static string ReplaceString(string str, string oldValue, string newValue, StringComparison comparison)
    {
      StringBuilder sb = new StringBuilder();

      int previousIndex = 0;
      // The search resumes just past each match, so the inserted newValue is never rescanned;
      // replacing "x" with "-" in "aXbx" under OrdinalIgnoreCase gives "a-b-".
      int index = str.IndexOf(oldValue, comparison);
      while (index != -1)
      {
        sb.Append(str.Substring(previousIndex, index - previousIndex));
        sb.Append(newValue);
        index += oldValue.Length;

        previousIndex = index;
        index = str.IndexOf(oldValue, index, comparison);
      }
      sb.Append(str.Substring(previousIndex));

      return sb.ToString();
    }

    // Check the path passed in is a UNC path, this function will return a Boolean value if the path is UNC.
    public static bool IsUNCPath(string path)
    {
      bool isUNC = false;

      // The path must not be null, because this check runs outside the try.
      if (path.StartsWith(@"\\"))
      {
        isUNC = true;
      }
      else
      {
        // Any WMI failure is swallowed, and the path is then reported as not UNC.
        try
        {
          // Paths of three or more characters are cut to the drive part, e.g. "Z:\data" becomes "Z:",
          // then quoted to match the text of the WMI object path.
          string driveName = path;
          if (path.Length >= 3)
          {
            driveName = path.Substring(0, 2);
          }
          driveName = "\"" + driveName + "\"";
          if (!string.IsNullOrEmpty(CheckUNCPath(driveName)))
          {
            isUNC = true;
          }
        }
        catch (Exception)
        {
          // do nothing
        }
      }

      return isUNC;
    }

    /// <summary>
    /// Returns null when no logical disk matches.
    /// </summary>
    private static String CheckUNCPath(String mappedDrive)
    {
      ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery("Win32_LogicalDisk"));
      ManagementPath path = null;
      ManagementObject share = null;
      String uncPath = null;

      foreach (ManagementObject queryObj in searcher.Get())
      {
        path = queryObj.Path;
        // The match tests whether the quoted drive text appears in the object path, such as "Z:"
        // in a path ending DeviceID="Z:".
        if (path.ToString().Contains(mappedDrive))
        {
          share = new ManagementObject(path);
          // WMI DriveType 4 is a network drive, and its ProviderName holds the share path.
          if (Convert.ToUInt32(share["DriveType"]) == 4)
          {
            uncPath = Convert.ToString(share["ProviderName"]);
            break;
          }
        }
      }

      return uncPath;
    }
  }
}
