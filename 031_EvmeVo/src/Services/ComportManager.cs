/*
 * Lists the machine's serial COM ports through a WMI query over Plug and Play entities that report
 * no configuration error. It keeps entries whose caption names a "(COMn)" port and whose DeviceId
 * carries a VID/PID pair. For each of these it yields a ComPort holding the port number and the
 * four-character vendor and product ids. GetAllComPorts is a lazy iterator, so the query runs only
 * once enumeration starts. The searcher is disposed when enumeration ends or the enumerator is
 * disposed.
 */
using System.Collections.Generic;
using System.Management;
using System.Text.RegularExpressions;
using LorsaLix.Device;

namespace EvmeVo.Services
{
    public class ComportManager : IComportManager
    {
        public IEnumerable<ComPort> GetAllComPorts()
        {
            ManagementScope connectionScope = new ManagementScope();
            SelectQuery serialQuery = new SelectQuery("SELECT * FROM Win32_PnPEntity WHERE ConfigManagerErrorCode = 0");
            using (ManagementObjectSearcher comPortSearcher = new ManagementObjectSearcher(connectionScope, serialQuery))
            {
                foreach (ManagementObject item in comPortSearcher.Get())
                {
                    object captionObject = item?["Caption"];
                    if (captionObject == null)
                        continue;
                    var caption = captionObject.ToString();

                    // A cheap first filter on the caption text; the regex below checks the exact
                    // "(COMn)" form.
                    if (!caption.Contains("(COM"))
                        continue;

                    object deviceId = item["DeviceId"];
                    if (deviceId == null)
                        continue;

                    // Matches "VID_", four characters, any one separator and "PID_" plus four
                    // characters. For example, a DeviceId of "USB\VID_1234&PID_ABCD\5" gives
                    // "VID_1234&PID_ABCD".
                    var vidPidRegex = new Regex(@"VID_.{4}.PID_.{4}", RegexOptions.IgnoreCase);

                    var actualDeviceVidPairs = vidPidRegex.Match(deviceId.ToString());
                    if (!actualDeviceVidPairs.Success)
                        continue;

                    string vid, pid;
                    // The input is the match above, so both sub-patterns in GetActualVidPid are
                    // sure to be found.
                    GetActualVidPid(actualDeviceVidPairs.Value, out vid, out pid);

                    if (!IsVidPidValid(vid, pid))
                        continue;

                    // For a caption of "USB Serial Device (COM7)" this matches "(COM7)", and the
                    // digit regex below then gives "7".
                    var comportRegex = new Regex(@"\(COM[0-9]+\)", RegexOptions.IgnoreCase);
                    var comPort = comportRegex.Match(caption);
                    if (!comPort.Success)
                        continue;

                    var correctPortRegex = new Regex(@"[0-9]+", RegexOptions.IgnoreCase);
                    var correctPort = correctPortRegex.Match(comPort.Value);
                    if (!correctPort.Success)
                        continue;

                    // The matched text holds only digits, so int.Parse sees a plain decimal
                    // string.
                    yield return new ComPort(int.Parse(correctPort.Value), vid, pid);
                }
            }
        }

        private bool IsVidPidValid(string vid, string pid)
        {
            return true;
        }

        /// <summary>
        /// Cuts the four-character "VID_" and "PID_" prefixes with Substring(4). With
        /// "VID_1234&amp;PID_ABCD", vid becomes "1234" and pid becomes "ABCD".
        /// </summary>
        private void GetActualVidPid(string vidPid, out string vid, out string pid)
        {
            var vidRegex = new Regex(@"VID_.{4}", RegexOptions.IgnoreCase);
            var pidRegex = new Regex(@"PID_.{4}", RegexOptions.IgnoreCase);

            var vidMatch = vidRegex.Match(vidPid);
            var pidMatch = pidRegex.Match(vidPid);

            vid = vidMatch.Value.Substring(4);
            pid = pidMatch.Value.Substring(4);
        }
    }
}
