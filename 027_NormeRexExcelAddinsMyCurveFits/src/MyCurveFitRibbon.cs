/*
 * Builds the MyCurveFit Excel ribbon as XML and answers the callbacks that the XML names.
 * Excel-DNA finds each getImage, getVisible, onAction and onLoad handler by its name, so renaming
 * a method also means changing its attribute in the markup. The constructor resolves its services
 * and subscribes to workbook activation. Ribbon_Load stores the ribbon handle and initializes
 * licensing. Each action that changes license or error-sheet state then calls Refresh, which
 * invalidates the ribbon so Excel asks the getVisible callbacks again. Dispose removes the
 * activation handler.
 */
using ExcelDna.Integration.CustomUI;
using log4net;
using NormeRex.ExcelAddins.MyCurveFits.Help;
using NormeRex.ExcelAddins.MyCurveFits.Licensing;
using NormeRex.ExcelAddins.MyCurveFits.Properties;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    /// <summary>
    /// Provides a class for customizing the MyCurveFit ribbon.
    /// </summary>
    /// <remarks>
    /// For more information about the Ribbon see:
    /// https://msdn.microsoft.com/en-us/library/bb189981.aspx
    /// and http://www.codeproject.com/Articles/66657/Ribbon-UI-for-VSTO-Part-I. In addition you can look
    /// at a tutorial for creating the ribbon here:
    /// http://www.pyrosoftsolutions.com/announcements/how2-to-build-a-query-createcustomribbonsinexcel2010/
    /// https://msdn.microsoft.com/en-us/library/ee691833.aspx
    /// </remarks>
    [ComVisible(true)]
    public class MyCurveFitRibbon : ExcelRibbon, IDisposable
    {
        /// <summary>
        /// The manager of license related activities.
        /// </summary>
        private readonly ILicenseManagement _licenseManagement;

        /// <summary>
        /// The manager of excel specific activities
        /// </summary>
        private readonly IExcelManager _excelManager;

        /// <summary>
        /// Used for marking errors returned to a user by the sheets function.
        /// </summary>
        private readonly IMcfErrorMarker _errorMarker;

        /// <summary>
        /// From the interop assembly User Interface XML to be used to modify Ribbon in Excel.
        /// Stands for CustomUserInterface.
        /// </summary>
        private IRibbonUI _ribbonUi;

        /// <summary>
        /// Whether the ribbon and license system is initialized.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Returns the modified user interface.
        /// </summary>
        /// <param name = "ribbonId"></param>
        /// <returns></returns>
        public override string GetCustomUI(string ribbonId)
        {
            // The same markup is returned whatever ribbonId is passed.
            return GetRibbonUIXml();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref = "MyCurveFitRibbon" /> class.
        /// </summary>
        public MyCurveFitRibbon()
        {
            // The services are resolved here, so they must be registered in DependencyContainer
            // before Excel-DNA creates the ribbon.
            _licenseManagement = DependencyContainer.Instance.Resolve<ILicenseManagement>();
            _excelManager = DependencyContainer.Instance.Resolve<IExcelManager>();
            _errorMarker = DependencyContainer.Instance.Resolve<IMcfErrorMarker>();

            // Invalidates the ribbon each time a workbook is activated, so the Custom Messages
            // buttons follow that workbook's sheet state; Dispose removes this handler.
            _excelManager.WorkbookActivated += WorkbookChanged;
        }

        private void WorkbookChanged()
        {
            Refresh();
        }

        private string GetRibbonUIXml()
        {
            var tabXml = GetMyCurveFitTabMarkup();
            // onLoad must match the Ribbon_Load method name, and the namespace selects the 2009/07
            // customUI schema.
            return $@"
                <customUI xmlns='http://schemas.microsoft.com/office/2009/07/customui' onLoad='Ribbon_Load'>
                    <ribbon>
                        <tabs>
                            {tabXml}
                        </tabs>
                    </ribbon>
                </customUI>";
        }

        private string GetMyCurveFitTabMarkup()
        {
            var licene = GetLicenseGroupMarkup();
            var help = GetHelpGroupMarkup();
            var data = GetDataGroupMarkup();
            // The groups appear in the order they are inserted: License, Help, then Custom
            // Messages.
            return $@"
                <tab id='MyCurveFitTab' label='MyCurveFit'>
                    {licene}
                    {help}
                    {data}
                </tab>";
        }

        private string GetLicenseGroupMarkup()
        {
            // Activate New is always visible, while Deactivate is visible only when the license is
            // valid.
            return $@"
                <group id='LicenseGroup' label='License'>
                    <button id='ActiveNewLicense' label='Activate New' getImage='GetActivateLicenseImage' 
                        getVisible='GetIsActivateLicenseButtonVisible' size='large' 
                        onAction='OnActiveNewLicenseButtonPressed'/>
                    <button id='DeactivateLicense' label='Deactivate' getImage='GetDeactivateLicenseImage' 
                        getVisible='GetIsDeactivateLicenseButtonVisible' size='large' 
                        onAction='OnDeactivateLicenseButtonPressed'/>
                </group>";
        }

        private string GetHelpGroupMarkup()
        {
            return $@"
                <group id='HelpGroup' label='Help'>
                    <button id='OpenAbout' label='About' getImage='GetAboutImage' 
                        size='large' onAction='OnAboutButtonPressed'/>
                    <button id='OpenHelp' label='Help' getImage='GetHelpImage' 
                        size='large' onAction='OnHelpButtonPressed'/>
                </group>";
        }

        private string GetDataGroupMarkup()
        {
            // The whole group is hidden while no workbook is open. Enable is shown when the
            // error-templates sheet is missing; Remove and Add are shown when it exists.
            return $@"
                <group id='CustomMessages' label='Custom Messages'
                    getVisible='GetIsCustomErrorsGroupVisible'>
                    <button id='EnableErrorsSheet' label='Enable' getImage='GetEnableErrorSheetImage' 
                        getVisible='GetIsEnableCustomErrorSheetButtonVisible'
                        size='large' onAction='OnEnableErrorsSheetPressed'/>
                    <button id='RemoveErrorsSheet' label='Remove' getImage='GetDeleteErrorSheetImage' 
                        getVisible='GetIsRemoveCustomErrorSheetButtonVisible'
                        size='large' onAction='OnRemoveErrorsSheetPressed'/>
                    <button id='Add' label='Add' getImage='GetCellAddAsTempalteImage' 
                        getVisible='GetIsCellAddAsTemplateButtonVisible' size='normal'
                        onAction='OnCellAddAsTemplate'/>
                </group>";
        }

        public async void Ribbon_Load(IRibbonUI sender)
        {
            // "OnLoad" method should be used for any initialization required in your add-in.
            if(_isInitialized)
            {
                return;
            }

            GlobalContext.Properties["appId"] = $"MyCurveFits Excel Add-In ({Guid.NewGuid()})";

            // The handle is stored before the await, so Refresh calls made while licensing
            // initializes can already invalidate the ribbon.
            _ribbonUi = sender;
            await _licenseManagement.Initialize();
            Logger.Write.Info("MyCurveFitRibbon loaded");
            // Set only after licensing initialization has completed.
            _isInitialized = true;
        }

        private void Refresh()
        {
            // Does nothing if called before Ribbon_Load has stored the handle, for example on a workbook
            // activation that happens before the ribbon loads.
            _ribbonUi?.Invalidate();
        }

        public void OnActiveNewLicenseButtonPressed(IRibbonControl control)
        {
            _licenseManagement.ActivateNewLicense();
            // Refreshes so that Deactivate's visibility is checked again against the new license
            // state.
            Refresh();
        }

        public void OnDeactivateLicenseButtonPressed(IRibbonControl control)
        {
            _licenseManagement.DeactivateLicense();
            // Refreshes so that Deactivate is hidden once the license is no longer valid.
            Refresh();
        }

        public void OnAboutButtonPressed(IRibbonControl control)
        {
            _licenseManagement.ShowLicenseInformationWindow();
        }

        public void OnHelpButtonPressed(IRibbonControl control)
        {
            HelpProvider.Instance.ShowHelp();
        }

        public void OnEnableErrorsSheetPressed(IRibbonControl control)
        {
            // Once the sheet exists, the refresh hides Enable and shows Remove and Add.
            _excelManager.ActiveMcfWorkbook.ErrorTemplatesSheet.Create();
            Refresh();
        }

        public void OnRemoveErrorsSheetPressed(IRibbonControl control)
        {
            _excelManager.ActiveMcfWorkbook.ErrorTemplatesSheet.Delete();
            // Once the sheet is gone, the refresh shows Enable again and hides Remove and Add.
            Refresh();
        }

        public void OnCellAddAsTemplate(IRibbonControl control)
        {
            var value = _excelManager.GetSelectedCellValue();
            // Accepts only a selected value that carries the error marker, meaning a message the
            // add-in produced; an empty selection or plain user text gets the explanation instead.
            if(value == null || !_errorMarker.IsMarked(value))
            {
                MessageBox.Show(
                    "To use the Add Custom Message function, first select a cell containing a MyCurveFit Excel " +
                    "Add-in message that you would like to customize and then press Add. You can then " +
                    "enter a custom message to use in place of the selected message.",
                    "MyCurveFit Excel Add-in");
                return;
            }

            // The mark is stripped, so the template stores the bare message text. No refresh is
            // needed because no visibility depends on it.
            _excelManager.ActiveMcfWorkbook.ErrorTemplatesSheet.AddTemplate(_errorMarker.RemoveMark(value));
        }

        public Bitmap GetActivateLicenseImage(IRibbonControl control)
        {
            return Resource.activateLicense;
        }

        public Bitmap GetDeactivateLicenseImage(IRibbonControl control)
        {
            return Resource.deactivateLicense;
        }

        public Bitmap GetAboutImage(IRibbonControl control)
        {
            return Resource.about;
        }

        public Bitmap GetHelpImage(IRibbonControl control)
        {
            return Resource.help;
        }

        public Bitmap GetEnableErrorSheetImage(IRibbonControl control)
        {
            return Resource.documentAdd;
        }

        public Bitmap GetDeleteErrorSheetImage(IRibbonControl control)
        {
            return Resource.documentDelete;
        }

        public Bitmap GetCellAddAsTempalteImage(IRibbonControl control)
        {
            return Resource.add;
        }

        public bool GetIsActivateLicenseButtonVisible(IRibbonControl control)
        {
            // Activate New stays visible even with a valid license.
            return true;
        }

        public bool GetIsDeactivateLicenseButtonVisible(IRibbonControl control)
        {
            return _licenseManagement.GetIsLicenseValid();
        }

        public bool GetIsCustomErrorsGroupVisible(IRibbonControl control)
        {
            return _excelManager.IsWorkbookOpened;
        }

        public bool GetIsEnableCustomErrorSheetButtonVisible(IRibbonControl control)
        {
            // With no active MCF workbook, the ?. yields null and null == false is false, so this
            // button and the two below are hidden.
            return _excelManager.ActiveMcfWorkbook?.ErrorTemplatesSheet.IsSheetAvailable == false;
        }

        public bool GetIsRemoveCustomErrorSheetButtonVisible(IRibbonControl control)
        {
            return _excelManager.ActiveMcfWorkbook?.ErrorTemplatesSheet.IsSheetAvailable == true;
        }

        public bool GetIsCellAddAsTemplateButtonVisible(IRibbonControl control)
        {
            return _excelManager.ActiveMcfWorkbook?.ErrorTemplatesSheet.IsSheetAvailable == true;
        }

        public override void OnBeginShutdown(ref Array custom)
        {
            // The help process is closed before the base shutdown runs.
            HelpProvider.Instance.CloseHelpProcessIfExist();
            base.OnBeginShutdown(ref custom);
        }

        public void Dispose()
        {
            // Removes the handler so the Excel manager no longer holds this ribbon or refreshes it
            // after disposal.
            _excelManager.WorkbookActivated -= WorkbookChanged;
        }
    }
}
