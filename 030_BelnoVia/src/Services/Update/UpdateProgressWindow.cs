/*
 * Windows Forms dialog that downloads an update archive from the given link, shows progress, and
 * on success extracts it and starts the installer inside. The download starts in the Load handler,
 * so the WebClient exists only once the form is shown, and the Cancel button calls CancelAsync on
 * it. The completion handler disposes the client and closes the form whether the download
 * succeeded, failed or was cancelled.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace BelnoVia.Services.Update
{
    public class UpdateProgressWindow : Form
    {
        private string _link;
        
        private WebClient _client;

        private IContainer components;
        private ProgressBar progressBar1;
        private Label label1;
        private Button button1;
        private Label label2;

        public UpdateProgressWindow(string link)
        {
            _link = link;
            InitializeComponent();
            StartPosition = FormStartPosition.CenterScreen;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Cancelling raises DownloadFileCompleted with Cancelled set, which closes the window
            // without installing.
            _client.CancelAsync();
        }

        private void UpdateProgressWindow_Load(object sender, EventArgs e)
        {
            _client = new WebClient();
            _client.DownloadProgressChanged += DownloadProgressCallback;
            _client.DownloadFileCompleted += DownloadCompleted;
            Uri uri = new Uri(_link);
            // The download folder path is used as a plain prefix, so it must end with a separator.
            _client.DownloadFileAsync(uri, ApplicationUpdateManager.DownloadFolderFullPath + "Instalation.zip");
        }

        private void DownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (!e.Cancelled && e.Error == null)
            {
                ZipFile.ExtractToDirectory(ApplicationUpdateManager.DownloadFolderFullPath + "Instalation.zip", ApplicationUpdateManager.DownloadFolderFullPath + "Unziped/");
                Process process = new Process();
                DirectoryInfo directory = new DirectoryInfo(ApplicationUpdateManager.DownloadFolderFullPath + "Unziped/");
                DirectoryInfo[] subdirs = directory.GetDirectories();
                // If the archive unpacked into subfolders, the installer is taken from the first
                // one; otherwise from the top level.
                string msiFilename = subdirs.Length > 0 ? subdirs.First().Name + "/Velrolio Cockpit.msi" : "Velrolio Cockpit.msi";
                process.StartInfo.FileName = directory.FullName + msiFilename;
                process.Start();
            }
            _client.Dispose();
            Close();
        }

        private void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
        {
            // Percent from byte counts, e.g. 512000 of 2048000 bytes gives 25; an unknown total
            // (not positive) keeps the bar at 0.
            int progress = e.TotalBytesToReceive > 0 ? (int)((double)e.BytesReceived / e.TotalBytesToReceive * 100) : 0;
            label2.Text = $"({e.BytesReceived / 1000} kB/{e.TotalBytesToReceive / 1000} kB)";
            progressBar1.Value = progress;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            progressBar1 = new ProgressBar();
            label1 = new Label();
            button1 = new Button();
            label2 = new Label();
            SuspendLayout();
            // 
            // progressBar1
            // 
            progressBar1.Location = new Point(12, 73);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(305, 23);
            progressBar1.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(13, 13);
            label1.Name = "label1";
            label1.Size = new Size(78, 13);
            label1.TabIndex = 1;
            label1.Text = "Downloading...";
            // 
            // button1
            // 
            button1.Location = new Point(242, 111);
            button1.Name = "button1";
            button1.Size = new Size(75, 23);
            button1.TabIndex = 2;
            button1.Text = "Cancel";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(98, 13);
            label2.Name = "label2";
            label2.Size = new Size(0, 13);
            label2.TabIndex = 3;
            // 
            // UpdateProgressWindow
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(329, 143);
            Controls.Add(label2);
            Controls.Add(button1);
            Controls.Add(label1);
            Controls.Add(progressBar1);
            Name = "UpdateProgressWindow";
            Text = "Downloading update";
            Load += UpdateProgressWindow_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
