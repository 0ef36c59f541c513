// Modules that LoadModule.LoginSuccessLoadModules loads by name but of which the code holds
// nothing else: each registers nothing, so that the login's module count completes.
using Microsoft.Practices.Prism.Modularity;

namespace Zennolio.Module.Theme
{
    public class ModuleTheme : IModule
    {
        public void Initialize() { }
    }
}

namespace Zennolio.Module.Logo
{
    public class ModuleLogo : IModule
    {
        public void Initialize() { }
    }
}

namespace Zennolio.Module.Whiteboard
{
    public class ModuleWhiteboard : IModule
    {
        public void Initialize() { }
    }
}

namespace Zennolio.Module.CaptureScreen
{
    public class ModuleCaptureScreen : IModule
    {
        public void Initialize() { }
    }
}
