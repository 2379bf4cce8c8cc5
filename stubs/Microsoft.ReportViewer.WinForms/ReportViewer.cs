// Stands in for Microsoft.Reporting.WinForms (ReportViewer, LocalReport, ReportDataSource, ReportParameter): no RDLC
// renderer; the viewer shows the report's parameters and each data table (its own and its subreports') in tabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public enum DisplayMode { Normal, PrintLayout }
    public enum ZoomMode { Percent, PageWidth }

    public class ReportParameter
    {
        public ReportParameter() { }
        public ReportParameter(string name) { Name = name; }
        public ReportParameter(string name, string value) { Name = name; Values.Add(value); }
        public ReportParameter(string name, string[] values) { Name = name; Values.AddRange(values); }
        public string Name { get; set; }
        public System.Collections.Specialized.StringCollection Values { get; } = new System.Collections.Specialized.StringCollection();
        public bool Visible { get; set; } = true;
    }

    public class ReportDataSource
    {
        public ReportDataSource() { }
        public ReportDataSource(string name) { Name = name; }
        public ReportDataSource(string name, object dataSourceValue) { Name = name; Value = dataSourceValue; }
        public ReportDataSource(string name, DataTable dataSourceValue) { Name = name; Value = dataSourceValue; }
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public sealed class ReportDataSourceCollection : Collection<ReportDataSource>
    {
        public ReportDataSource this[string name] => this.FirstOrDefault(d => d.Name == name);
    }

    public class SubreportProcessingEventArgs : EventArgs
    {
        internal SubreportProcessingEventArgs(string reportPath, IList<ReportParameter> parameters)
        {
            ReportPath = reportPath;
            Parameters = parameters;
        }
        public string ReportPath { get; }
        public IList<ReportParameter> Parameters { get; }
        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();
    }

    public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

    public class LocalReport
    {
        readonly Dictionary<string, ReportParameter> parameters = new Dictionary<string, ReportParameter>();

        public string ReportEmbeddedResource { get; set; }
        public string ReportPath { get; set; }
        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();
        public event SubreportProcessingEventHandler SubreportProcessing;

        public void SetParameters(ReportParameter parameter) { parameters[parameter.Name] = parameter; }
        public void SetParameters(IEnumerable<ReportParameter> list) { foreach (var p in list) SetParameters(p); }
        internal IList<ReportParameter> GetParameters() => parameters.Values.ToList();
        public void Refresh() { }

        /// <summary>The report definition text (the embedded resource in any loaded assembly, or the file).</summary>
        internal string LoadDefinition(out string resourcePrefix, out Assembly owner)
        {
            resourcePrefix = ""; owner = null;
            if (!string.IsNullOrEmpty(ReportEmbeddedResource))
            {
                int dot = ReportEmbeddedResource.LastIndexOf('.', Math.Max(0, ReportEmbeddedResource.Length - 6));
                resourcePrefix = dot > 0 ? ReportEmbeddedResource.Substring(0, dot + 1) : "";
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (asm.IsDynamic) continue;
                    Stream s;
                    try { s = asm.GetManifestResourceStream(ReportEmbeddedResource); } catch { continue; }
                    if (s == null) continue;
                    owner = asm;
                    using (var r = new StreamReader(s)) return r.ReadToEnd();
                }
                return null;
            }
            return !string.IsNullOrEmpty(ReportPath) && File.Exists(ReportPath) ? File.ReadAllText(ReportPath) : null;
        }

        /// <summary>Asks the handler for each subreport's data: those the definition names, else the other .rdlc
        /// resources beside it.</summary>
        internal List<KeyValuePair<string, ReportDataSourceCollection>> ProcessSubreports()
        {
            var result = new List<KeyValuePair<string, ReportDataSourceCollection>>();
            string text = LoadDefinition(out var prefix, out var owner);
            var paths = new List<string>();
            if (text != null)
            {
                try
                {
                    foreach (var e in XDocument.Parse(text).Descendants().Where(x => x.Name.LocalName == "ReportName"))
                        paths.Add(prefix + e.Value.Trim() + ".rdlc");
                }
                catch (System.Xml.XmlException) { }
            }
            if (paths.Count == 0 && owner != null)
                paths.AddRange(owner.GetManifestResourceNames().Where(n => n != ReportEmbeddedResource && n.StartsWith(prefix) && n.EndsWith(".rdlc")));
            foreach (var path in paths.Distinct())
            {
                var args = new SubreportProcessingEventArgs(path, GetParameters());
                SubreportProcessing?.Invoke(this, args);
                result.Add(new KeyValuePair<string, ReportDataSourceCollection>(path, args.DataSources));
            }
            return result;
        }
    }

    public class ReportViewer : UserControl
    {
        readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

        public ReportViewer() { Controls.Add(tabs); }

        public LocalReport LocalReport { get; } = new LocalReport();
        public ZoomMode ZoomMode { get; set; }
        public int ZoomPercent { get; set; } = 100;
        public DisplayMode DisplayMode { get; private set; }

        public void SetDisplayMode(DisplayMode mode) { DisplayMode = mode; }

        /// <summary>Processes the report: fetches subreport data and shows every table.</summary>
        public void RefreshReport()
        {
            var subreports = LocalReport.ProcessSubreports();
            tabs.TabPages.Clear();
            var pars = LocalReport.GetParameters();
            if (pars.Count > 0)
            {
                var t = new DataTable("Parameters");
                t.Columns.Add("Name"); t.Columns.Add("Value");
                foreach (var p in pars) t.Rows.Add(p.Name, string.Join(", ", p.Values.Cast<string>()));
                AddTab("Parameters", t);
            }
            foreach (var ds in LocalReport.DataSources) AddTab(ds.Name, ds.Value);
            foreach (var sub in subreports)
                foreach (var ds in sub.Value) AddTab(ds.Name, ds.Value);
        }

        void AddTab(string name, object data)
        {
            var page = new TabPage(name);
            var grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, DataSource = data, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells };
            page.Controls.Add(grid);
            tabs.TabPages.Add(page);
        }
    }
}
