/*
 * Singleton that serves localized strings from the AppTranslate resources through a string
 * indexer; SetCulture switches the shared AppTranslate culture and raises PropertyChanged so bound
 * UI text reloads in the new language.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CX3000_Configurator_wpf.Resources.Languages;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Markup;

namespace CX3000_Configurator_wpf.Models
{ 
        public class LocalizationResourceManager : INotifyPropertyChanged
    {
        private LocalizationResourceManager()
        {
            AppTranslate.Culture = CultureInfo.CurrentCulture;
        }

        public CultureInfo CurrentCulture => AppTranslate.Culture;

        /// <summary>
        /// A key with no resource comes back as the bracketed key, so a missing "Save" shows as
        /// "[Save]".
        /// </summary>
        public object this[string resourceKey] =>
            AppTranslate.ResourceManager.GetString(resourceKey, AppTranslate.Culture) ?? $"[{resourceKey}]";

        public static LocalizationResourceManager Instance { get; } = new LocalizationResourceManager();

        public event PropertyChangedEventHandler? PropertyChanged;

        public void SetCulture(CultureInfo culture)
        {
            AppTranslate.Culture = culture;
            // A null property name means every property changed, which includes the indexer.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null)); // Notifica tutte le binding
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentCulture)));
        }
    }

}
