// Stand-in for ClickOnce's System.Deployment: there is no ClickOnce host here, so the
// application is never network deployed and callers fall back to their own version.
namespace System.Deployment.Application
{
    public sealed class ApplicationDeployment
    {
        private ApplicationDeployment() { }

        public static bool IsNetworkDeployed
        {
            get { return false; }
        }

        public static ApplicationDeployment CurrentDeployment
        {
            get { throw new InvalidOperationException("Application identity is not set: the application is not network deployed."); }
        }

        public Version CurrentVersion
        {
            get { return null; }
        }
    }
}
