/*
 * Ranks the rational curve fits by standard error and shows up to six of them as radio buttons,
 * which the user can pick to apply. It also rebuilds the design-curve chart, exports chart data
 * and input settings to CSV, and fills and clears the curve trees. myCurveFitData is a
 * numerator-by-denominator grid read by ProcessCurveFitResults, and myProcessCurveFitRadioButtons
 * decides whether checking a result button applies that fit. PlotDesignCurve rebuilds every series
 * in a fixed order on each call. The tooltip handler stores a hovered point's pixel position in
 * myChartDataPointHovered. The Paint handler then draws a ring there while
 * myChartDataPointDetermined and myActivated are both true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Argon.Entity;
using Argon.Properties;
using Argon.Reports;
using C1.Win.C1Chart;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;


namespace Argon.DesignCurves.Forms
{
    using Argon.Controller;
    using Argon.Enumerations;
    using Argon.Utility.Classes;
    using WeldaTo.Licensing;

    /// <summary>
    /// Form Design Curves
    /// </summary>
    public partial class FormDesignCurves : Form
    {
        #region Methods

        /// <summary>
        /// Fills the six result buttons from the fit grid. When calcsComplete is false, only fits
        /// with a standard error below 2000 are shown, except the best fit, which is always shown.
        /// When it is true, every fit up to six is shown, the best one is bolded and checked, and
        /// the max-terms panel is enabled again.
        /// </summary>
        private void ProcessCurveFitResults(bool calcsComplete)
        {
            // Worked case for an incomplete run with errors 5, 1500 and 2500: buttons 1 and 2 are
            // shown and button 3 is hidden. Setting the limit to double.MaxValue when calcs are
            // complete means every available fit passes.
            double maxStdError = 2000;

            if (calcsComplete)
            {
                maxStdError = double.MaxValue;
            }

            // now need to add this to a list of results and sort by std error
            List<ArgonCurveFit> sortedCurveFitData = new List<ArgonCurveFit>();

            // Grid cells left null hold no fit for that numerator/denominator pair and are
            // skipped, so the list can hold fewer than six entries.
            for (int numerator = 0; numerator < myMaxNumCurveFitTerms; numerator++)
            {
                for (int denominator = 0; denominator < myMaxNumCurveFitTerms; denominator++)
                {
                    if (myCurveFitData[numerator,denominator] != null)
                    {
                        sortedCurveFitData.Add(myCurveFitData[numerator, denominator]);
                    }
                }
            }
            // Sorts in ascending order, so index 0 holds the lowest standard error. List.Sort is
            // not stable, so fits with equal errors may come out in any order.
            sortedCurveFitData.Sort(CompareCurveFitsByStdError);

            // The array is created once and reused. The six button references are reassigned on
            // every call, which does no harm.
            if (myCurveFitResultRadioButtons == null)
                myCurveFitResultRadioButtons = new RadioButton[6];

            myCurveFitResultRadioButtons[0] = radioButtonCurveFitResults1;
            myCurveFitResultRadioButtons[1] = radioButtonCurveFitResults2;
            myCurveFitResultRadioButtons[2] = radioButtonCurveFitResults3;
            myCurveFitResultRadioButtons[3] = radioButtonCurveFitResults4;
            myCurveFitResultRadioButtons[4] = radioButtonCurveFitResults5;
            myCurveFitResultRadioButtons[5] = radioButtonCurveFitResults6;

            // Always visits all six slots, so slots with no matching fit are hidden rather than
            // left showing an older result.
            for (int radioButtonIndex = 0; radioButtonIndex < 6; radioButtonIndex++)
            {
                if (radioButtonIndex < sortedCurveFitData.Count)
                {
                    ArgonCurveFit curveFit = sortedCurveFitData[radioButtonIndex];
                    // The radioButtonIndex == 0 test keeps the best fit visible even when its
                    // error is at or above the limit. This keeps at least one choice on screen
                    // whenever any fit exists.
                    if (curveFit.StandardError < maxStdError || radioButtonIndex == 0)
                    {
                        string descriptor = string.Empty;
                        // The rank prefix is joined to the fit's own ToString text, for example
                        // "2nd best " followed by that fit's description.
                        switch (radioButtonIndex)
                        {
                            case 0:
                                descriptor = "Best result ";
                                break;
                            case 1:
                                descriptor = "2nd best ";
                                break;
                            case 2:
                                descriptor = "3rd best ";
                                break;
                            case 3:
                                descriptor = "4th best ";
                                break;
                            case 4:
                                descriptor = "5th best ";
                                break;
                            case 5:
                                descriptor = "6th best ";
                                break;
                        }

                        descriptor += curveFit.ToString();
                        myCurveFitResultRadioButtons[radioButtonIndex].Visible = true;
                        myCurveFitResultRadioButtons[radioButtonIndex].Text = descriptor;
                        // The fit is stored in Tag so the CheckedChanged handler can read its
                        // numerator and denominator back without looking it up again.
                        myCurveFitResultRadioButtons[radioButtonIndex].Tag = curveFit;
                        if (calcsComplete && radioButtonIndex == 0)
                        {
                            // The bold font is built from the button's current font, so calling
                            // this again with calcsComplete true leaves it bold.
                            radioButtonCurveFitResults1.Font = new Font(radioButtonCurveFitResults1.Font, FontStyle.Bold);
                        }

                        // Re-checks the button whose fit matches the numerator and denominator the
                        // user has set. If myProcessCurveFitRadioButtons was still false before
                        // this call, the CheckedChanged event raised here does not apply the fit.
                        if (curveFit.Numerator == nudCurveFitNumerator.Value && curveFit.Denominator == nudCurveFitDenominator.Value)
                        {
                            myCurveFitResultRadioButtons[radioButtonIndex].Checked = true;
                        }
                    }
                    else
                    {
                        myCurveFitResultRadioButtons[radioButtonIndex].Visible = false;
                    }
                }
                else
                {
                    // hide it
                    myCurveFitResultRadioButtons[radioButtonIndex].Visible = false;
                }
            }

            if (calcsComplete)
            {
                // On a completed run the best fit is selected, whatever fit the user had picked
                // before.
                radioButtonCurveFitResults1.Checked = true;
                panelCurveFitMaxTerms.Enabled = true;
            }

            if (!panelCurveFitResults.Visible)
                panelCurveFitResults.Visible = true;

            // From here on, checking a result button applies its fit. Checks made earlier in this
            // method ran under whatever value the flag had before the call.
            myProcessCurveFitRadioButtons = true;
        }

        /// <summary>
        /// Compares two Curve Fit Functions
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns>-1 if x &lt; y; 0 if x == y; 1 if x &gt; y</returns>
        public static int CompareCurveFitsByStdError(ArgonCurveFit x, ArgonCurveFit y)
        {
            // Orders fits by StandardError, lowest first. Equal errors return 0, and any case that
            // is neither less than nor equal returns 1.
            int comparer = 1;

            if (x.StandardError < y.StandardError)
            {
                comparer = -1;
            }
            else if (x.StandardError == y.StandardError)
            {
                comparer = 0;
            }

            return comparer;
        }

        /// <summary>
        /// added to each radio button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioButtonCurveFitResults_CheckedChanged(object sender, EventArgs e)
        {
            // All six result buttons share this handler. Moving the selection raises the event on
            // both the old and the new button, and only the newly checked one goes on to apply its
            // Tag's terms.
            if (myProcessCurveFitRadioButtons)
            {
                RadioButton radioButton = sender as RadioButton;
                if (radioButton != null)
                {
                    if (radioButton.Checked)
                    {
                        ArgonCurveFit curveFit = radioButton.Tag as ArgonCurveFit;
                        if (curveFit != null)
                        {
                            ApplyRationalCurveFitNumTerms(curveFit.Numerator, curveFit.Denominator);
                        }
                    }
                }
            }
        }

        private void nudCurveFitMaxTerms_ValueChanged(object sender, EventArgs e)
        {
            // Re-evaluates the Apply button each time the max-terms value changes.
            DetermineEnabledStatusForApllyMAxTermsButton();
        }

        private void DetermineEnabledStatusForApllyMAxTermsButton()
        {
            // The button is enabled only when the value differs from the saved setting. For
            // example, with 5 saved, choosing 6 enables it and choosing 5 again disables it.
            if (nudCurveFitMaxTerms.Value != Settings.Default.CurveFitMaxTerms)
            {
                buttonCurveFitApplyMaxTerms.Enabled = true;
            }
            else
            {
                buttonCurveFitApplyMaxTerms.Enabled = false;
            }
        }

        private void buttonCurveFitApplyMaxTerms_Click(object sender, EventArgs e)
        {
            // The new limit is saved before the structures are rebuilt, so it persists across
            // runs.
            Settings.Default.CurveFitMaxTerms = nudCurveFitMaxTerms.Value;
            Settings.Default.Save();

            GC.Collect();

            // Rebuilds the curve-fit structures before the evaluation restarts, so the new run
            // works with the new term limit.
            InitialiseCurveFitStructures();

            // The panel stays disabled until ProcessCurveFitResults is called with calcsComplete
            // true and enables it again.
            panelCurveFitMaxTerms.Enabled = false;
            panelCurveFitOptimalPending.Visible = true;
            // Resets both term selectors to their minimums before the evaluation starts.
            nudCurveFitNumerator.Value = nudCurveFitNumerator.Minimum;
            nudCurveFitDenominator.Value = nudCurveFitDenominator.Minimum;
            StartCurveFitEvaluation();
        }

        /// <summary>
        /// Finds the tree a context-menu command came from. The sender may be a menu item, whose
        /// Owner is the strip, or the strip itself. Null is returned when the strip's SourceControl
        /// is missing or is not an AdvTree.
        /// </summary>
        private AdvTree GetTreeViewFromContextMenuEntry(object sender)
        {
            AdvTree tree = null;
            ToolStripDropDownItem item = sender as ToolStripDropDownItem;
            if (item != null)
            {
                ContextMenuStrip ownerStrip = item.Owner as ContextMenuStrip;
                if (ownerStrip != null)
                {
                    Control sourceControl = ownerStrip.SourceControl;
                    if (sourceControl != null)
                    {
                        tree = sourceControl as AdvTree;
                    }
                }
            }
            else
            {
                ContextMenuStrip ownerStrip = sender as ContextMenuStrip;
                if (ownerStrip != null)
                {
                    Control sourceControl = ownerStrip.SourceControl;
                    if (sourceControl != null)
                    {
                        tree = sourceControl as AdvTree;
                    }
                }
            }

            return tree;
        }

        private void clearAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AdvTree tree = GetTreeViewFromContextMenuEntry(sender);
            if (tree != null)
            {
                // Trees are matched by Name. For the EG0 and imported trees, only the top-level
                // nodes are unchecked, because those trees hold curve nodes directly at the root.
                if (tree.Name == advTreeStandardCurvesEG0.Name)
                {
                    foreach (Node node in advTreeStandardCurvesEG0.Nodes)
                    {
                        node.Checked = false;
                    }
                }
                else if (tree.Name == advTreeImportedCurves.Name)
                {
                    foreach (Node node in advTreeImportedCurves.Nodes)
                    {
                        node.Checked = false;
                    }
                }
                else
                {
                    // For any other tree, only the curves under the selected node are cleared, and
                    // nothing happens if no node is selected.
                    Node selectedNode = tree.SelectedNode;
                    if (selectedNode != null)
                    {
                        UncheckChildNodes(selectedNode);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the node's Tag is a CurveGroup, so a selected curve node leaves
        /// everything unchanged. Child groups are handled by recursion and only leaf curve nodes
        /// are unchecked. Group nodes keep their own check state.
        /// </summary>
        private static void UncheckChildNodes(Node selectedNode)
        {
            // uncheck all the tree node children 
            if (selectedNode.Tag is CurveGroup)
            {
                foreach (Node childNode in selectedNode.Nodes)
                {
                    if (childNode.Tag is CurveGroup)
                    {
                        UncheckChildNodes(childNode);
                    }
                    else
                    {
                        // this should be a standard curve
                        childNode.Checked = false;
                    }
                }
            }
        }

        private void buttonExportData_Click(object sender, EventArgs e)
        {
            // Only shows the confirmation box. The export itself runs from
            // warningBox1_OptionsClick.
            warningBox1.Visible = true;
        }

        /// <summary>
        /// Writes a CSV with a header row of X values and one row of Y values for the chart data,
        /// followed by the input settings. A failure while opening or writing the file is caught
        /// and reported in a message box.
        /// </summary>
        private void ExportChartData()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.AddExtension = true;
            dialog.Filter = "Comma Separated Values File (*.csv)|*.csv";

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    StreamWriter sw = new StreamWriter(dialog.FileName);
                    using (sw)
                    {
                        string row = string.Empty;
                        int headerRow = 0;
                        // step 1 writes every point, and headerRow starting at 0 means the header
                        // is written once.
                        int step = 1;

                        ChartDataSeries argonDataSeries = null;
                        foreach (ChartDataSeries series in chartDesignCurve.ChartGroups[0].ChartData.SeriesList)
                        {
                            if (series.Label == ArgonDesignCurveDataSeriesLabel)
                            {
                                argonDataSeries = series;
                                break;
                            }
                        }

                        // The label search only decides whether the two data rows are written. The
                        // values themselves come from the first series in the list, and
                        // PlotDesignCurve adds the Argon design curve first when it is included.
                        if (argonDataSeries != null)
                        {
                            ChartDataSeries series = chartDesignCurve.ChartGroups[0].ChartData.SeriesList[0];

                            if (headerRow == 0)
                            {
                                ++headerRow;
                                row = "Time";
                                // Worked case: points (0.1, 500) and (1, 100) give the row
                                // "Time,0.1,1" and then the series label followed by ",500,100".
                                for (int i = 0; i < series.PointData.Length; i = i + step)
                                {
                                    row = row + "," + ((Double)series.X[i]).ToString();
                                }
                                sw.WriteLine(row);
                            }

                            row = series.Label;

                            for (int i = 0; i < series.PointData.Length; i = i + step)
                            {
                                row = row + "," + ((Double)(series.Y[i])).ToString();
                            }
                            sw.WriteLine(row);
                        }

                        // The settings block is written even when no matching series was found, so
                        // such a file holds the settings only.
                        WriteInputSettings(sw);

                        sw.Flush();
                        sw.Close();
                    }
                }
                catch (Exception exception)
                {
                    MessageBox.Show("Error: Could not save file : " + exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Writes the settings as "name, value" lines in sections separated by blank lines.
        /// Societal mode picks the group fields and individual mode picks the individual fields.
        /// Nothing is written when the writer is null.
        /// </summary>
        private void WriteInputSettings(StreamWriter sw)
        {
            if (sw != null)
            {
                sw.WriteLine();
                string mode = "Individual";
                if (mySocietalMode)
                {
                    mode = "Societal";
                }
                string riskAssessmentType = "Risk Assessment Type, " + mode;
                sw.WriteLine(riskAssessmentType);

                sw.WriteLine();
                sw.WriteLine("Fault Assumptions");
                sw.WriteLine("Time Base, " + myReportData.TimeBaseMode.ToString());
                if (mySocietalMode)
                {
                    sw.WriteLine("Population Size, " + myReportData.CoincidenceGroupPopulationSize);
                }
                sw.WriteLine("Fault Frequency, " + myReportData.CoincidenceFaultFrequency + ", per year");
                sw.WriteLine("Fault Duration, " + myReportData.CoincidenceFaultDuration + ", seconds");
                string coincidenceReductionFactor = "No Coincidence Reduction Used";
                // The factor is written only when the method is anything other than the exact
                // string "None". Otherwise a fixed note is written.
                if (myReportData.CoincidenceReductionMethod != "None")
                {
                    coincidenceReductionFactor = myReportData.CoincidenceReductionFactor;
                }
                sw.WriteLine("Coincidence Reduction Factor, " + coincidenceReductionFactor);
                sw.WriteLine("Contact Scenario, " + myReportData.CoincidenceScenarioName);

                // For a gathering time-dependent time base, the contacts line is labelled per
                // hour. Any other time base uses a per-year label.
                if (myReportData.TimeBaseMode == TimeBaseModeEnum.GatheringTimeDependent)
                {
                    if (mySocietalMode)
                    {
                        sw.WriteLine("Ave Contacts / Hour / Person, " + myReportData.CoincidenceContactsPerPeriodGroup);
                    }
                    else
                    {
                        sw.WriteLine("Contacts Per Hour, " + myReportData.CoincidenceContactsPerYear);
                    }
                }
                else
                {
                    if (mySocietalMode)
                    {
                        sw.WriteLine("Ave Contacts / Year / Person, " + myReportData.CoincidenceContactsPerPeriodGroup);
                    }
                    else
                    {
                        sw.WriteLine("Contacts Per Year, " + myReportData.CoincidenceContactsPerYear);
                    }
                }

                if (mySocietalMode)
                {
                    sw.WriteLine("Contacts Duration, " + myReportData.CoincidenceContactDurationGroup + ", seconds");
                }
                else
                {
                    sw.WriteLine("Contacts Duration, " + myReportData.CoincidenceContactDuration + ", seconds");
                }

                // Gathering duration and count lines appear only for the gathering time-dependent
                // time base, with group or individual fields chosen by mode.
                if (myReportData.TimeBaseMode == TimeBaseModeEnum.GatheringTimeDependent)
                {
                    if (mySocietalMode)
                    {
                        sw.WriteLine("Ave Gathering Duration, " + myReportData.CoincidenceGatheringEventDurationGroup + ", hours");
                        sw.WriteLine("Ave Num Gatherings Per Year, " + myReportData.CoincidenceGatheringNumEventsGroup);
                    }
                    else
                    {
                        sw.WriteLine("Attendance Duration, " + myReportData.CoincidenceGatheringEventDurationIndividual + ", hours");
                        sw.WriteLine("Num Attendances Per Year, " + myReportData.CoincidenceGatheringNumEventsIndividual);
                    }
                }
                // The coincidence probability is written for individual mode only.
                if (!mySocietalMode)
                {
                    sw.WriteLine("Individual Coincidence Probability, " + myReportData.CoincidenceProbabilityValue);
                }

                // Fibrillation
                sw.WriteLine();
                sw.WriteLine("Fibrillation Settings");
                sw.WriteLine("Current Path, " + myReportData.FibrillationCurrentPath);
                sw.WriteLine("Footwear Type, " + myReportData.FibrillationFootwear);
                sw.WriteLine("Body Impedance, " + myReportData.FibrillationWetDry);
                sw.WriteLine("Soil Resistivity, " + myReportData.FibrillationSoilResistivity + ", ohm.m");
                sw.WriteLine("Applied Voltage, " + myReportData.FibrillationAppliedVoltage + ", volts");
                sw.WriteLine("Fault Duration, " + myReportData.FibrillationFaultDuration + ", seconds");
                sw.WriteLine("Surface Layer Type, " + myReportData.FibrillationSurfaceLayerType);
                sw.WriteLine("Surface Layer Resistivity, " + myReportData.FibrillationSurfaceLayerResistivity);
                sw.WriteLine("Surface Layer Depth, " + myReportData.FibrillationSurfaceLayerDepth);
                sw.WriteLine("Surface Layer Flashover Voltage, " + myReportData.FibrillationSurfaceLayerFlashoverVoltage);
                sw.WriteLine("Fibrillation Probability, " + myReportData.FibrillationProbabilityValue);
                if (!mySocietalMode)
                {
                    sw.WriteLine("Individual Probability of Fatality, " + myReportData.FatalityProbabilityValue);
                }

                if (mySocietalMode)
                {
                    sw.WriteLine("Worst Case Risk Zone, " + myReportData.FatalityRiskZoneGroup);
                }
                else
                {
                    sw.WriteLine("Risk Zone, " + myReportData.FatalityRiskZone);
                }

                // The fitted function text is added only while the rational fit view is on,
                // because the text box is cleared when it is off.
                if (checkBoxViewRationalCurveFit.Checked)
                {
                    sw.WriteLine();
                    sw.WriteLine("Design Curve Function," + txtTrendLineFunctionRational.Text);
                }
            }
        }

        /// <summary>
        /// Builds a tab-aligned text block with CRLF line ends. It returns an empty string when the
        /// Argon design curve is not included. Societal mode adds the population size, while
        /// individual mode adds the target probability of fatality.
        /// </summary>
        private string GetInputSettingsAsString()
        {
            string inputParameters = string.Empty;

            if (myIncludeArgonDesignCurve)
            {
                inputParameters = "Argon Design Curve - Input Parameters" + "\r\n" + "\n";
                inputParameters = inputParameters + "Time Base : \t\t\t" + myReportData.TimeBaseMode.ToString() + "\r\n";
                string mode = "Individual";
                if (mySocietalMode)
                {
                    mode = "Societal";
                }
                string riskAssessmentType = "Risk Assessment Type : \t\t" + mode;
                inputParameters = inputParameters + riskAssessmentType + "\r\n";
                inputParameters = inputParameters + "Design Fault Duration : \t\t" + myReportData.CoincidenceFaultDuration.ToString() + " seconds \r\n";
                inputParameters = inputParameters + "Design Applied Voltage : \t\t" + myReportData.FibrillationAppliedVoltage.ToString() + " volts \r\n";
                if (mySocietalMode)
                {
                    inputParameters = inputParameters + "Population Size : \t\t\t" + myReportData.CoincidenceGroupPopulationSize + "\r\n";
                }
                else
                {
                    inputParameters = inputParameters + "Target Probability of Fatality : \t" + myReportData.FatalityProbabilityValue.ToString() + "\r\n";
                }
            }

            return inputParameters;
        }

        private void txtVariableName_TextChanged(object sender, EventArgs e)
        {
            // Rewrites the function text only while the rational fit view is on. Any exception
            // from WriteTrendLineDataRational clears the text instead of reaching the user.
            if (checkBoxViewRationalCurveFit.Checked)
            {
                try
                {
                    WriteTrendLineDataRational();
                }
                catch (Exception)
                {
                    txtTrendLineFunctionRational.Text = string.Empty;
                }
            }
        }

        private void warningBox1_OptionsClick(object sender, EventArgs e)
        {
            // The box is hidden before the save dialog opens, so it does not stay on screen during
            // and after the export.
            warningBox1.Visible = false;
            ExportChartData();
        }

        private void warningBox1_CloseClick(object sender, EventArgs e)
        {
            warningBox1.Visible = false;
        }

        private void FormCurveFit_Activated(object sender, EventArgs e)
        {
            // myActivated gates the hover ring in chartDesignCurve_Paint, so the ring is drawn
            // only while the form is active.
            myActivated = true;
        }

        private void FormCurveFit_Deactivate(object sender, EventArgs e)
        {
            myActivated = false;
        }

        private void toolStripButtonHelp_Click(object sender, EventArgs e)
        {
            // The help PDF path is built from the application folder. If the file does not exist
            // nothing happens, and if no program can open it the user is told.
            FileInfo fileInfo = new FileInfo(Application.StartupPath + @"\Documentation\Argon Help.pdf");
            if (fileInfo != null && fileInfo.Exists)
            {
                try
                {
                    Process.Start(fileInfo.FullName);
                }
                catch (Exception)
                {
                    MessageBox.Show("There was a problem trying to open the HELP PDF file" + "\r\n" + "Check that the necessary application to view this file has been installed", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Clears and rebuilds every series on each call. The Argon design curve goes first when
        /// included, then the other standard curves, then EG0, then imported curves, then the curve
        /// fit. When invalidateBeforeDraw is true, the hover ring is also dropped.
        /// </summary>
        private void PlotDesignCurve(bool invalidateBeforeDraw)
        {
            bool designCurve = false;

            Cursor.Current = Cursors.WaitCursor;
            chartDesignCurve.Visible = true;

            if (invalidateBeforeDraw)
            {
                myChartDataPointDetermined = false;
                chartDesignCurve.Invalidate();
            }
            // One colour index is passed by ref through all three standard-curve adders, so
            // colours keep cycling across the lists. For example, with 4 colours, 3 other curves
            // and 2 EG0 curves, the EG0 curves get indices 3 and 0.
            int ColourIndex = 0;

            // Auto scaling is reset on every plot so both axes fit the data just added.
            chartDesignCurve.ChartArea.AxisX.AutoMin = true;
            chartDesignCurve.ChartArea.AxisX.AutoMax = true;
            chartDesignCurve.ChartArea.AxisX.AutoMajor = true;
            chartDesignCurve.ChartArea.AxisX.AutoMinor = true;

            chartDesignCurve.ChartArea.AxisY.AutoMin = true;
            chartDesignCurve.ChartArea.AxisY.AutoMax = true;
            chartDesignCurve.ChartArea.AxisY.AutoMajor = true;
            chartDesignCurve.ChartArea.AxisY.AutoMinor = true;

            // Trends are cleared together with the series so nothing from an earlier plot stays on
            // the chart.
            chartDesignCurve.ChartGroups[0].ChartData.SeriesList.Clear();
            chartDesignCurve.ChartGroups[0].ChartData.TrendsList.Clear();

            ChartDataSeriesCollection dataSeries = chartDesignCurve.ChartGroups[0].ChartData.SeriesList;

            chartDesignCurve.Legend.Compass = CompassEnum.South;
            chartDesignCurve.ChartArea.AxisY.Text = "Applied Voltage (volts)";
            chartDesignCurve.ChartArea.AxisX.Text = "Fault Duration (seconds)";

            chartDesignCurve.ChartArea.AxisY.IsLogarithmic = true;
            chartDesignCurve.ChartArea.AxisX.IsLogarithmic = true;

            chartDesignCurve.Header.Visible = true;

            chartDesignCurve.ChartArea.AxisX.GridMinor.Visible = checkBoxShowMinorGridlines.Checked;
            chartDesignCurve.ChartArea.AxisY.GridMinor.Visible = checkBoxShowMinorGridlines.Checked;

            chartDesignCurve.ChartArea.AxisX.GridMajor.Visible = true;
            chartDesignCurve.ChartArea.AxisY.GridMajor.Visible = true;

            if (myIncludeArgonDesignCurve)
            {
                if (mySocietalMode)
                {
                    chartDesignCurve.Header.Text = "Negligible Risk Argon Design Curve (Societal Fatality Risk. Population Size = " + myReportData.CoincidenceGroupPopulationSize + ")";
                }
                else
                {
                    chartDesignCurve.Header.Text = "Argon Design Curve (Individual Probability of Fatality = " + myReportData.FatalityProbabilityValue + ")";
                }
                AddArgonDesignCurveDataSeries(dataSeries);
                designCurve = true;
            }
            else
            {
                chartDesignCurve.Header.Text = "Standard Design Curves";
            }

            // The three adders run as separate calls, so each list is always added. The result is
            // true if any of them added a series.
            bool showingStandardDataCurves = AddStandardCurveOtherDataSeries(dataSeries, ref ColourIndex);
            showingStandardDataCurves |= AddStandardCurveEG0DataSeries(dataSeries, ref ColourIndex);
            showingStandardDataCurves |= AddCurveImportedDataSeries(dataSeries, ref ColourIndex);

            checkBoxShowDataPointSymbolsStdCurves.Enabled = showingStandardDataCurves;
            // Minor gridlines can be toggled whenever anything is plotted, design curve or
            // standard curves. Symbol toggling for standard curves needs at least one standard
            // curve.
            checkBoxShowMinorGridlines.Enabled = showingStandardDataCurves || designCurve;

            // The curve-fit symbol option is enabled only when a valid fit was drawn.
            checkBoxShowDataPointSymbolsCurveFit.Enabled = AddCurveFitSeries(dataSeries);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Refreshes myCurrentCurveFit from CheckForRationalCurveFit while the fit view is on. A
        /// valid fit is drawn from myCurveFitDataX/Y and its function text is written. A null or
        /// invalid fit shows the invalid-fit warning. Turning the view off only clears the function
        /// text.
        /// </summary>
        private bool AddCurveFitSeries(ChartDataSeriesCollection series1)
        {
            bool curveFitDisplayed = false;
            if (checkBoxViewRationalCurveFit.Checked)
            {
                myCurrentCurveFit = CheckForRationalCurveFit();
                if (myCurrentCurveFit != null && myCurrentCurveFit.CurveFitValid)
                {
                    curveFitDisplayed = true;

                    ChartDataSeries series = null;
                    series = series1.AddNewSeries();
                    series.TooltipTextLegend = "Rational Curve Fit";
                    series.Label = "Rational Curve Fit";
                    // The point count comes from the X array and is set before either array is
                    // copied in. Y is copied with that same count.
                    series.PointData.Length = myCurveFitDataX.Length;
                    series.X.CopyDataIn(myCurveFitDataX);
                    series.Y.CopyDataIn(myCurveFitDataY);
                    series.LineStyle.Pattern = LinePatternEnum.Solid;
                    series.LineStyle.Color = Color.DarkViolet;
                    series.LineStyle.Thickness = 1;
                    series.SymbolStyle.Size = 3;

                    // With symbols on, only the colour is set and the default shape is kept. With
                    // symbols off, the shape is set to None so no markers appear.
                    if (checkBoxShowDataPointSymbolsCurveFit.Checked)
                    {
                        series.SymbolStyle.Color = Color.DarkViolet;
                    }
                    else
                    {
                        series.SymbolStyle.Shape = SymbolShapeEnum.None;
                    }

                    WriteTrendLineDataRational();

                    // The invalid-fit warning is hidden only after a valid fit has been drawn.
                    warningBoxCurveFitInvalid.Visible = false;
                }
                else
                {
                    warningBoxCurveFitInvalid.Visible = true;
                }

            }
            else
            {
                txtTrendLineFunctionRational.Text = string.Empty;
            }

            return curveFitDisplayed;
        }

        /// <summary>
        /// Plots the Argon design curve from myTimeData as X and myVoltageData as Y, using
        /// myNumberDataPoints points. The series label is the one ExportChartData searches for by
        /// name.
        /// </summary>
        private void AddArgonDesignCurveDataSeries(ChartDataSeriesCollection series1)
        {
            ChartDataSeries series1A = series1.AddNewSeries();
            series1A.TooltipTextLegend = "Design Curve";
            series1A.LineStyle.Pattern = LinePatternEnum.Solid;
            series1A.LineStyle.Color = Color.Black;
            series1A.LineStyle.Thickness = 1;
            series1A.PointData.Length = myNumberDataPoints;
            series1A.Label = "Argon Design Curve";

            if (checkBoxShowDataPointSymbolsDesignCurve.Checked)
            {
                series1A.SymbolStyle.Color = Color.Black;
            }
            else
            {
                series1A.SymbolStyle.Shape = SymbolShapeEnum.None;
            }

            series1A.X.CopyDataIn(myTimeData);
            series1A.Y.CopyDataIn(myVoltageData);

        }

        /// <summary>
        /// Adds one series per curve, labelled with its group description, using clearing times as
        /// X and voltages as Y. The shared colour index wraps modulo ChartLineColours.Length. It
        /// returns false only when the list is empty.
        /// </summary>
        private bool AddStandardCurveOtherDataSeries(ChartDataSeriesCollection series1, ref int colourIndex)
        {
            bool curveDisplayed = false;
            ChartDataSeries series1B = null;
            foreach (StandardCurve curve in myListStandardCurvesOther)
            {
                series1B = series1.AddNewSeries();
                series1B.TooltipTextLegend = curve.GroupDescription;
                series1B.Label = curve.GroupDescription;
                series1B.LineStyle.Color = ChartLineColours[colourIndex];

                if (checkBoxShowDataPointSymbolsStdCurves.Checked)
                {
                    series1B.SymbolStyle.Color = ChartLineColours[colourIndex];
                }
                else
                {
                    series1B.SymbolStyle.Shape = SymbolShapeEnum.None;
                }

                series1B.X.CopyDataIn(curve.ClearingTimes);
                series1B.Y.CopyDataIn(curve.Voltages);
                colourIndex = (colourIndex + 1) % ChartLineColours.Length;
                curveDisplayed = true;
            }

            return curveDisplayed;
        }

        /// <summary>
        /// Works like the other-curves adder, but for the EG0 list, and continues the same colour
        /// sequence.
        /// </summary>
        private bool AddStandardCurveEG0DataSeries(ChartDataSeriesCollection series1, ref int colourIndex)
        {
            bool curveDisplayed = false;
            ChartDataSeries series1B = null;

            foreach (StandardCurve curve in myListStandardCurvesEG0)
            {
                series1B = series1.AddNewSeries();
                series1B.TooltipTextLegend = curve.GroupDescription;
                series1B.Label = curve.GroupDescription;
                series1B.LineStyle.Color = ChartLineColours[colourIndex];

                if (checkBoxShowDataPointSymbolsStdCurves.Checked)
                {
                    series1B.SymbolStyle.Color = ChartLineColours[colourIndex];
                }
                else
                {
                    series1B.SymbolStyle.Shape = SymbolShapeEnum.None;
                }

                series1B.X.CopyDataIn(curve.ClearingTimes);
                series1B.Y.CopyDataIn(curve.Voltages);
                colourIndex = (colourIndex + 1) % ChartLineColours.Length;
                curveDisplayed = true;
            }

            return curveDisplayed;
        }

        /// <summary>
        /// Works like the other-curves adder, but for the imported list, and continues the same
        /// colour sequence.
        /// </summary>
        private bool AddCurveImportedDataSeries(ChartDataSeriesCollection series1, ref int colourIndex)
        {
            bool curveDisplayed = false;
            ChartDataSeries series1B = null;

            foreach (StandardCurve curve in myListImportedCurves)
            {
                series1B = series1.AddNewSeries();
                series1B.TooltipTextLegend = curve.GroupDescription;
                series1B.Label = curve.GroupDescription;
                series1B.LineStyle.Color = ChartLineColours[colourIndex];

                if (checkBoxShowDataPointSymbolsStdCurves.Checked)
                {
                    series1B.SymbolStyle.Color = ChartLineColours[colourIndex];
                }
                else
                {
                    series1B.SymbolStyle.Shape = SymbolShapeEnum.None;
                }

                series1B.X.CopyDataIn(curve.ClearingTimes);
                series1B.Y.CopyDataIn(curve.Voltages);
                colourIndex = (colourIndex + 1) % ChartLineColours.Length;
                curveDisplayed = true;
            }

            return curveDisplayed;
        }

        private void chartDesignCurve_DoubleClick(object sender, EventArgs e)
        {
            // A double click re-plots with invalidation, which also drops the hover ring.
            PlotDesignCurve(true);
        }

        private void chartDesignCurve_ShowTooltip(object sender, ShowTooltipEventArgs e)
        {
            // The ring is cleared first, so if no point is hit or the coordinate lookup fails, no
            // ring is shown.
            myChartDataPointDetermined = false;
            if (e.GroupIndex >= 0 && e.SeriesIndex >= 0 && e.PointIndex >= 0)
            {
                double X1 = (Double)chartDesignCurve.ChartGroups[e.GroupIndex].ChartData.SeriesList[e.SeriesIndex].X[e.PointIndex];
                // X is shown with two decimals and Y with six significant digits. For example, X
                // 0.5 and Y 1234.5678 give "(0.50,1234.57)".
                string outputX1 = X1.ToString("F2");

                double Y1 = (Double)chartDesignCurve.ChartGroups[e.GroupIndex].ChartData.SeriesList[e.SeriesIndex].Y[e.PointIndex];
                string outputY1 = Y1.ToString("G6");

                string label = chartDesignCurve.ChartGroups[e.GroupIndex].ChartData.SeriesList[e.SeriesIndex].TooltipTextLegend;
                e.TooltipText = label + " : " + "(" + outputX1 + "," + outputY1 + ")";

                int X = 0;
                int Y = 0;
                // The pixel position is looked up in chart group 0 and stored for the Paint
                // handler. Invalidate then forces a repaint so the ring appears.
                if (chartDesignCurve.ChartGroups[0].DataIndexToCoord(e.SeriesIndex, e.PointIndex, ref X, ref Y))
                {
                    myChartDataPointDetermined = true;
                    myChartDataPointHovered = new Point(X, Y);
                    chartDesignCurve.Invalidate();
                }
            }
        }

        private void chartDesignCurve_Paint(object sender, PaintEventArgs e)
        {
            if (myChartDataPointDetermined && myActivated)
            {
                Pen pen = new Pen(Color.Red, 2);
                // The ring is 11 pixels wide and offset by 5, so it runs from X-5 to X+5 around
                // the data point.
                e.Graphics.DrawEllipse(pen, myChartDataPointHovered.X - 5, myChartDataPointHovered.Y - 5, 11, 11);
                pen.Dispose();
            }
        }

        private void chartDesignCurve_Transform(object sender, TransformEventArgs e)
        {
            // A zoom or scroll moves the data, so the stored pixel position no longer matches its
            // point and is discarded.
            myChartDataPointDetermined = false;
            chartDesignCurve.Invalidate();
        }

        private void chartDesignCurve_Resize(object sender, EventArgs e)
        {
            // Resizing changes the pixel mapping, so the stored hover position is discarded in the
            // same way.
            myChartDataPointDetermined = false;
            chartDesignCurve.Invalidate();
        }

        private void checkBoxChartDisplayOptions_CheckedChanged(object sender, EventArgs e)
        {
            // Each display-option checkbox triggers a full re-plot so the new symbol and grid
            // settings apply to every series.
            PlotDesignCurve(true);
        }

        private void LoadStandardCurvesEg0()
        {
            Cursor.Current = Cursors.WaitCursor;

            // The EG0 group is read from disk only once and cached. The tree is still cleared and
            // refilled on every call.
            if (myStandardCurveGroupEG0 == null)
            {
                myStandardCurveGroupEG0 = CurveGroup.ProcessStandardCurveFolderEG0();
            }

            advTreeStandardCurvesEG0.Nodes.Clear();

            if (myStandardCurveGroupEG0 != null)
            {
                // EG0 curves are added straight to the tree root, without a group node or context
                // menu, which is why Clear All unchecks only the root nodes.
                CreateStandardCurveNodesForGroup(myStandardCurveGroupEG0, advTreeStandardCurvesEG0.Nodes, false);

            }

            Cursor.Current = Cursors.Default;
        }

        private void LoadImportedCurves()
        {
            // The imported folder is read again on every call, so files added or removed show up
            // the next time this runs.
            CurveGroup curveGroup = CurveGroup.ProcessImportedCurveFolder(myImportedCurveDataDirectory);

            advTreeImportedCurves.Nodes.Clear();
            if (curveGroup != null)
            {
                // Imported curves sit flat at the root, and each one gets the curve-group context
                // menu.
                CreateStandardCurveNodesForGroup(curveGroup, advTreeImportedCurves.Nodes, true);
            }

            // An empty tree gets a single instruction node with no checkbox or Tag. The remove-all
            // button is enabled when curves exist and is never disabled here.
            if (advTreeImportedCurves.Nodes.Count == 0)
            {
                Node noFilesInFolderNode = new Node(ImportedCurveInstructionNodeText);
                advTreeImportedCurves.Nodes.Add(noFilesInFolderNode);
            }
            else
            {
                toolStripButtonImportedRemoveAll.Enabled = true;
            }
        }

        private void LoadStandardCurvesOther()
        {
            advTreeStandardCurvesOther.Nodes.Clear();

            // Each top-level group becomes a group node, and nested groups are built by
            // CreateGroupNode. A null or empty result leaves the tree empty.
            List<CurveGroup> curveGroupsOther = CurveGroup.ProcessStandardCurveFolderOther();
            if (curveGroupsOther != null
                && curveGroupsOther.Count > 0)
            {
                foreach (CurveGroup curveGroup in curveGroupsOther)
                {
                    CreateGroupNode(advTreeStandardCurvesOther.Nodes, curveGroup);
                }

            }
        }

        /// <summary>
        /// Builds a group node whose Tag is the group, which UncheckChildNodes relies on. Image 0
        /// is used when collapsed and 1 when expanded. Curves are added before child groups, so
        /// they appear first. The node joins its parent only after all its children are built.
        /// </summary>
        private void CreateGroupNode(NodeCollection nodes, CurveGroup curveGroup)
        {
            Node node = new Node();
            node.Text = curveGroup.Descriptor;
            node.Name = curveGroup.Descriptor;
            node.Tag = curveGroup;
            node.ImageIndex = 0;
            node.ImageExpandedIndex = 1;
            node.ContextMenu = this.contextMenuStripCurveGroup;

            CreateStandardCurveNodesForGroup(curveGroup, node.Nodes, false);

            if (curveGroup.ListCurveGroups != null)
            {
                foreach (CurveGroup childCurveGroup in curveGroup.ListCurveGroups)
                {
                    CreateGroupNode(node.Nodes, childCurveGroup);
                }
            }
            nodes.Add(node);
        }

        /// <summary>
        /// Adds one checkable node per curve in the group. The context menu is attached only when
        /// addContextMenu is true, which here is only for imported curves.
        /// </summary>
        private void CreateStandardCurveNodesForGroup(CurveGroup curveGroup, NodeCollection groupNodeCollection, bool addContextMenu)
        {
            if (curveGroup.ListStandardCurves != null)
            {
                foreach (StandardCurve curve in curveGroup.ListStandardCurves)
                {
                    Node curveNode = CreateNodeForStandardCurve(curve);
                    if (addContextMenu)
                    {
                        curveNode.ContextMenu = this.contextMenuStripCurveGroup;
                    }
                    groupNodeCollection.Add(curveNode);
                }
            }
        }

        private static Node CreateNodeForStandardCurve(StandardCurve curve)
        {
            // The curve is stored in Tag, which is not a CurveGroup, so UncheckChildNodes treats
            // this node as a leaf and unchecks it.
            Node curveNode = new Node()
            {
                Text = curve.Name,
                Name = curve.Name,
                Tag = curve,
                CheckBoxVisible = true,
                ImageIndex = 2
            };
            return curveNode;
        }

        #endregion Methods
    }
}
