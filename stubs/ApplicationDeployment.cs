// Stand-in for ClickOnce's ApplicationDeployment, which Mono does not have and which can't be had
// here. It holds only the member that MainWindow.Version calls, and answers from the running
// process: deployed when the application domain carries activation arguments.
namespace System.Deployment.Application
{
	public static class ApplicationDeployment
	{
		public static bool IsNetworkDeployed
		{
			get
			{
				return AppDomain.CurrentDomain.SetupInformation.ActivationArguments != null;
			}
		}
	}
}
