// Stands in for System.Deployment.Application.ApplicationDeployment (ClickOnce), which Mono does
// not have: the program is never network deployed here.
namespace System.Deployment.Application
{
    public sealed class ApplicationDeployment
    {
        public static bool IsNetworkDeployed
        {
            get { return false; }
        }
    }
}
