using Microsoft.Practices.Prism.Modularity;
using Zennolio.Common.BaseClasses;

namespace Zennolio.Module.Oauth
{
    /// <summary>
    /// The Oauth module that the login loads; it holds the generated service reference and shows
    /// no view.
    /// </summary>
    public class ModuleOauth : ModuleBase, IModule
    {
        public void Initialize()
        {
        }
    }
}
