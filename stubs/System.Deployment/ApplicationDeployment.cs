// Stand-in for ClickOnce's ApplicationDeployment, which Mono lacks: the game here is never
// network-deployed, so there is no current deployment and no file group to download.
namespace System.Deployment.Application
{
    public class DeploymentException : SystemException
    {
        public DeploymentException(string message) : base(message) { }
    }

    public class ApplicationDeployment
    {
        private ApplicationDeployment() { }

        public static bool IsNetworkDeployed
        {
            get { return false; }
        }

        public static ApplicationDeployment CurrentDeployment
        {
            get { throw new DeploymentException("The application is not network-deployed."); }
        }

        public Version CurrentVersion
        {
            get { return null; }
        }

        public bool IsFirstRun
        {
            get { return false; }
        }

        public void DownloadFileGroup(string groupName)
        {
            throw new DeploymentException("The application is not network-deployed.");
        }
    }
}
