using CommunityToolkit.Mvvm.Input;

namespace CX3000_Configurator_wpf.ViewModels {
    public partial class FrontViewModel {
        [RelayCommand]
        private void CheckForUpdate() {
            new UpdateChecker().CheckForUpdatesAndNotifyButton();
        }
    }
}
