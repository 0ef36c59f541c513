using Microsoft.Practices.Prism.Modularity;
using Zennolio.Common.BaseClasses;
using Zennolio.Module.VersionHistory.ViewModel;

namespace Zennolio.Module.VersionHistory
{
    /// <summary>
    /// Loaded at start: creates the one VersionHistoryViewModel, which reads VersionHistory.xml and
    /// opens the version window on ShowVersionHistoryEvent, and keeps it for the program's life.
    /// </summary>
    public class ModuleVersionHistory : ModuleBase, IModule
    {
        private VersionHistoryViewModel viewModel;

        public void Initialize()
        {
            viewModel = new VersionHistoryViewModel();
        }
    }
}
