/*
 * Parses the command-line arguments into launch parameters, then hands them to an OpenKeysManager
 * whose SetupOpenKeys call does the work.
 */
using NormeRex.ExcelAddins.SetupRegistryManager;

namespace NormeRex.ExcelAddins.OpenKeyManager
{
	internal class StartupPoint
	{
		static void Main(string[] args)
		{
			var openKeysManager = new OpenKeysManager(LaunchParametersParser.Parse(args));
			openKeysManager.SetupOpenKeys();
		}
	}
}
