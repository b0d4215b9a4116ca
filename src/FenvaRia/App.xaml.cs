using System.Windows;

namespace FenvaRia
{
    /// <summary>
    /// The start: ProgMain.Inic runs before MainWindow is built, since the window takes
    /// ProgMain.MainData as its DataContext.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // What Costura's module initializer does: resolve the embedded libraries.
            Costura.AssemblyLoader.Attach();
            ProgMain.Inic(e.Args);
            new MainWindow().Show();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ProgMain.Exit();
        }
    }
}
