/*
 * Adds two bindable commands to the front view model: a manual update check, and a switch of the
 * app's display language through the shared localization manager.
 */
using System.Globalization;
using CommunityToolkit.Mvvm.Input;
using CX3000_Configurator_wpf.Models;

namespace CX3000_Configurator_wpf.ViewModels {
    public partial class FrontViewModel {
        /// <summary>
        /// The RelayCommand attribute makes the toolkit generate a CheckForUpdateCommand property
        /// for XAML binding, which is why the class is partial.
        /// </summary>
        [RelayCommand]
        private void CheckForUpdate() {
            new UpdateChecker().CheckForUpdatesAndNotifyButton();
        }

        [RelayCommand]
        private void ChangeLanguage(string name) {
            // The command parameter is a culture name, such as "en" or "da" as used in the tests.
            LocalizationResourceManager.Instance.SetCulture(new CultureInfo(name));
        }
    }
}
