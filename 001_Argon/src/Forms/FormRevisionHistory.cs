/*
 * Shows the application's revision notes as a fixed block of text in a borderless dialog, centred
 * on its parent and kept off the taskbar. The constructor runs the designer-built layout, which
 * creates the multiline scrolling text box and the Close button and attaches the form's Load
 * handler and the button's Click handler. When the form first loads, the handler fills the text
 * box with one hard-coded string built by concatenation, newest entry first. Each entry uses
 * "\r\n" line breaks, because a multiline Windows text box needs CRLF to start a new line, and a
 * blank line separates entries. Nothing else is kept between calls; the text box is the only
 * state, and it is written once per form instance. Clicking the button is the only shown way to
 * dismiss the form.
 */
#region Using Directives

using System;
using System.Linq;
using System.Windows.Forms;
using System.Resources;

#endregion

namespace Argon.Forms
{
    /// <summary>
    /// This class displays the application's revision history.
    /// </summary>
    public partial class FormRevisionHistory : Form
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public FormRevisionHistory()
        {
            // InitializeComponent creates textBoxRevisionHistory and buttonExit and subscribes
            // FormRevisionHistory_Load and buttonExit_Click, so it must run before the form is
            // shown. If it were skipped, Load would never reach the handler, and the text box
            // field would still be null if the handler were called some other way. The text is set
            // in the Load handler rather than here, so it is written when the form is first
            // displayed and not when the object is built.
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Event handler for the Exit Button, that closes this form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonExit_Click(object sender, EventArgs e)
        {
            // The form's border style is None, so there is no title bar or close box, and the
            // designer assigns no CancelButton, so Escape is not mapped. This button is therefore
            // the way to dismiss the dialog. If the caller used ShowDialog, Close ends the modal
            // loop with DialogResult set to Cancel, and the caller must dispose the form. If the
            // caller used Show, Close also disposes the form, and the designer's Dispose override
            // releases the components container when it is not null.
            this.Close();
        }

        /// <summary>
        /// Load the scrolling textbox with the revision notes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormRevisionHistory_Load(object sender, EventArgs e)
        {
            // Scrolling textbox initialisation
            this.textBoxRevisionHistory.Text = "ARGON : Recent Revision History\r\n\r\n" +

                        "Version 4.0.1.0 (28/11/2017)\r\n" +
                              " • Safety Gumboot footwear type added.\r\n\r\n" +

                        "Version 3.6.5.0 (08/11/2013)\r\n" +
                              " • Version 3.6.5 Release. Tested and ready for distribution via ENA website.\r\n\r\n" +

                        "Version 3.6.3.7 (14/10/2013)\r\n" +
                              " • Fix - Addressed scenario where some applied voltages > 20kV may have caused an application exception when indexing into fibrillation probability data.\r\n" +
                              " • The \"Contact Us\" email address has been updated to \"safety@utility.example\".\r\n\r\n" +

                        "Version 3.6.2.3 (21/08/2013)\r\n" +
                              " • Updated Argon Help File\r\n\r\n" +

                        "Version 3.6.1.2 (09/08/2013)\r\n" +
                              " • Restored Rational Form curve fitting support (accessible from Design Curve form).\r\n\r\n" +
                              
                        "Version 3.6.0.0 (16/07/2013)\r\n" +
                              " • Argon Calculator code refactored in preparation for support for Standard Curves display utility\r\n" +
                              " • Added Standard Curves display utility\r\n" +
                              " • Updated fibrillation data file management procedures\r\n" +
                              " • Added Print (& Print Preview) facility for Design Curve and Standard Curve forms\r\n\r\n" +

                        "Version 3.5.0.2 (05/04/2013)\r\n" +
                              " • Added File Save and Restore support.\r\n\r\n" +

                        "Version 3.4.3.0 (21/03/2013)\r\n" +
                              " • Added support for an extended range of Clearing Times from 0.01 to 10 seconds\r\n\r\n" +

                        "Version 3.4.2.5 (01/03/2013)\r\n" +
                              " • Added Curve Fitting utility to Design Curve Form\r\n\r\n" +

                        "Version 3.4.2.0 (14/08/2012)\r\n" +
                              " • Fixed Report error for Societal analysis in Gathering (Time Dependent) Time Base Mode. The Contact Frequency units now correctly read as \"ave / Hour / Person\".\r\n" +
                              " • Fixed typo in Help File and Report regarding Footwear (\"splits and cracks\").\r\n\r\n" +

                        "Version 3.4.0.0 (01/02/2012)\r\n" +
                              " • Version 3.4 Release. Tested and ready for distribution via ENA website.\r\n\r\n" +

                        "Version 3.3.0.4 (30/01/2012)\r\n" +
                              " • Added \"Auto Set Voltage\" button to assist in rapidly determining maximum Applied Voltage values, whereby the determined risk level remains in the Negligible Risk region.\r\n\r\n" +

                        "Version 3.3.0.3 (17/10/2011)\r\n" +
                              " • Updated User Guide with extended list of supported scenarios.\r\n" +
                              " • Updated User Guide with Application Note information for selected Fibrillation settings.\r\n" +
                              " • Relevant Application Note information added to the generated report.\r\n" +
                              " • Rearranged controls in Fibrillation section such that Applied Voltage is now towards the bottom (for Step B).\r\n\r\n" +

                        "Version 3.3.0.0 (06/06/2011)\r\n" +
                              " • Replaced Crystal Reports with Microsoft Reporting Utility\r\n" +
                              " • Replaced references to WeldaTo with Dravirix\r\n" +
                              " • Added new scenarios for 5 and 200 Ωm soil resistivity values.\r\n" +
                              " • Added Surface Layer warning information.\r\n" +
                              " • CSV Data Export from the Design Curve forms now append the relevant input settings, i.e. Coincidence and Fibrillation Data used to generate the design curve.\r\n\r\n" +

                        "Version 3.2.2.0 (12/11/2010)\r\n" +
                              " • Fixed Regional Settings issue. Specific Windows language settings (other than English) caused precalculated data import problems. This resulted in very conservative fibrillation probability values\r\n" +
                              " • Addressed reporting issue for some scenarios where coincidence calculation was overriden in Step A.\r\n\r\n" +

                        "Version 3.2.0.0 (23/08/2010)\r\n" +
                              " • Fixed licencing issues evident on PCs with 64 bit processors.\r\n\r\n" +

                        "Version 3.1.0.3 (20/08/2010)\r\n" +
                              " • Addressed rounding issue for fault duration (clearing time) controls.\r\n\r\n" +

                        "Version 3.1.0.0 (20/07/2010)\r\n" +
                              " • Version 3.1 released for distribution via ENA website\r\n\r\n" +

                        "Version 3.0.0.2 (19/07/2010)\r\n" +
                              " • Coincidence Reduction value for \"Install sign\" changed from 0.3 to 0.8\r\n\r\n" +

                        "Version 3.0.0.1 (28/01/2010)\r\n" +
                              " • Access Assumptions Description field is now limited to 237 characters. Prevents truncation of this text field in generated reports.\r\n\r\n" +

                        "Version 3.0.0.0 (12/08/2009)\r\n" + 
                              " • Version 3 Release.\r\n\r\n" +

                        "Version 2.0.0.37 (02/07/2009)\r\n" +
                              " • Reporting is now supported for both Individual and Societal analysis. This version released as a pre Version 3 build\r\n\r\n" +  

                        "Version 2.0.0.24 (16/06/2009)\r\n" +
                              " • Societal Risk is now supported\r\n" +
                              " • Support has also been added for Time Dependent scenarios (in addition to the existing Time Independent mode)\r\n\r\n" +

                        "Version 2.0.0.1 (18/02/2009)\r\n" +
                              " • Electrical Footwear is now included in the supported list of scenarios\r\n\r\n" +

                        "Version 2.0.0.0 (09/02/2009)\r\n" +
                              " • Major Version change incorporates Version 2.0.0.0. calculation data.\r\n" +
                              " • The following scenarios are now supported in this version ... \r\n" +
                              "    - Touch Voltage : No FW : WET : Soil Res = 50 : All Surface Layers\r\n" +
                              "    - Touch Voltage : With FW : DRY : Soil Res = 5000 : No Surface Layer\r\n" +
                              "    - Step Voltage : No FW : WET : Soil Res = 50 : All Surface Layers\r\n" +
                              "    - Step Voltage : With FW : DRY : Soil Res = 5000 : No Surface Layer\r\n\r\n" +

                        "Version 1.0.0.5 (16/12/2008)\r\n" +
                              " • New Licensing Scheme implemented.\r\n\r\n" +

                        "Version 1.0.0.1 (24/11/2008)\r\n" +
                              " • First Release version of Application";
        }

        #endregion
        
    }
}
