/*
 * Hosts the batch-processing screen: it loads a batch file or builds a new study into a
 * BatchProcessor, shows each hazard assessment and voltage system in its own dock tab, runs the
 * batch, and shows individual and societal risk results for the selected assessment. Initialise
 * must run first because it creates the processor that almost every other method dereferences. A
 * reload always follows the same path: ResetControlsAndDataStructures clears the dynamic docks,
 * then ParseFile rebuilds the controls from the processor's lists and loads their grids. Most
 * checks walk every dock item in dotNetBarManager1 and act on the user control stored in the
 * item's Tag, so the Tag wiring is the link between docks and data. myFlagChanges, which is set
 * after a file opens or a batch succeeds, decides whether later reloads highlight changed cells.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Argon.BatchProcessing;
using Argon.CalculatorDataStructures;
using Argon.Properties;
using Argon.UserControls.BatchProcessing;
using Argon.Utilities;
using Argon.Reports.BatchProcessing;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace Argon.UserControls
{
  public partial class UserControlBatchProcess : UserControl
  {
    /// <summary>
    /// Prefix for generated bar names; with the counter at 1 and then 2, GetNextTempBarName yields
    /// "tempBar1" and then "tempBar2".
    /// </summary>
    const string TempBarName = "tempBar";

    /// <summary>
    /// Stays null until Initialise, or until ResetControlsAndDataStructures runs with
    /// initBatchProcessor set, creates it. It is replaced whenever a new study is built or a file
    /// is opened.
    /// </summary>
    private BatchProcessor myBatchProcessor;
    /// <summary>
    /// Suffix for the next temporary bar name. It is reset to 1 on every control reset.
    /// </summary>
    private int myTempBarCounter;

    /// <summary>
    /// Dock layout captured at the end of Initialise. Each later new-study reset restores it.
    /// </summary>
    private string myDefaultDockingWindowsLayout;

    private string myFilePathArgument;
    private EventHandler myCloseEvent;
    private EventHandler myUpdateTitleEvent;

    /// <summary>
    /// True once a file has been opened or a batch has processed successfully, and false after a
    /// new study is created. The configurator dialogs pass it to ParseFile so that changed cells
    /// are coloured only for an existing study.
    /// </summary>
    private bool myFlagChanges;

    /// <summary>
    /// Raised by the Exit button once CheckForUnsavedChanges lets it proceed.
    /// </summary>
    public EventHandler CloseEvent
    {
      set { myCloseEvent = value; }
      get { return myCloseEvent; }
    }

    /// <summary>
    /// Raised with BatchFileEventArgs carrying the processor's file path and a modified flag, so
    /// the host can update its caption.
    /// </summary>
    public EventHandler UpdateTitleEvent
    {
      set { myUpdateTitleEvent = value; }
      get { return myUpdateTitleEvent; }
    }

    /// <summary>
    /// Set by the host before the first assessment control loads; userControlHazardAssessment1_Load
    /// opens it.
    /// </summary>
    public string FilePathArgument { get => myFilePathArgument; set => myFilePathArgument = value; }

    public UserControlBatchProcess()
    {
      InitializeComponent();

      // No processor exists until Initialise runs, so handlers that reach myBatchProcessor must
      // not fire before then.
      myBatchProcessor = null;
      myTempBarCounter = 1;

      myDefaultDockingWindowsLayout = null;

      myCloseEvent = null;

      myFilePathArgument = null;
      myFlagChanges = false;
    }

    /// <summary>
    /// Rebuilds every input dock from the processor. With structuresAlreadyLoaded the current
    /// processor is kept and no file is read; otherwise a fresh processor reads the file. Returns
    /// true only if both the file read and the control load succeed, and enables the Process and
    /// Run buttons to match that result.
    /// </summary>
    private bool ParseFile(string filename, bool structuresAlreadyLoaded, bool validateStructures, bool flagCellChangesInGreen)
    {
      bool ret = false;

      Cursor.Current = Cursors.WaitCursor;
      // The second argument is the inverse of structuresAlreadyLoaded, so an in-memory reload
      // keeps the processor and its lists while the dynamic docks and grids are still cleared.
      ResetControlsAndDataStructures(false, !structuresAlreadyLoaded);
      // Parsing stays true for the length of the rebuild and is cleared just before the method
      // returns.
      myBatchProcessor.Parsing = true;
      if (structuresAlreadyLoaded)
        ret = true;
      else
        ret = myBatchProcessor.OpenXmlFile(filename);

      if (ret)
      {
        // Any earlier results no longer match the rebuilt inputs, so results display and report
        // generation stay off until the next successful run.
        myBatchProcessor.ProcessSuccess = false;
        // Hazard assessments are bound first, then voltage systems, and only after that are the
        // grids filled. LoadInputControls finds the controls through the Tags these two calls set.
        ManageHazardAssessmentControls(flagCellChangesInGreen);
        ManageVoltageSystemControls(flagCellChangesInGreen);
        ret = LoadInputControls(validateStructures);
      }

      if (ret)
      {
        this.buttonItemProcess.Enabled = true;
        this.buttonItemRunAnalysis.Enabled = true;
      }
      else
      {
        this.buttonItemProcess.Enabled = false;
        this.buttonItemRunAnalysis.Enabled = false;
      }
      myBatchProcessor.Parsing = false;
      Cursor.Current = Cursors.Default;

      return ret;
    }

    /// <summary>
    /// Removes generated docks and bars, empties the three fixed input controls and hides both
    /// result bars. initBatchProcessor replaces the processor. newStudy then seeds it with one
    /// default assessment and two systems and restores the default layout.
    /// </summary>
    private void ResetControlsAndDataStructures(
      bool newStudy,
      bool initBatchProcessor)
    {
      DisconnectDockItems();

      ClearInputs();

      if (initBatchProcessor)
      {
        // The processor must exist before the newStudy block below, because the default assessment
        // and systems are added to its lists.
        myBatchProcessor = new BatchProcessor();
        myBatchProcessor.Initialise();
      }

      if (newStudy)
      {
        InitialiseDefaultHazardAssessment();
        InitialiseDefaultVoltageSystems();
        // On the first reset, which comes from Initialise, no layout has been captured yet, so
        // this call does nothing.
        ApplyDefaultDotNetBarLayout();
        ManageHazardAssessmentControls(false);
        ManageVoltageSystemControls(false);
        // Each fixed control starts a new study with one empty row: one hazard scenario and one
        // fault entry per system.
        this.userControlHazardAssessment1.AddHazardScenario();
        this.userControlVoltageSystem1.AddFaultData();
        this.userControlVoltageSystem2.AddFaultData();
      }

      this.zbarResultsIndividual.Visible = false;
      this.zbarResultsSocietal.Visible = false;

      this.myTempBarCounter = 1;
    }

    private string GetNextTempBarName()
    {
      string ret = TempBarName + this.myTempBarCounter.ToString();
      this.myTempBarCounter++;
      return ret;
    }

    /// <summary>
    /// Walks every dock item whose Tag is an input control and loads its grid from the bound data.
    /// Hazard assessment tabs also get their colour reset, because after a run
    /// UpdateHazardAssessmentRiskStates colours them by risk state. The first exception stops the
    /// whole load, shows its message and returns false.
    /// </summary>
    private bool LoadInputControls(bool validateStructures)
    {
      bool ret = true;
      try
      {
        foreach (Bar bar in this.dotNetBarManager1.Bars)
        {
          foreach (BaseItem item in bar.Items)
          {
            if (item is DockContainerItem && (item as DockContainerItem).Tag != null)
            {
              if ((item as DockContainerItem).Tag is UserControlHazardAssessment)
              {
                (
                (item as DockContainerItem).Tag
                 as
                UserControlHazardAssessment
                ).LoadHazardAssessment(false, validateStructures);

                (item as DockContainerItem).PredefinedTabColor = DevComponents.DotNetBar.eTabItemColor.Default;
              }
              else if ((item as DockContainerItem).Tag is UserControlVoltageSystem)
              {
                (
                (item as DockContainerItem).Tag
                as
                Argon.UserControls.BatchProcessing.UserControlVoltageSystem
                ).LoadInputSystem();
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
        ret = false;
      }

      if (ret)
      {
        // The time-base label is refreshed only after a successful load.
        this.labelTimeBaseMode.Text = this.myBatchProcessor.TimeBaseMode.ToString();
      }

      return ret;
    }

    private void ClearInputs()
    {
      this.userControlHazardAssessment1.ClearHazardAssessment();
      this.userControlVoltageSystem1.ClearVoltageSystem();
      this.userControlVoltageSystem2.ClearVoltageSystem();
    }

    /// <summary>
    /// Pushes any half-edited cell in the active tab's grid into its data. Without this the value
    /// being typed would be left out of a run or a report.
    /// </summary>
    private void CommitUserControlPendingChanges()
    {
      var activeDockContainerItem = this.dotNetBarManager1.ActiveDockContainerItem;
      if (activeDockContainerItem != null)
      {
        if (activeDockContainerItem.Tag is UserControlHazardAssessment)
        {
          (activeDockContainerItem.Tag as UserControlHazardAssessment).CommitDataGridViewCellChanges();
        }
        else if (activeDockContainerItem.Tag is UserControlVoltageSystem)
        {
          (activeDockContainerItem.Tag as UserControlVoltageSystem).CommitDataGridViewCellChanges();
        }
      }
    }

    /// <summary>
    /// Runs a batch from the input grids. Pending edits are committed first, then grid-format
    /// errors are checked, then completeness; the first failure shows a message and stops the run.
    /// Only when every check passes does the progress dialog run the calculation, and an OK result
    /// refreshes the probabilities, tab colours and results panels.
    /// </summary>
    private void ProcessBatch()
    {
      Cursor.Current = Cursors.WaitCursor;

      this.CommitUserControlPendingChanges();

      this.myBatchProcessor.Processing = true;
      bool allOK = true;

      // An exception thrown by either check is reported as a grid error and blocks the run in the
      // same way as a detected error.
      try
      {
        if (this.CheckForGridErrors())
        {
          MessageBox.Show
          (
            "Data entry error detected in Input Data (highlighted in Pink).\r\nCheck cell values before resubmitting batch request",
            "Data Grid Entry Error",
            MessageBoxButtons.OK,
            MessageBoxIcon.Error
          );
          allOK = false;
        }
        else
        {
          string msgText;
          // This check returns true when something is missing, and msgText names the affected
          // assessment or system.
          if (CheckUserControlsForValidInput(out msgText))
          {
            MessageBox.Show
            (
              msgText,
              "Incomplete Data Detected",
              MessageBoxButtons.OK,
              MessageBoxIcon.Error
            );
            allOK = false;
          }
        }
      }
      catch (Exception)
      {
        MessageBox.Show
            (
              "Unexpected error detected in Data Grid.\r\nCheck cell values before resubmitting batch request",
              "Data Grid Entry Error",
              MessageBoxButtons.OK,
              MessageBoxIcon.Error
            );
        allOK = false;
      }

      if (allOK)
      {
        Argon.BatchProcessing.FormBatchProcessProgress fbpp = new Argon.BatchProcessing.FormBatchProcessProgress(this.myBatchProcessor);
        // Only an OK result means the calculation finished. Any other result shows an error unless
        // the processor reports that the user aborted the batch.
        if (fbpp.ShowDialog() == DialogResult.OK)
        {
          // Change markers are cleared so that edits made after this run can be told apart from
          // the inputs that produced these results.
          this.ResetUserControlChangeDetection();
          this.zbarResultsIndividual.Visible = true;
          this.userControlRiskRegion1.Visible = true;
          this.UpdateHazardAssessmentProbabilities();
          this.UpdateHazardAssessmentRiskStates();
          this.UpdateResultsForSelectedHazardAssessment();
          this.dockContainerIndividual.Selected = true;
          // The warning boxes flag stale results. checkForChangedInput shows them again as soon as
          // any input becomes dirty.
          this.warningBoxIndividual.Visible = false;
          this.warningBoxSocietal.Visible = false;
          this.myFlagChanges = true;
        }
        else if (!this.myBatchProcessor.BatchFileCalculator.AbortBatch)
        {
          MessageBox.Show("Error encountered processing batch");
        }
        GC.Collect();
      }

      Cursor.Current = Cursors.Default;

      this.myBatchProcessor.Processing = false;
    }

    /// <summary>
    /// Colours each hazard assessment tab by the highest risk state of its calculation: ALARP gives
    /// orange, Negligible gives green (Apple) and Intolerable gives red. Any other state leaves the
    /// current colour as it is.
    /// </summary>
    private void UpdateHazardAssessmentRiskStates()
    {
      foreach (Bar bar in this.dotNetBarManager1.Bars)
      {
        foreach (BaseItem item in bar.Items)
        {
          if (item is DockContainerItem &&
              (item as DockContainerItem).Tag is UserControlHazardAssessment)
          {
            var userControl = (item as DockContainerItem).Tag as UserControlHazardAssessment;
            if (userControl != null && userControl.HazardAssessment != null)
            {
              var rs = userControl.HazardAssessment.BatchCalcHazardAssessment.GetHighestRiskState();
              switch (rs)
              {
                case Enumerations.RiskStateEnum.ALARP:
                  (item as DockContainerItem).PredefinedTabColor = DevComponents.DotNetBar.eTabItemColor.Orange;
                  break;
                case Enumerations.RiskStateEnum.Negligible:
                  (item as DockContainerItem).PredefinedTabColor = DevComponents.DotNetBar.eTabItemColor.Apple;
                  break;
                case Enumerations.RiskStateEnum.Intolerable:
                  (item as DockContainerItem).PredefinedTabColor = DevComponents.DotNetBar.eTabItemColor.Red;
                  break;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Clears the change indicators on every bound input control after a run or a save.
    /// </summary>
    private void ResetUserControlChangeDetection()
    {
      foreach (Bar bar in this.dotNetBarManager1.Bars)
      {
        foreach (BaseItem item in bar.Items)
        {
          if (item is DockContainerItem)
          {
            if ((item as DockContainerItem).Tag is UserControlHazardAssessment)
            {
              var ucha = (item as DockContainerItem).Tag as UserControlHazardAssessment;
              if (ucha != null)
              {
                ucha.ResetChangeIndicators(true);
              }
            }
            else if ((item as DockContainerItem).Tag is UserControlVoltageSystem)
            {
              var ucvs = (item as DockContainerItem).Tag as UserControlVoltageSystem;
              if (ucvs != null)
              {
                ucvs.ResetChangeIndicators(true);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns true if any input grid reports a data error, and selects the tab of the failing
    /// control. The break ends only the scan of the current bar, so the remaining bars are still
    /// scanned, and a failing control in a later bar is also selected.
    /// </summary>
    private bool CheckForGridErrors()
    {
      bool ret = false;
      foreach (Bar bar in this.dotNetBarManager1.Bars)
      {
        foreach (BaseItem item in bar.Items)
        {
          if (item is DockContainerItem)
          {
            if ((item as DockContainerItem).Tag is Argon.UserControls.BatchProcessing.UserControlHazardAssessment)
            {
              var ucha = (item as DockContainerItem).Tag as Argon.UserControls.BatchProcessing.UserControlHazardAssessment;
              if (ucha != null)
              {
                if (ucha.CheckForInputDataError())
                {
                  ret = true;
                  (item as DockContainerItem).Selected = true;
                  break;
                }
              }
            }
            else if ((item as DockContainerItem).Tag is Argon.UserControls.BatchProcessing.UserControlVoltageSystem)
            {
              var ucvs = (item as DockContainerItem).Tag as UserControlVoltageSystem;
              if (ucvs != null)
              {
                if (ucvs.CheckForGridError())
                {
                  ret = true;
                  (item as DockContainerItem).Selected = true;
                  break;
                }
              }
            }
          }
        }
      }
      return ret;
    }

    /// <summary>
    /// Refreshes the probabilities shown in each hazard assessment grid and turns on cell colouring
    /// for later edits. The cast via 'as' skips tabs that hold other controls.
    /// </summary>
    private void UpdateHazardAssessmentProbabilities()
    {
      foreach (Bar bar in this.dotNetBarManager1.Bars)
      {
        foreach (BaseItem item in bar.Items)
        {
          if (item is DockContainerItem)
          {
            var ucha = (item as DockContainerItem).Tag as UserControlHazardAssessment;
            if (ucha != null)
            {
              ucha.UpdateProbabilities();
              ucha.UpdateCellBackgroundOnChange = true;
            }
          }
        }
      }
    }

    /// <summary>
    /// Does the same for every voltage system grid. It is called when the results are shown for the
    /// selected assessment.
    /// </summary>
    private void UpdateSystemsProbability()
    {
      foreach (Bar bar in this.dotNetBarManager1.Bars)
      {
        foreach (BaseItem item in bar.Items)
        {
          if (item is DockContainerItem)
          {
            var ucvs = (item as DockContainerItem).Tag as UserControlVoltageSystem;
            if (ucvs != null)
            {
              ucvs.UpdateProbabilities();
              ucvs.UpdateCellBackgroundOnChange = true;
            }
          }
        }
      }
    }

    private void checkForValidInput (object sender, EventArgs e)
    {
    }

    /*********************
     * Examines all input blocks for completeness.
     * *******************
     * Parameters:  msgText - output string message to be displayed in the called form.
     * Return:      TRUE    =   an error is detected
     *              FALSE   = ok
    */
    private bool CheckUserControlsForValidInput(out string msgText)
    {
      bool isError = false;
      msgText = "Incomplete Data Detected";
      foreach (Bar bar in this.dotNetBarManager1.Bars)
      {
        foreach (BaseItem item in bar.Items)
        {
          if (item is DockContainerItem)
          {
            if ((item as DockContainerItem).Tag is Argon.UserControls.BatchProcessing.UserControlHazardAssessment)
            {
              var ucha = (item as DockContainerItem).Tag as Argon.UserControls.BatchProcessing.UserControlHazardAssessment;
              if (ucha != null)
              {
                var userInput = ucha.HazardAssessment;
                // An assessment without contact profiles, or a system without fault data, counts
                // as incomplete. Null data is skipped.
                if (userInput != null && userInput.ContactProfiles.Count == 0)
                {
                  msgText =
                    "\"" + userInput.Name + "\" detected without Contact Profiles assigned." +
                    "\r\n\nEither add a Contact Profile OR remove the Risk Assessment to continue.";
                  isError = true;
                  (item as DockContainerItem).Selected = true;
                  break;
                }
              }
            }
            else if ((item as DockContainerItem).Tag is Argon.UserControls.BatchProcessing.UserControlVoltageSystem)
            {
              var ucvs = (item as DockContainerItem).Tag as UserControlVoltageSystem;
              if (ucvs != null)
              {
                var userInput = ucvs.VoltageSystem;
                if (userInput != null && userInput.ListFaultData.Count == 0)
                {
                  msgText =
                    "\"" + userInput.Name + "\" detected without Fault Scenarios assigned." +
                    "\r\n\nEither add a Fault Scenario OR remove the Voltage System to continue.";
                  isError = true;
                  (item as DockContainerItem).Selected = true;
                  break;
                }
              }
            }
          }
        }
      }
      return isError;
    }

    /// <summary>
    /// True if any hazard assessment or voltage system in the processor is flagged Dirty. The
    /// systems are checked only when no assessment is dirty.
    /// </summary>
    private bool HasInputDataChanged()
    {
      bool ret = false;

      foreach (BatchInputRiskAssessment input in this.myBatchProcessor.ListHazardAssesments)
      {
        if (input.Dirty)
        {
          ret = true;
          break;
        }
      }

      if (!ret)
      {
        foreach (BatchInputVoltageSystem input in this.myBatchProcessor.ListVoltageSystems)
        {
          if (input.Dirty)
          {
            ret = true;
            break;
          }
        }
      }

      return ret;
    }

    /// <summary>
    /// Handler that every input control raises when its data changes. Save is enabled and the
    /// parent title marked as modified only when the study already has a file path; an unsaved new
    /// study only gets the stale-result warnings.
    /// </summary>
    private void checkForChangedInput(object sender, EventArgs e)
    {
      if (HasInputDataChanged())
      {
        if (this.myBatchProcessor != null && !string.IsNullOrEmpty(this.myBatchProcessor.FilePath))
        {
          UpdateParentTitleText(true);
          this.buttonItemSave.Enabled = true;
        }
        this.warningBoxIndividual.Visible = true;
        this.warningBoxSocietal.Visible = true;
      }
    }

    /// <summary>
    /// One-time setup that must run before anything else. It wires the change events of the three
    /// designer-placed input controls, binds them to their docks through Tag, builds a new default
    /// study, and then records the resulting dock layout as the default to restore.
    /// </summary>
    public void Initialise()
    {
      this.SuspendLayout();

      this.userControlRiskRegion1.Initialise();
      this.userControlRiskRegionSocietal1.Initialise(null);

      this.userControlVoltageSystem1.CheckForValidInput += checkForValidInput;
      this.userControlVoltageSystem1.CheckForChangedInputData += checkForChangedInput;
      this.userControlVoltageSystem2.CheckForValidInput += checkForValidInput;
      this.userControlVoltageSystem2.CheckForChangedInputData += checkForChangedInput;

      this.userControlHazardAssessment1.CheckForValidInput += checkForValidInput;
      this.userControlHazardAssessment1.CheckForChangedInputDataStudy += checkForChangedInput;

      // Every Tag-based scan in this class finds input controls through these Tag assignments.
      this.dockContainerHazardAssessment1.Tag = this.userControlHazardAssessment1;
      this.dockContainerSystem1.Tag = this.userControlVoltageSystem1;
      this.dockContainerSystem2.Tag = this.userControlVoltageSystem2;

      dockSite9.GetDocumentUIManager().SetBarHeight(this.zbarInputSystem1, 150);
      dockSite9.GetDocumentUIManager().SetBarHeight(this.zbarResultsIndividual, 170);
      dockSite9.GetDocumentUIManager().SetBarWidth(this.zbarResultsIndividual, 1000);

      // This creates the processor, which the label update at the end of this method reads.
      this.ResetControlsAndDataStructures(true, true);

      this.zbarHazardAssessment.Visible = true;
      this.zbarInputSystem1.Visible = true;
      this.zbarInputSystem2.Visible = false;

      // The layout is captured after the reset and bar visibility changes, so later new studies
      // return to this arrangement.
      myDefaultDockingWindowsLayout = this.dotNetBarManager1.LayoutDefinition;

      this.ResumeLayout();

      LoadRecentItemsIntoFileMenu();
      this.labelTimeBaseMode.Text = this.myBatchProcessor.TimeBaseMode.ToString();
    }

    /// <summary>
    /// Seeds a new study with two voltage systems, created from the strings "132" and "11".
    /// ManageVoltageSystemControls maps the first to dockContainerSystem1 and the second to
    /// dockContainerSystem2.
    /// </summary>
    private void InitialiseDefaultVoltageSystems()
    {
      var uis = new BatchInputVoltageSystem("132");
      this.myBatchProcessor.ListVoltageSystems.Add(uis);
      uis = new BatchInputVoltageSystem("11");
      this.myBatchProcessor.ListVoltageSystems.Add(uis);
    }

    private void InitialiseDefaultHazardAssessment()
    {
      AddHazardAssessment();
    }

    /// <summary>
    /// Creates an assessment bound to the processor, gives it the processor's next generated name
    /// and appends it to the processor's list.
    /// </summary>
    private void AddHazardAssessment()
    {
      var bih = new BatchInputRiskAssessment(myBatchProcessor);
      bih.Name = myBatchProcessor.GetNextHazardAssessmentName();
      myBatchProcessor.ListHazardAssesments.Add(bih);
    }

    /// <summary>
    /// Shows the hazard assessment context menu only when the mouse is over the bar's grab handle
    /// or its tab strip. If the bar has no tab control, a click outside the grab handle still opens
    /// the menu. The tab under the mouse is selected, so the menu acts on that assessment.
    /// </summary>
    private void contextMenuHazardAssessment_Opening
      (
      object sender,
      System.ComponentModel.CancelEventArgs e
      )
    {
      Point pt;
      Bar bar = this.zbarHazardAssessment;
      pt = bar.PointToClient(MousePosition);

      Rectangle rc = bar.GrabHandleRect;
      if (!rc.Contains(pt))
      {
        if (bar.DockTabControl != null)
        {
          rc = bar.DockTabControl.Bounds;
          if (!rc.Contains(pt))
          {
            e.Cancel = true;
            return;
          }
        }
      }

      DevComponents.DotNetBar.BaseItem item =
        bar.ItemsContainer.ItemAtLocation(MousePosition.X, MousePosition.Y);

      if (item != null && item is DockContainerItem)
      {
        (item as DockContainerItem).Selected = true;
      }
    }

    /// <summary>
    /// CheckForUnsavedChanges returns true when the user cancelled or the save failed, and in that
    /// case nothing is opened.
    /// </summary>
    private void buttonItemOpen_Click(object sender, EventArgs e)
    {
      if (!CheckForUnsavedChanges())
      {
        if (OpenBatchFile(null))
        {
          UpdateParentTitleText(false);
        }
      }
    }

    private void UpdateParentTitleText(bool modified)
    {
      if (myUpdateTitleEvent != null)
      {
        BatchFileEventArgs args = new BatchFileEventArgs(myBatchProcessor.FilePath, modified);
        myUpdateTitleEvent.Invoke(this, args);
      }
    }

    /// <summary>
    /// With no path, a file dialog asks for one. If the dialog is cancelled the path stays empty,
    /// ParseFile is never called, and the current study stays untouched. On success the file is
    /// added to the recent-files list.
    /// </summary>
    private bool OpenBatchFile(string filePath)
    {
      bool ret = false;

      //Prompt user to provide the input filename (including path)
      if (string.IsNullOrEmpty(filePath))
      {
        this.openFileDialog1.Title = "Argon Batch Input File";
        this.openFileDialog1.Multiselect = false;
        this.openFileDialog1.RestoreDirectory = true;
        this.openFileDialog1.Filter = "Argon Batch Files(*.rbb)|*.rbb";
        this.openFileDialog1.ValidateNames = false;

        if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
        {
          filePath = this.openFileDialog1.FileName;
        }
      }

      //Parse the input file and populate the grid:
      if (!string.IsNullOrEmpty(filePath))
      {
        ret = ParseFile(filePath, false, false, true);
      }
      if (ret)
      {
        this.myFlagChanges = true;
        UpdateRecentFileMenu();
      }
      return ret;
    }

    /// <summary>
    /// Binds each hazard assessment to a dock. The first one goes to the fixed
    /// dockContainerHazardAssessment1 and becomes the processor's selected assessment; every later
    /// one gets a new generated dock. An empty list first receives one new assessment, so at least
    /// one tab is always bound.
    /// </summary>
    private void ManageHazardAssessmentControls(bool updateCellBackgroundOnChange)
    {
      bool useExistingScn = true;

      if (this.myBatchProcessor.ListHazardAssesments.Count == 0)
      {
        AddHazardAssessment();
      }

      foreach (BatchInputRiskAssessment scn in this.myBatchProcessor.ListHazardAssesments)
      {
        UserControlHazardAssessment uc = null;
        DockContainerItem dockContainer = null;

        if (useExistingScn)
        {
          dockContainer = this.dockContainerHazardAssessment1;
          uc = this.userControlHazardAssessment1;
          this.myBatchProcessor.SelectedHazardAssesment = scn;
          useExistingScn = false;
        }
        else
        {
          //Need to dynamically create a user control
          uc = AddNewHazardAssessmentDock(scn, false);
          // Dynamic controls were already initialised inside AddNewHazardAssessmentDock with the
          // processor's ProcessSuccess value, so only the colouring flag is overwritten here.
          // dockContainer stays null for them, which skips the block below.
          uc.UpdateCellBackgroundOnChange = updateCellBackgroundOnChange;
        }

        if (dockContainer != null)
        {
          dockContainer.Text = scn.Name;
          dockContainer.Tag = uc;
          uc.Initialise(myBatchProcessor, scn, updateCellBackgroundOnChange);
        }
      }

      //Select first hazard assessment :
      this.dockContainerHazardAssessment1.Selected = true;
    }

    /// <summary>
    /// Binds voltage systems to docks in list order. The first goes to dockContainerSystem1, the
    /// second to dockContainerSystem2 (which also shows zbarInputSystem2), and each later one gets
    /// a generated dock on zbarInputSystem2. For example, three systems fill both fixed docks, the
    /// third lands in a "tempVS" dock, and the bar is shown. With a single system the second bar is
    /// hidden.
    /// </summary>
    private void ManageVoltageSystemControls(bool updateCellBackgroundOnChange)
    {
      bool useExistingSystem1 = true;
      bool useExistingSystem2 = false;
      bool requestSystem2Bar = false;

      //remove the voltage systems;
      this.dockContainerSystem1.Tag = null;
      // Both Tags are cleared first, so if the list now has fewer systems, a fixed dock with no
      // data is no longer picked up by the Tag scans.
      this.dockContainerSystem2.Tag = null;

      foreach (BatchInputVoltageSystem input in this.myBatchProcessor.ListVoltageSystems)
      {
        //Add or Update
        DockContainerItem dockContainer = null;
        UserControlVoltageSystem uc = null;

        if (useExistingSystem1)
        {
          //"132";
          dockContainer = this.dockContainerSystem1;
          uc = this.userControlVoltageSystem1;
          useExistingSystem1 = false;
          useExistingSystem2 = true;
        }
        else if (useExistingSystem2)
        {
          //"11";
          dockContainer = this.dockContainerSystem2;
          uc = this.userControlVoltageSystem2;
          useExistingSystem1 = false;
          useExistingSystem2 = false;
          requestSystem2Bar = true;
        }
        else
        {
          //Need to dynamically create a user control
          AddNewVoltageSystemDock(input, false);
        }

        if (dockContainer != null)
        {
          dockContainer.Visible = true;
          dockContainer.Text = input.Name;
          dockContainer.Tag = uc;
          uc.Initialise(myBatchProcessor, input, updateCellBackgroundOnChange);
        }
      }

      this.zbarInputSystem2.Visible = requestSystem2Bar;
    }

    private void buttonItemRunAnalysis_Click(object sender, EventArgs e)
    {
      ProcessBatch();
    }

    private void buttonItemProcess_Click(object sender, EventArgs e)
    {
      ProcessBatch();
    }

    /// <summary>
    /// Creates a hazard assessment control, wraps it in a fill-docked panel and adds it as a new
    /// tab on zbarHazardAssessment, which is then selected. The tab name is "tempHA" plus the
    /// assessment ID; for ID 4 that is "tempHA4". DisconnectDockItems uses this prefix to find
    /// generated tabs to remove. addDefaultEntry adds one empty hazard scenario row.
    /// </summary>
    private UserControlHazardAssessment AddNewHazardAssessmentDock(BatchInputRiskAssessment hazardAssessmentInput, bool addDefaultEntry)
    {
      Bar bar = null;
      DockContainerItem dci = null;

      UserControlHazardAssessment uc = AddNewHazardAssessmentControl(hazardAssessmentInput);

      if (dci == null)
      {
        PanelDockContainer pdc = new PanelDockContainer();
        pdc.Controls.Add(uc);
        pdc.Dock = DockStyle.Fill;

        uc.Dock = DockStyle.Fill;

        dci = new DevComponents.DotNetBar.DockContainerItem();
        dci.Name = "tempHA" + hazardAssessmentInput.ID.ToString();
        dci.Text = hazardAssessmentInput.Name;
        dci.Tag = uc;

        dci.Control = pdc;
        dci.Icon = Resources.percentage1;

        this.zbarHazardAssessment.Items.Add(dci);
        this.zbarHazardAssessment.RecalcLayout();
        this.zbarHazardAssessment.SelectedDockContainerItem = dci;
      }
      else
      {
        bar.RecalcLayout();
        bar.SelectedDockContainerItem = dci;
      }

      if (addDefaultEntry)
      {
        uc.AddHazardScenario();
      }

      return uc;
    }

    /// <summary>
    /// Builds a voltage system tab on zbarInputSystem2 the same way. It is named "tempVS" plus the
    /// system voltage, for example "tempVS33" for a voltage of 33, and it carries the lightning
    /// image. addDefaultEntry adds one empty fault data row.
    /// </summary>
    private void AddNewVoltageSystemDock(BatchInputVoltageSystem batchInputSystem, bool addDefaultEntry)
    {
      Bar bar = null;
      DockContainerItem dci = null;

      UserControlVoltageSystem uc =
       this.AddNewVoltageSystemControl(batchInputSystem);

      if (dci == null)
      {
        PanelDockContainer pdc = new PanelDockContainer();
        pdc.Controls.Add(uc);
        pdc.Dock = DockStyle.Fill;

        uc.Dock = DockStyle.Fill;

        dci = new DevComponents.DotNetBar.DockContainerItem();
        dci.Name = "tempVS" + batchInputSystem.SystemVoltage.ToString();
        dci.Text = batchInputSystem.Name;
        dci.Tag = uc;

        dci.Control = pdc;
        dci.Image = Resources.lightning;

        this.zbarInputSystem2.Items.Add(dci);
        this.zbarInputSystem2.RecalcLayout();
        this.zbarInputSystem2.SelectedDockContainerItem = dci;
      }
      else
      {
        bar.RecalcLayout();
        bar.SelectedDockContainerItem = dci;
      }

      if (addDefaultEntry)
      {
        uc.AddFaultData();
      }
    }

    /// <summary>
    /// Removes every generated dock: items whose names start with "tempHA" or "tempVS". It
    /// unsubscribes their change handlers, disposes their controls and removes them from their
    /// bars. Every bar whose name does not start with "zbar" is then removed from the manager.
    /// </summary>
    private void DisconnectDockItems()
    {
      List<Bar> removeBars = new List<Bar>();
      {
        foreach (Bar bar in this.dotNetBarManager1.Bars)
        {
          List<DockContainerItem> hazesotemList = new List<DockContainerItem>();
          List<DockContainerItem> voltsysItemList = new List<DockContainerItem>();

          //List the temp haz situation items to delete.
          foreach (BaseItem item in bar.Items)
          {
            //Temp haz sit items
            if (item is DockContainerItem)
            {
              if ((item as DockContainerItem).Name.StartsWith("tempHA"))
              {
                hazesotemList.Add(item as DockContainerItem);
              }
              else if ((item as DockContainerItem).Name.StartsWith("tempVS"))
              {
                voltsysItemList.Add(item as DockContainerItem);
              }
            }
          }

          foreach (DockContainerItem item in hazesotemList)
          {
            (item.Tag as UserControlHazardAssessment).CheckForValidInput -= checkForValidInput;
            (item.Tag as UserControlHazardAssessment).CheckForChangedInputDataStudy -= checkForChangedInput;
            (item.Tag as UserControlHazardAssessment).Dispose();

            bar.Items.Remove(item);
          }

          foreach (DockContainerItem item in voltsysItemList)
          {
            (item.Tag as UserControlVoltageSystem).CheckForValidInput -= checkForValidInput;
            (item.Tag as UserControlVoltageSystem).CheckForChangedInputData -= checkForChangedInput;
            (item.Tag as UserControlVoltageSystem).Dispose();

            bar.Items.Remove(item);
          }

          //Set the list of Bars to be removed.
          if (!bar.Name.StartsWith("zbar"))
          {
            removeBars.Add(bar);
          }
        } //foreach
      } //Identify the SystemType bars to remove

      //Remove the identified bars
      foreach (Bar bar in removeBars)
      {
        this.dotNetBarManager1.RemoveBar(bar);
      }
    }

    /// <summary>
    /// Returns the dock item with the given name and sets owningBar to its bar, or returns null and
    /// leaves owningBar as it was. The break ends only the current bar's scan, so a match in a
    /// later bar replaces an earlier one.
    /// </summary>
    private DockContainerItem FindDockByName(string dockName, ref Bar owningBar)
    {
      DockContainerItem ret = null;

      foreach (Bar bar in this.dotNetBarManager1.Bars)
      {
        foreach (BaseItem item in bar.Items)
        {
          if (item is DockContainerItem
            && (item as DockContainerItem).Name == dockName)
          {
            ret = item as DockContainerItem;
            owningBar = bar;
            break;
          }
        }
      }

      return ret;
    }

    /// <summary>
    /// New hazard assessment controls start with cell colouring set to the processor's current
    /// ProcessSuccess value, and with both change handlers subscribed. DisconnectDockItems
    /// unsubscribes them.
    /// </summary>
    private UserControlHazardAssessment AddNewHazardAssessmentControl(BatchInputRiskAssessment hazardAssessmentInput)
    {
      UserControlHazardAssessment uc =
      new UserControlHazardAssessment();
      uc.Initialise(myBatchProcessor, hazardAssessmentInput, myBatchProcessor.ProcessSuccess);
      uc.CheckForValidInput += checkForValidInput;
      uc.CheckForChangedInputDataStudy += checkForChangedInput;
      return uc;
    }

    private UserControlVoltageSystem AddNewVoltageSystemControl(BatchInputVoltageSystem batchInputSystem)
    {
      UserControlVoltageSystem uc =
      new UserControlVoltageSystem();
      uc.Initialise(myBatchProcessor, batchInputSystem, myBatchProcessor.ProcessSuccess);
      uc.CheckForValidInput += checkForValidInput;
      uc.CheckForChangedInputData += checkForChangedInput;
      return uc;
    }

    /// <summary>
    /// Refreshes the results panel when the user switches to a hazard assessment tab whose ID
    /// differs from the processor's selected assessment. Reactivating the tab that is already
    /// selected does no recalculation. Tabs whose Tag is not a hazard assessment are ignored.
    /// </summary>
    private void dotNetBarManager1_ActiveDockContainerChanged(object sender, DevComponents.DotNetBar.ActiveDockContainerChangedEventArgs e)
    {
      UserControlHazardAssessment ucSelectedHazAss = e.Item.Tag as UserControlHazardAssessment;
      if (ucSelectedHazAss != null && e.Item.Selected)
      {
        if (myBatchProcessor.SelectedHazardAssesment == null ||
             ucSelectedHazAss.HazardAssessment.ID != myBatchProcessor.SelectedHazardAssesment.ID)
        {
          myBatchProcessor.SelectedHazardAssesment = ucSelectedHazAss.HazardAssessment;
          UpdateResultsForSelectedHazardAssessment();
        }
      }
    }

    /// <summary>
    /// Fills the results panels for the processor's selected assessment, but only after a
    /// successful run. With no successful run the panels keep whatever they showed before.
    /// </summary>
    private void UpdateResultsForSelectedHazardAssessment()
    {
      Cursor.Current = Cursors.WaitCursor;

      //update the system's returned values
      if (myBatchProcessor.ProcessSuccess)
      {
        if (myBatchProcessor.SelectedHazardAssesment != null)
        {
          this.UpdateSystemsProbability();

          //Returned values for individual and collective risk:
          this.zbarResultsSocietal.Visible = myBatchProcessor.SelectedHazardAssesment.PopulationSize > 1;

          Argon.BatchProcessing.BatchCalcHazardAssessment bchaCalc =
            myBatchProcessor.SelectedHazardAssesment.BatchCalcHazardAssessment;

          if (bchaCalc != null)
          {
            //Returned values for risk state categories :
            UpdateIndividualResults(bchaCalc);

            // The group chart is updated only when the calculation includes a group calculator.
            if (bchaCalc.ArgonCalculatorBatchGroup != null)
            {
              //Input parameters required for group chart
              this.userControlRiskRegionSocietal1.GroupPopulationSize = bchaCalc.BatchInputHazardAssessment.PopulationSize;
              this.userControlRiskRegionSocietal1.ArgonCalculator = bchaCalc.ArgonCalculatorBatchGroup;
              this.userControlRiskRegionSocietal1.UpdateGroupRiskChart();
            }
          }
        }
      }
      Cursor.Current = Cursors.Default;
    }

    //Update the Individual Risk results of the current calculation.
    private Enumerations.RiskStateEnum UpdateIndividualResults(Argon.BatchProcessing.BatchCalcHazardAssessment chaCalc)
    {
      this.labelIndividualSelectedHAName.Text = chaCalc.BatchInputHazardAssessment.Name;
      this.labelIndividualSelectedHSNum.Text = chaCalc.ListInputs.Count.ToString();
      // Custom scientific format with up to three decimals. For example, 0.000125 is shown as
      // "1.25e-4", because unused '#' places are dropped.
      this.txtIndividualSelectedHAPfat.Text = chaCalc.ProbabilityFatality.ToString("#.###e+0");
      return this.userControlRiskRegion1.UpdateRiskRegionIndividual(chaCalc.ProbabilityFatality);
    }

    private void buttonItemSave_Click(object sender, EventArgs e)
    {
      this.SaveBatch(false);
    }

    /// <summary>
    /// Builds a fresh study in the given time base. The reset creates a new processor with the
    /// default assessment and systems, and a template, when requested and loaded, replaces the
    /// assessments. ParseFile then builds the controls from that in-memory processor. The study has
    /// no file yet, so Save stays disabled and changes are not highlighted.
    /// </summary>
    private void CreateNewStudy(Enumerations.TimeBaseModeEnum timeBaseModeEnum, bool loadFromTemplate, string templateFilePath = null)
    {
      Cursor.Current = Cursors.WaitCursor;
      this.buttonItemSave.Enabled = false;

      ResetControlsAndDataStructures(true, true);

      myBatchProcessor.TimeBaseMode = TimeBaseMode.GetTimeBaseModeByEnum(timeBaseModeEnum);

      if (loadFromTemplate)
      {
        LoadHazardAssessmentsFromTemplate(timeBaseModeEnum, templateFilePath ?? HazardAssessmentTemplates.GetDefaultTemplatePath());
      }

      Cursor.Current = Cursors.Default;
      // The first argument is null because structuresAlreadyLoaded is true, so no file is read.
      ParseFile(null, true, false, false);
      this.myFlagChanges = false;
    }

    /// <summary>
    /// Replaces the processor's hazard assessments with the template's uniform list, or with its
    /// gathering list in gathering time-dependent mode. If the template does not load, the default
    /// assessment created by the reset is kept.
    /// </summary>
    private void LoadHazardAssessmentsFromTemplate(Enumerations.TimeBaseModeEnum timeBaseModeEnum, string templateFilePath)
    {
      FileInfo fileLocation;
      HazardAssessmentTemplates hazardAssessmentTemplates = HazardAssessmentTemplates.GetHazardAssessmentTemplate(templateFilePath, out fileLocation);

      if (hazardAssessmentTemplates != null && hazardAssessmentTemplates.FileLoaded)
      {
        myBatchProcessor.ListHazardAssesments.Clear();

        var listHazardAssesment = hazardAssessmentTemplates.ListHazardAssesmentsUniform;
        if (timeBaseModeEnum == Enumerations.TimeBaseModeEnum.GatheringTimeDependent)
        {
          listHazardAssesment = hazardAssessmentTemplates.ListHazardAssesmentsGathering;
        }

        foreach (var haz in listHazardAssesment)
        {
          myBatchProcessor.ListHazardAssesments.Add(haz);
        }
      }
    }

    /// <summary>
    /// Unsubscribes the change handlers of the three designer-placed input controls before
    /// disposing the designer components. Generated controls are unsubscribed in
    /// DisconnectDockItems.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        this.userControlVoltageSystem1.CheckForValidInput -= checkForValidInput;
        this.userControlVoltageSystem1.CheckForChangedInputData -= checkForChangedInput;

        this.userControlVoltageSystem2.CheckForValidInput -= checkForValidInput;
        this.userControlVoltageSystem2.CheckForChangedInputData -= checkForChangedInput;

        this.userControlHazardAssessment1.CheckForValidInput -= checkForValidInput;
        this.userControlHazardAssessment1.CheckForChangedInputDataStudy -= checkForChangedInput;
        components.Dispose();
      } //if (disposing && (components != null))

      base.Dispose(disposing);
    }

    /// <summary>
    /// Does nothing until Initialise has recorded a layout.
    /// </summary>
    private void ApplyDefaultDotNetBarLayout()
    {
      if (!string.IsNullOrEmpty(myDefaultDockingWindowsLayout))
      {
        this.dotNetBarManager1.LayoutDefinition = myDefaultDockingWindowsLayout;
      }
    }

    /// <summary>
    /// The host is asked to close only if no unsaved change blocks it and a close handler is set.
    /// </summary>
    private void buttonItemExit_Click(object sender, EventArgs e)
    {
      if (!CheckForUnsavedChanges())
      {
        if (this.myCloseEvent != null)
        {
          this.myCloseEvent(this, new EventArgs());
        }  
      }      
    }

    /// <summary>
    /// Returns true when the caller must stop. That happens when the user cancels, or when Yes is
    /// chosen and the save does not complete, which leaves Save enabled. A
    /// successful save returns false, so the pending action goes ahead. Any exception is swallowed
    /// and treated as "no unsaved changes".
    /// </summary>
    public bool CheckForUnsavedChanges()
    {
      bool ret = false;

      try
      {
        // Save is enabled only when changes exist in a study that has a file path, so its state
        // serves as the unsaved-changes flag.
        if (this.buttonItemSave.Enabled)
        {
          int ix = this.myBatchProcessor.FilePath.LastIndexOf('\\');
          // A path with no backslash gives -1 and skips the prompt, so the method returns false
          // without asking.
          if (ix > 0)
          {
            string filename = this.myBatchProcessor.FilePath.Substring(ix + 1);
            DialogResult r =
              MessageBox.Show("Do you want to save the changes to \"" + filename + "\"?",
              "Argon Batch File",
              MessageBoxButtons.YesNoCancel,
              MessageBoxIcon.Warning);

            if (r == DialogResult.Cancel)
            {
              ret = true;
            }
            else if (r == DialogResult.Yes)
            {
              // If SaveBatch returns false but Save is still enabled, the save failed or the user
              // aborted it, and the caller must stop.
              ret = this.SaveBatch(false) || this.buttonItemSave.Enabled;
            }
          }
        }
      }
      catch (Exception)
      {
      }

      return ret;
    }

    private void buttonItemSaveAs_Click(object sender, EventArgs e)
    {
      this.SaveBatch(true);
    }

    /// <summary>
    /// The return value is inverted with respect to success: true means grid errors blocked the
    /// save. A successful save and a failed save both return false; CheckForUnsavedChanges
    /// tells them apart by whether Save is still enabled.
    /// </summary>
    private bool SaveBatch(bool requestFilename)
    {
      bool ret = false;

      if (this.CheckForGridErrors())
      {
        MessageBox.Show
        (
          "Data Entry detected in Input Data (highlighted in Pink). Correct values before resubmitting batch SAVE request",
          "Data Grid Entry Error",
          MessageBoxButtons.OK,
          MessageBoxIcon.Error
        );
        ret = true;
      }
      else
      {
        bool userAborted;

        // requestFilename asks the processor for a new name, which is the Save As case.
        // userAborted tells a cancelled dialog apart from a real failure, and only a real failure
        // shows an error.
        if (this.myBatchProcessor.SaveFile(requestFilename, out userAborted))
        {
          // Disabling Save is what CheckForUnsavedChanges reads as a completed save.
          this.buttonItemSave.Enabled = false;
          UpdateParentTitleText(false);
          this.ResetUserControlChangeDetection();
          this.UpdateRecentFileMenu();
        }
        else if (!userAborted)
        {
          MessageBox.Show
          (
            "File could NOT be saved. Unknown Error",
            "Save Error",
            MessageBoxButtons.OK,
            MessageBoxIcon.Error
          );
        }
      }
      return ret;
    }

    /// <summary>
    /// Records the current file path in the application's recent list and rebuilds the menu from
    /// it.
    /// </summary>
    private void UpdateRecentFileMenu()
    {
      ApplicationSettings.AddRecentArgonBatchFileEntry(this.myBatchProcessor.FilePath);
      this.LoadRecentItemsIntoFileMenu();
    }

    /// <summary>
    /// Rebuilds the recent-files submenu. Empty entries are skipped, and the menu stays disabled
    /// unless at least one real entry exists. Each item shows the file name, keeps the full path in
    /// Tag and shows it as the tooltip, and OpenRecentBatchFile opens it when clicked.
    /// </summary>
    private void LoadRecentItemsIntoFileMenu()
    {
      this.buttonItemRecentFileList.SubItems.Clear();
      this.buttonItemRecentFileList.Enabled = false;

      List<string> recentFileList = new List<string>(ApplicationSettings.GetRecentArgonBatchFileList());
      foreach (var item in recentFileList)
      {
        if (!string.IsNullOrEmpty(item))
        {
          this.buttonItemRecentFileList.Enabled = true;

          var image = Resources.ArgonDocB.ToBitmap();

          var bi = new ButtonItem();
          bi.Text = GlobalUtilities.GetFilenameFromPath(item);
          bi.Tag = item;
          bi.Image = image;
          bi.ImageFixedSize = new Size(16, 16);
          bi.Click += new EventHandler(OpenRecentBatchFile);
          bi.Tooltip = item;
          this.buttonItemRecentFileList.SubItems.Add(bi);
        }
      }
    }

    /// <summary>
    /// Opens the path stored in the clicked menu item's Tag, after the unsaved-changes check allows
    /// it.
    /// </summary>
    private void OpenRecentBatchFile(object sender, EventArgs e)
    {
      var bi = sender as ButtonItem;
      if (bi != null)
      {
        string filePath = bi.Tag as string;

        if (!string.IsNullOrEmpty(filePath))
        {
          if (!CheckForUnsavedChanges())
          {
            if (OpenBatchFile(filePath))
            {
              UpdateParentTitleText(false);
            }
          }
        }
      }
    }

    /// <summary>
    /// After the configurator dialog returns OK, the edited in-memory structures are reloaded with
    /// validation on. The old results are dropped because ParseFile clears ProcessSuccess.
    /// </summary>
    private void buttonItemConfigurationManagerment_Click(object sender, EventArgs e)
    {
      Argon.BatchProcessing.FormHazardAssessmentConfigurator frmHazardAssessmentConfigurator =
        new FormHazardAssessmentConfigurator(myBatchProcessor);

      if (frmHazardAssessmentConfigurator.ShowDialog() == DialogResult.OK)
      {
        this.ParseFile(null, true, true, this.myFlagChanges);
      }
    }

    /// <summary>
    /// Opens the template editor maximised in the current time base. Nothing here changes the open
    /// study.
    /// </summary>
    private void buttonItemOpenRiskTemplateManager_Click(object sender, EventArgs e)
    {
      FormRiskAssessmentTemplate formRAM = new FormRiskAssessmentTemplate(false, myBatchProcessor.TimeBaseMode);
      formRAM.WindowState = FormWindowState.Maximized;
      formRAM.ShowDialog();
    }

    /// <summary>
    /// Same reload after the input system configurator dialog returns OK.
    /// </summary>
    private void buttonItemConfigureInputSystems_Click(object sender, EventArgs e)
    {
      Argon.BatchProcessing.FormInputSystemConfigurator frmInputSystemConfigurator =
        new FormInputSystemConfigurator(myBatchProcessor);

      if (frmInputSystemConfigurator.ShowDialog() == DialogResult.OK)
      {
        this.ParseFile(null, true, true, this.myFlagChanges);
      }
    }

    /// <summary>
    /// Each of the four New buttons checks for unsaved changes first, then builds a study in its
    /// time base, with or without the default template.
    /// </summary>
    private void buttonItemNewUniformFromTemplate_Click(object sender, EventArgs e)
    {
      if (!CheckForUnsavedChanges())
      {
        this.CreateNewStudy(Enumerations.TimeBaseModeEnum.TimeIndependent, true);
      }
    }

    private void buttonItemNewUniformBlank_Click(object sender, EventArgs e)
    {
      if (!CheckForUnsavedChanges())
      {
        this.CreateNewStudy(Enumerations.TimeBaseModeEnum.TimeIndependent, false);
      }
    }

    private void buttonItemNewGatheringFromTemplate_Click(object sender, EventArgs e)
    {
      if (!CheckForUnsavedChanges())
      {
        this.CreateNewStudy(Enumerations.TimeBaseModeEnum.GatheringTimeDependent, true);
      }
    }

    private void buttonItemNewGatheringBlank_Click(object sender, EventArgs e)
    {
      if (!CheckForUnsavedChanges())
      {
        this.CreateNewStudy(Enumerations.TimeBaseModeEnum.GatheringTimeDependent, false);
      }
    }

    /// <summary>
    /// A report needs a successful run and unchanged inputs. Pending edits are committed first, so
    /// a cell still being typed counts as a change. The report form opens modeless, owned by the
    /// parent form.
    /// </summary>
    private void buttonGenerateReport_Click(object sender, EventArgs e)
    {
      this.CommitUserControlPendingChanges();

      if (this.myBatchProcessor != null)
      {
        if (this.myBatchProcessor.ProcessSuccess && !HasInputDataChanged())
        {
          BatchProcessingReportWizardForm bprw = new BatchProcessingReportWizardForm(this.myBatchProcessor);
          bprw.StartPosition = FormStartPosition.CenterScreen;
          if (bprw.ShowDialog() == DialogResult.OK)
          {
            BatchProcessingReportForm frmReport = new BatchProcessingReportForm(bprw.ReportData);
            frmReport.StartPosition = FormStartPosition.CenterParent;
            frmReport.WindowState = FormWindowState.Maximized;
            frmReport.Show(this.FindForm());
          }
        }
        else
        {
          MessageBox.Show("Please re-run the analysis before generating the report.", "Report Generation", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      else
      {
        MessageBox.Show("Unable to find the batch processor object.", "Missing Batch Processor", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// A file path passed on the command line is opened when the first assessment control loads,
    /// which happens after the dock layout exists. A template file starts a new study from its
    /// assessments, as New Study From Template does, in the gathering time base if that is the one
    /// chosen last, else in the uniform one.
    /// </summary>
    private void userControlHazardAssessment1_Load(object sender, EventArgs e)
    {
      // The extension comparison ignores case. Any other non-empty path is treated as a batch
      // file.
      if (!string.IsNullOrEmpty(this.FilePathArgument)
        && string.Compare(Path.GetExtension(this.FilePathArgument), "." + HazardAssessmentTemplates.TemplateFileExtension, true) == 0)
      {
        this.CreateNewStudy((Enumerations.TimeBaseModeEnum)ApplicationSettings.GetTimeBaseMode() == Enumerations.TimeBaseModeEnum.GatheringTimeDependent
          ? Enumerations.TimeBaseModeEnum.GatheringTimeDependent : Enumerations.TimeBaseModeEnum.TimeIndependent, true, this.FilePathArgument);
      }
      else if (!string.IsNullOrEmpty(this.FilePathArgument))
      {
        if (OpenBatchFile(this.FilePathArgument))
        {
          UpdateParentTitleText(false);
        }
      }
    }

    // ---------------------------------------- Testing Code -----------------------------------------

    private void buttonItem7_Click(object sender, EventArgs e)
    {
      // Draws the individual risk region for a probability of 1e-4 into a bitmap, saves it to a
      // fixed file and opens that file with the default application. Any exception is shown in a
      // message box.
      try
      {
        RiskRegionIndividualControlDrawer drawer = new RiskRegionIndividualControlDrawer();
        drawer.SetProbability(1e-4);
        Bitmap bitmap = drawer.DrawToBitmap();
        bitmap.Save("c:\\test12345.bmp");

        Process.Start("c:\\test12345.bmp");
      }
      catch (Exception ex)
      {
        MessageBox.Show("Error: " + ex.Message);
      }
    }
  }
}
