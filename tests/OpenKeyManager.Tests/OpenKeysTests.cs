using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using Xunit;

namespace OpenKeyManager.Tests
{
    /// <summary>
    /// Runs OpenKeyManager.exe under Mono against a registry of its own: HKLM under MONO_REGISTRY_PATH,
    /// HKCU under HOME/.mono/registry, both in a temporary folder.
    /// </summary>
    public class OpenKeysTests : IDisposable
    {
        private const string AddinXll = "NormeRex.ExcelAddins.MyCurveFits-AddIn-packed.xll";
        private const string OtherAddin = "/R \"/opt/other/other.xll\"";
        private readonly string _root = Path.Combine(Path.GetTempPath(), "okm-" + Guid.NewGuid().ToString("N"));

        private string MachineStore => Path.Combine(_root, "machine", "LocalMachine");
        private string ExcelOptions => Path.Combine(_root, "home", ".mono", "registry", "CurrentUser",
            "software", "microsoft", "office", "16.0", "excel", "options", "values.xml");

        public OpenKeysTests()
        {
            // Excel 2016 is installed, and another add-in is already opened by it
            WriteValues(Path.Combine(MachineStore, "software", "microsoft", "office", "16.0", "excel", "installroot", "values.xml"),
                ("Path", "/opt/office/"));
            WriteValues(ExcelOptions, ("OPEN", OtherAddin));
        }

        public void Dispose() => Directory.Delete(_root, true);

        [Fact]
        public void Install_for_all_users_adds_the_open_key_and_uninstall_removes_it()
        {
            SetupAddin(allUsers: "1", installationUser: "S-1-5-21-1-2-3-1001");

            Run("/install");
            Assert.Contains("/opt/mcf/" + AddinXll, File.ReadAllText(ExcelOptions));
            Assert.Contains("/opt/other/other.xll", File.ReadAllText(ExcelOptions));

            Run("/uninstall");
            Assert.DoesNotContain(AddinXll, File.ReadAllText(ExcelOptions));
            Assert.Contains("name=\"OPEN\"", File.ReadAllText(ExcelOptions));
        }

        [Fact]
        public void Install_of_a_single_user_installation_removes_the_open_key_of_other_users()
        {
            SetupAddin(allUsers: "0", installationUser: "S-1-5-21-1-2-3-1001");
            WriteValues(ExcelOptions, ("OPEN", "/R \"/opt/mcf/" + AddinXll + "\""), ("OPEN1", OtherAddin));

            Run("/install");

            var options = File.ReadAllText(ExcelOptions);
            Assert.DoesNotContain(AddinXll, options);
            Assert.DoesNotContain("OPEN1", options);
            Assert.Contains("/opt/other/other.xll", options);
        }

        private void SetupAddin(string allUsers, string installationUser)
        {
            WriteValues(Path.Combine(MachineStore, "software", "normerex", "normerex.exceladdins.mycurvefits", "values.xml"),
                ("InstallLocation", "/opt/mcf/"), ("AllUsersInstallation", allUsers), ("InstallationUserSID", installationUser));
        }

        // A key of Mono's registry is a folder with its values in values.xml
        private static void WriteValues(string file, params (string Name, string Value)[] values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "<values>" + string.Concat(values.Select(v =>
                $"<value name=\"{v.Name}\" type=\"string\">{SecurityElement.Escape(v.Value)}</value>")) + "</values>");
        }

        private void Run(string argument)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OpenKeyManager.exe");
            var start = new ProcessStartInfo("mono", $"\"{exe}\" {argument}") { UseShellExecute = false };
            start.EnvironmentVariables["HOME"] = Path.Combine(_root, "home");
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(_root, "machine");
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
