using System.Windows;

namespace Zennolio
{
    /// <summary>
    /// The program's start: the bootstrapper builds the container and the modules and opens the shell.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            new Bootstrapper().Run();
        }
    }
}
