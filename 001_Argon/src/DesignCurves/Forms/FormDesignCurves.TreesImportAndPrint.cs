/*
 * Manages three curve trees (other standard curves, imported curves and EG0 curves) on the design
 * curve form, along with import and printing. Checking a curve node adds or removes its
 * StandardCurve in the list that belongs to that tree, and then the chart is replotted. Importing
 * reads an .rba or .csv file, adds a checked node for each curve and copies the file into
 * myImportedCurveDataDirectory. Removal deletes matching files from that directory, clears
 * myListImportedCurves and reloads it. Printing lays out a single page holding a title, a logo, a
 * captured chart image and the input settings text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Argon.DesignCurves;
using Argon.Forms;
using C1.Win.C1Chart;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;


namespace Argon.DesignCurves.Forms
{
    public partial class FormDesignCurves : Form
    {
        #region Private methods

        /// <summary>
        /// Shared AfterCheck handler for the three trees: it identifies the tree by comparing
        /// control names and picks that tree's backing list, plus a group-description prefix for
        /// the imported and EG0 trees.
        /// </summary>
        private void advTreeStandardCurves_AfterCheck(object sender, AdvTreeCellEventArgs e)
        {
            bool isImportedCurveGroup = false;
            string nodeGroupdescriptionPrefix = string.Empty;

            List<StandardCurve> listStandardCurves = null;
            // If the sender is not one of the three known trees, listStandardCurves stays null and
            // the handler does nothing.
            if (sender is AdvTree)
            {
                if ((sender as AdvTree).Name == advTreeStandardCurvesOther.Name)
                {
                    listStandardCurves = myListStandardCurvesOther;
                }
                else if ((sender as AdvTree).Name == advTreeImportedCurves.Name)
                {
                    listStandardCurves = myListImportedCurves;
                    isImportedCurveGroup = true;
                    nodeGroupdescriptionPrefix = "Imported - ";
                }
                else if ((sender as AdvTree).Name == advTreeStandardCurvesEG0.Name)
                {
                    listStandardCurves = myListStandardCurvesEG0;
                    isImportedCurveGroup = true;
                    nodeGroupdescriptionPrefix = "EG0 - ";
                }
            }

            // While myChangeRequiresRecordUpdate is false, check changes leave the curve lists and
            // the chart untouched.
            if (listStandardCurves != null && myChangeRequiresRecordUpdate)
            {
                // Cells whose Tag is not a StandardCurve are skipped.
                StandardCurve standardCurve = e.Cell.Tag as StandardCurve;
                if (standardCurve != null)
                {
                    Node curveGroupNode = e.Cell.Parent;
                    // The description is built only while it is empty, so the first value assigned
                    // stays through later check and uncheck cycles.
                    if (String.IsNullOrEmpty(standardCurve.GroupDescription))
                    {
                        string groupDescription = string.Empty;
                        if (isImportedCurveGroup)
                        {
                            // Only the node's own text is used here, so a node "Run 3" in the
                            // imported tree gives "Imported - Run 3".
                            groupDescription = nodeGroupdescriptionPrefix + curveGroupNode.Text;
                        }
                        else
                        {
                            // Walks from the node up to the root, adding each ancestor's text to
                            // the front; for root "Steel", child "Grade A" and node "Curve 1" the
                            // result is "Steel - Grade A - Curve 1".
                            Node node = curveGroupNode;
                            while (node != null)
                            {
                                var insert = string.Empty;
                                if (!string.IsNullOrEmpty(groupDescription))
                                {
                                    insert = " - ";
                                }

                                groupDescription = node.Text + insert + groupDescription;
                                node = node.Parent;
                            }
                        }
                        standardCurve.GroupDescription = groupDescription;
                    }

                    // The owning node's Checked state decides: checked adds the curve, unchecked
                    // removes the first matching entry, and if the curve is absent the removal
                    // does nothing.
                    if (curveGroupNode.Checked)
                    {
                        listStandardCurves.Add(standardCurve);
                    }
                    else
                    {
                        listStandardCurves.Remove(standardCurve);
                    }

                    // Replots after every accepted check change.
                    PlotDesignCurve(true);
                }
            }
        }

        /// <summary>
        /// Sets up the menu for the tree it opens from: for EG0 the clear item is always enabled,
        /// while for the other two trees it is enabled only when something below is checked; the
        /// remove item is shown only for imported curves.
        /// </summary>
        private void contextMenuStripCurveGroup_Opening(object sender, CancelEventArgs e)
        {
            AdvTree advTree = GetTreeViewFromContextMenuEntry(sender);
            Node nodeSelected = advTree.SelectedNode;

            if (advTree.Name == advTreeStandardCurvesEG0.Name)
            {
                clearAllToolStripMenuItem.Enabled = true;
                removeDataSetToolStripMenuItem.Visible = false;
            }
            else if (advTree.Name == advTreeStandardCurvesOther.Name)
            {
                // With no selected node, the clear item keeps whatever Enabled state the last
                // opening left.
                if (nodeSelected != null)
                {
                    clearAllToolStripMenuItem.Enabled = CheckSubNodesForCheckedState(nodeSelected.Nodes);
                }
                removeDataSetToolStripMenuItem.Visible = false;
            }
            else if (advTree.Name == advTreeImportedCurves.Name)
            {
                clearAllToolStripMenuItem.Enabled = CheckSubNodesForCheckedState(advTreeImportedCurves.Nodes);
                removeDataSetToolStripMenuItem.Visible = true;
            }
        }

        /// <summary>
        /// Depth-first search that returns true as soon as any node at any depth is checked; the
        /// children of a checked node are not visited, and an empty collection returns false.
        /// </summary>
        private static bool CheckSubNodesForCheckedState(NodeCollection nodeCollection)
        {
            bool curvesPlotted = false;
            foreach (Node nodeChild in nodeCollection)
            {
                if (nodeChild.Checked)
                {
                    curvesPlotted = true;
                }
                else
                {
                    // Overwriting the flag is harmless because the loop breaks as soon as it
                    // becomes true.
                    curvesPlotted = CheckSubNodesForCheckedState(nodeChild.Nodes);
                }

                if (curvesPlotted)
                {
                    break;
                }
            }

            return curvesPlotted;
        }

        /// <summary>
        /// A right-click on the EG0 tree shows the menu only when at least one node is checked;
        /// otherwise no menu appears.
        /// </summary>
        private void advTreeStandardCurvesEG0_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (CheckSubNodesForCheckedState(advTreeStandardCurvesEG0.Nodes))
                {
                    contextMenuStripCurveGroup.Show(advTreeStandardCurvesEG0, e.Location);
                }
            }
        }

        /// <summary>
        /// Deletes .rba and .csv files in the imported directory that match the list, or all of
        /// them. The read-only flag is cleared first so that Delete does not fail on protected
        /// files. The curves are then rebuilt from disk and the chart is replotted. When removeAll
        /// is true the list may be null, because the || short-circuits.
        /// </summary>
        private void RemoveImportedDataSets(bool removeAll, List<string> dataSetsToBeRemoved)
        {
            var di = new DirectoryInfo(myImportedCurveDataDirectory);
            foreach (FileInfo fi in di.GetFiles("*.rba"))
            {
                // Matching uses fi.Name, the bare file name without directory, so the list entries
                // must be bare names for a match.
                if (removeAll || dataSetsToBeRemoved.Contains(fi.Name))
                {
                    fi.IsReadOnly = false;
                    fi.Delete();
                }
            }
            foreach (FileInfo fi in di.GetFiles("*.csv"))
            {
                if (removeAll || dataSetsToBeRemoved.Contains(fi.Name))
                {
                    fi.IsReadOnly = false;
                    fi.Delete();
                }
            }

            // Clearing before reloading means curves from deleted files do not survive in the
            // plotted list.
            myListImportedCurves.Clear();
            LoadImportedCurves();

            PlotDesignCurve(true);
        }

        private void toolStripButtonImportData_Click(object sender, EventArgs e)
        {
            OpenImportFile();
        }

        /// <summary>
        /// Open the Imported file prompting the user for select a 
        /// csv or rba file to import.
        /// </summary>
        public bool OpenImportFile()
        {
            bool curveLoaded = false;
            DialogResult fileSelectDialogResult = DialogResult.OK;
            // Single-file selection, with one filter covering both supported extensions.
            var ofd = new OpenFileDialog()
                          {
                              DefaultExt = "rba",
                              CheckPathExists = true,
                              AddExtension = true,
                              AutoUpgradeEnabled = true,
                              Filter = "Curve Data Files(*.rba;*.csv)|*.rba;*.csv",
                              FilterIndex = 1,
                              Multiselect = false
                          };
            fileSelectDialogResult = ofd.ShowDialog();
            string openFileNameAndPath = ofd.FileName;
            
            if (fileSelectDialogResult == DialogResult.OK)
            {
                try
                {
                    var selectedFile = new FileInfo(openFileNameAndPath);
                    if (selectedFile != null)
                    {
                        var listStandardCurves = new List<StandardCurve>();

                        // The extension comparison is exact and case-sensitive, so a ".RBA" file
                        // matches neither branch, leaves the list empty and leads to the "no valid
                        // data" message.
                        if (selectedFile.Extension == ".rba")
                        {
                            StandardCurve standardCurve = StandardCurve.GetStandardCurveFromRbaFile(selectedFile);
                            if (standardCurve != null)
                            {
                                listStandardCurves.Add(standardCurve);
                            }
                        }
                        else if (selectedFile.Extension == ".csv")
                        {
                            // A csv can hold several curve groups; all their curves are flattened
                            // into one list, and groups with a null curve list are skipped.
                            List<CurveGroup> listCurveGroups = CurveGroup.ReadCurveGroupsFromFile(selectedFile.FullName);
                            if (listCurveGroups != null && listCurveGroups.Count > 0)
                            {
                                foreach (CurveGroup curveGroup in listCurveGroups)
                                {
                                    if (curveGroup.ListStandardCurves == null) continue;
                                    foreach (StandardCurve standardCurve in curveGroup.ListStandardCurves)
                                    {
                                        listStandardCurves.Add(standardCurve);
                                    }
                                }
                            }
                        }

                        // Becomes true as soon as the file yields at least one curve.
                        bool validFile = false;
                        if (listStandardCurves != null && listStandardCurves.Count > 0)
                        {
                            foreach (StandardCurve standardCurve in listStandardCurves)
                            {
                                validFile = true;
                                Node nodeCurve = CreateNodeForStandardCurve(standardCurve);
                                nodeCurve.ContextMenu = contextMenuStripCurveGroup;
                                if (nodeCurve != null)
                                {
                                    advTreeImportedCurves.Nodes.Add(nodeCurve);

                                    // See if we need to remove the instruction node
                                    Node nodeInstruction = null;
                                    // The instruction placeholder is found by its text and removed
                                    // once a real curve node exists.
                                    foreach (Node node in advTreeImportedCurves.Nodes)
                                    {
                                        if (node.Text == ImportedCurveInstructionNodeText)
                                        {
                                            nodeInstruction = node;
                                            break;
                                        }
                                    }
                                    if (nodeInstruction != null)
                                    {
                                        advTreeImportedCurves.Nodes.Remove(nodeInstruction);
                                    }

                                    nodeCurve.Checked = true;
                                    // The source file is copied into the imported directory,
                                    // replacing a file of the same name; for a csv with several
                                    // curves the same copy repeats once per curve.
                                    var newFileName = myImportedCurveDataDirectory + "\\" + selectedFile.Name;
                                    File.Copy(selectedFile.FullName, newFileName, true);

                                    toolStripButtonImportedRemoveAll.Enabled = true;
                                }
                            }
                        }
                        if (!validFile)
                        {
                            MessageBox.Show("No valid design curve data avaliable for this file\r\nCurve data not imported.");
                        }
                    }
                }
                catch
                {
                    // Any exception during reading, node creation or copying ends here with a
                    // warning, and nodes added before the failure stay in the tree.
                    MessageBox.Show(@"Cannot open file """ + openFileNameAndPath + @"""", @"Warning");
                }
            }

            return curveLoaded;
        }

        /// <summary>
        /// Removes every imported data set that comes from the same file as the selected node,
        /// after the user confirms. Nodes with an empty DataFilename cause nothing to happen.
        /// </summary>
        private void removeDataSetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Node node = advTreeImportedCurves.SelectedNode;
            if (node != null)
            {
                StandardCurve standardCurve = node.Tag as StandardCurve;
                if (standardCurve != null)
                {
                    if (!String.IsNullOrEmpty(standardCurve.DataFilename))
                    {
                        // This node has a filename, meaning it belongs to a group, so remove all nodes in that group
                        var listStandardCurveNames = new List<string>();
                        var listStandardCurveFileNames = new List<string>();

                        // Only top-level nodes of the imported tree are compared by DataFilename.
                        foreach (Node nodeTest in advTreeImportedCurves.Nodes)
                        {
                            StandardCurve standardCurveTest = nodeTest.Tag as StandardCurve;
                            if (standardCurveTest != null)
                            {
                                if (standardCurveTest.DataFilename == standardCurve.DataFilename)
                                {
                                    listStandardCurveNames.Add(standardCurveTest.Name);
                                    listStandardCurveFileNames.Add(standardCurveTest.DataFilename);
                                }
                            }
                        }
                        string curveNames = null;
                        // A single curve gets a short message; several curves are listed line by
                        // line with a note that the file holds multiple data sets.
                        if (listStandardCurveNames.Count == 1)
                        {
                            curveNames = "Imported Data Set \"" + listStandardCurveNames[0] + "\" is to be removed\r\n\n";
                        }
                        else
                        {
                            curveNames = "The following Data Sets are to be removed\r\n";
                            foreach (string curveName in listStandardCurveNames)
                            {
                                curveNames += "  - " + curveName + "\r\n";
                            }
                            // Every entry in the file-name list holds the same DataFilename, so
                            // the first entry names the file.
                            curveNames += "\nNote : Imported File \"" + listStandardCurveFileNames[0] + "\" cotains multiple data sets\r\n\n";
                        }

                        curveNames += "Do you wish to continue?";
                        if (MessageBox.Show(curveNames, "Remove Imported Data Sets?", MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // The file names are passed on and matched against each file's bare
                            // name in the imported directory.
                            RemoveImportedDataSets(false, listStandardCurveFileNames);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every imported .rba and .csv file, but only when the user answers OK.
        /// </summary>
        private void toolStripButtonImportedRemoveAll_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you wish to remove the imported curve data",
                "Remove Imported Curves?",
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                RemoveImportedDataSets(true, null);
            }
        }
        
        private void buttonCancelCurveFit_Click(object sender, EventArgs e)
        {
            // Only sets the flag; nothing here stops any work directly, so the cancellation takes
            // effect only where myCancelCurveFit is read.
            myCancelCurveFit = true;
        }

        /// <summary>
        /// Shows the page at 100% zoom in an 880x1000 window, and prints only if the preview dialog
        /// returns OK.
        /// </summary>
        private void buttonItemPrintPreview_Click(object sender, EventArgs e)
        {
            var ppd = new FormModifiedPrintPreviewDialog();
            ppd.PrintPreviewControl.Zoom = 1;
            ppd.Document = printDocument1;
            ppd.Width = 880;
            ppd.Height = 1000;
            if (ppd.ShowDialog() == DialogResult.OK)
            {
                printDocument1.Print();
            }
        }

        /// <summary>
        /// Draws one page; HasMorePages is never set, so the document always ends after it.
        /// Positions are in the page's default units, hundredths of an inch for printing. xOffset
        /// actually shifts items vertically by 80: the title at y 140, the logo at 690,130 and the
        /// chart at 50,230 measuring 700x500, so it ends at y 730. The settings text starts at y
        /// 780, below the chart.
        /// </summary>
        private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
            int xOffset = 80;
            var fontTitle = new Font("Microsoft Sans Serif", 14f, FontStyle.Bold);
            var fontValue = new Font("Microsoft Sans Serif", 12f, FontStyle.Bold);
            var fontData = new Font("Microsoft Sans Serif", 9.75f);
            var blackBrush = new SolidBrush(Color.Black);

            // Title
            const string txtTitle = "Argon Design Curve Data";
            e.Graphics.DrawString(txtTitle, fontTitle, blackBrush, 60, 60 + xOffset);

            // Draw Logo
            Image logoImage = Argon.Properties.Resources.Argon1;
            e.Graphics.DrawImage(logoImage, new Rectangle(690, 50 + xOffset, 60, 80));

            string designCurveInputSettings = GetInputSettingsAsString();

            // A print-date line is appended after a blank line below the settings.
            designCurveInputSettings += "\r\n\nPrinted from ARGON on " + DateTime.Today.ToShortDateString();
            e.Graphics.DrawString(designCurveInputSettings, fontData, blackBrush, 50, 700 + xOffset);

            // Image size
            var szImage = new Size(700, 500);
            // The flag is cleared and the chart invalidated before capture, so the next render
            // starts without a previously determined data point.
            myChartDataPointDetermined = false;
            chartDesignCurve.Invalidate();
            // The chart is captured at the same 700x500 size it is drawn at, so it is not scaled
            // on the page.
            Image chartImage = chartDesignCurve.GetImage(szImage);
            e.Graphics.DrawImage(chartImage, new Rectangle(50, 150 + xOffset, 700, 500));
            chartImage.Dispose();
        }

        /// <summary>
        /// Prints through the standard print dialog, using whatever printer and settings the user
        /// picks; cancelling prints nothing.
        /// </summary>
        private void buttonItemPrint_Click(object sender, EventArgs e)
        {
            var pd = new PrintDialog();
            pd.Document = printDocument1;
            if (pd.ShowDialog() == DialogResult.OK)
            {
                printDocument1.Print();
            }
        }

        #endregion Private Methods

        #region Protected methods

        /// <summary>
        /// Disposes the designer component container only when disposing is true, and then lets the
        /// base Form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
