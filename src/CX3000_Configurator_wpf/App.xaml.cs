/*
 * Starts the WPF app, then runs the automatic update check after base startup has finished.
 */
using System.Windows;

namespace CX3000_Configurator_wpf {
    public partial class App : Application {
        protected override void OnStartup(StartupEventArgs e) {
            base.OnStartup(e);
            new UpdateChecker().CheckForUpdatesAndNotifyAutomatic();
        }
    }
}
