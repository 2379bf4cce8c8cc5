using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Argon.Forms;
using Argon.Utilities;
using Argon.DesignCurves;
using System.Deployment.Application;
 
namespace Argon
{
    /// <summary>
    /// Entry point. Only one copy of the app runs; a later launch hands its link argument to the
    /// running copy and then exits without opening a form.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {            
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);            

            // The list includes this process when its executable is named Argon, so a count of one
            // (or zero) means no other copy is running.
            Process[] processArray = Process.GetProcessesByName("Argon");
            if (processArray.Length <= 1)
            {
                //----------------Check installation status----------------
                bool continueLoading = true;
                bool onlineDeployment = true;

                // The licence check below runs only when the app was not started through
                // ClickOnce.
                if (ApplicationDeployment.IsNetworkDeployed == true)
                {
                    onlineDeployment = false;
                }

                if (onlineDeployment == true)
                {
                    FormAboutBox aboutBoxForm = new FormAboutBox();
                    // If the first check fails, the about box is shown and the second check alone
                    // decides whether loading continues.
                    if (aboutBoxForm.CheckLicensing(false, false) == false)
                    {
                        aboutBoxForm.ShowDialog();

                        //----------Check licensing again. Fix for cancelled trail licence---------
                        if (aboutBoxForm.CheckLicensing(true, true) == true)
                        {
                            continueLoading = true;
                        }
                        else
                        {
                            continueLoading = false;
                        }
                    }
                }                

                if (continueLoading == true)
                {
                    // Settings are initialised before the splash and main forms are created.
                    ApplicationSettings.Initialise();

                    CurveGroup standardCurveGroup = null;

                    //-----------Support NxtView protocol----------->
                    string activationData = string.Empty;
                    bool showSplashForm = true;
                    // ActivationData is only available for a ClickOnce launch. Otherwise the first
                    // real argument is at index 1, because index 0 is the executable path.
                    if (ApplicationDeployment.IsNetworkDeployed == true)
                    {
                        // You can only check this property if user has started your application via ClickOnce
                        if (AppDomain.CurrentDomain.SetupInformation.ActivationArguments != null &&
                            AppDomain.CurrentDomain.SetupInformation.ActivationArguments.ActivationData != null &&
                            AppDomain.CurrentDomain.SetupInformation.ActivationArguments.ActivationData.Length > 0)
                        {
                            // You can read and parse this string wheather you app was started from desktop shortcut, Start menu, web page hyperlink or file association 
                            activationData = AppDomain.CurrentDomain.SetupInformation.ActivationArguments.ActivationData[0];
                        }
                    }
                    else
                    {
                        // You can read and parse this string wheather you app run regularly from file (winform startup argumetns: Main(string[] args)) or debug environment
                        string[] arguments = Environment.GetCommandLineArgs();
                        if (arguments != null && arguments.Length > 1)
                        {
                            activationData = arguments[1];
                        }
                    }

                    // A launch that carries a link argument passes false to the splash form.
                    showSplashForm = true;
                    if (!string.IsNullOrEmpty(activationData))
                    {
                        showSplashForm = false;
                    }
                    //<-----------Support NxtView protocol-----------
                    
                    //----------------Run splash form----------------
                    using (FormSplashScreen frmSplashScreen = new FormSplashScreen(showSplashForm))
                    {
                        // The curve group stays null unless the splash form closes with OK, and
                        // FormMain then receives null.
                        if (frmSplashScreen.ShowDialog() == DialogResult.OK)
                        {
                            standardCurveGroup = frmSplashScreen.StandardCurveGroupEG0;
                        }
                    }                                     

                    //----------------Run main app----------------
                    Application.Run(new FormMain(activationData, standardCurveGroup));
                }
            }
            else
            {
                //----------Support NxtView protocol----------
                bool foundProtocolCommand = false;
                string activationData = string.Empty;
                // Another copy is already running. The argument is found the same way as above,
                // but it is forwarded instead of opening a new window.
                if (ApplicationDeployment.IsNetworkDeployed == true)
                {
                    // You can only check this property if user has started your application via ClickOnce
                    if (AppDomain.CurrentDomain.SetupInformation.ActivationArguments != null &&
                        AppDomain.CurrentDomain.SetupInformation.ActivationArguments.ActivationData != null &&
                        AppDomain.CurrentDomain.SetupInformation.ActivationArguments.ActivationData.Length > 0)
                    {
                        // You can read and parse this string wheather you app was started from desktop shortcut, Start menu, web page hyperlink or file association 
                        activationData = AppDomain.CurrentDomain.SetupInformation.ActivationArguments.ActivationData[0];
                        if (!string.IsNullOrEmpty(activationData))
                        { foundProtocolCommand = true; }
                    }
                }
                else
                {
                    // You can read and parse this string wheather you app run regularly from file (winform startup argumetns: Main(string[] args)) or debug environment
                    string[] arguments = Environment.GetCommandLineArgs();
                    if (arguments != null && arguments.Length > 1)
                    {
                        activationData = arguments[1];
                    }
                    if (!string.IsNullOrEmpty(activationData))
                    { foundProtocolCommand = true; }
                }
                
                if (foundProtocolCommand == true)
                {
                    Process current = Process.GetCurrentProcess();
                    foreach (Process process in processArray)
                    {
                        if (process.Handle != current.Handle) // Prevent activation of itself                        
                        {                            
                            WindowsMessageHelper message = new WindowsMessageHelper();
                            // The target window is brought forward before the string arrives, so
                            // the user sees the instance that handles the link.
                            message.bringAppToFront((int)process.MainWindowHandle);
                            message.sendWindowsStringMessage((int)process.MainWindowHandle, 0, activationData);
                        }
                    }
                }
                else
                {
                    // With no argument, every listed window, including any of this process, is
                    // sent SC_MAXIMIZE. This maximises the window rather than restoring it.
                    foreach (Process process in processArray)
                    {
                        // Send "Restore App" messasge
                        WinAPI.SendMessage(process.MainWindowHandle, WinAPI.WM_SYSCOMMAND, WinAPI.SC_MAXIMIZE, 0);
                    }
                }
                //----------Support NxtView protocol----------
            }
        }
    }

    /// <summary>
    /// Thin user32 wrapper used to signal the running copy.
    /// </summary>
    public class WinAPI
    {
        /// <summary>
        /// Standard Win32 system-command message and its maximise command.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_MAXIMIZE = 0xF030;

        /// <summary>
        /// The SendMessage return value is ignored by every caller shown.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd,
                                                int Msg,
                                                int wParam,
                                                int lParam);
    }
}
