using System;

namespace BelnoVia.Services
{
    /// <summary>
    /// Hooks up crash reporting and the clean-up that runs on exit.
    /// </summary>
    public interface ICrashReportManager
    {
        /// <summary>
        /// Initializes all listeners defined in Mvvm project
        /// </summary>
        void InitializeListeners();
        
        /// <summary>
        /// Register exit clean-up task in Main project,
        /// as we do not have access to application shutdown
        /// from Mvvm, for clean up operations this task needs
        /// to be registered from Main project
        /// </summary>
        /// <param name="cleanUpAction">Task to be executed on shutdown in Main project</param>
        void RegisterExitCleanUp(Action cleanUpAction);
    }
}
