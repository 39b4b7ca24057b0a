/*
 * Tests the shared localization manager and the AppTranslate resources: switching between English
 * and Danish, the text shown for unknown keys, and that every key has non-empty English and Danish
 * text. The manager is one shared instance, so the switching test sets English first and ends back
 * on English.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CX3000_Configurator_wpf.Models;
using CX3000_Configurator_wpf.Resources.Languages;
using Xunit;

namespace CX3000_Configurator_wpf.Tests {
    public class LocalizationResourceManagerTests {
        private static readonly LocalizationResourceManager Manager = LocalizationResourceManager.Instance;

        [Fact]
        public void SetCulture_SwitchesTextsAndNotifiesAllBindings() {
            var names = new List<string?>();
            // English is set before subscribing, so only the events from the switch to Danish are
            // recorded.
            Manager.SetCulture(new CultureInfo("en"));
            Manager.PropertyChanged += (_, e) => names.Add(e.PropertyName);

            Manager.SetCulture(new CultureInfo("da"));
            Assert.Equal("Varmeflade", Manager["HeatingCoil_Label"]);
            // A null property name tells WPF that every property is stale, so all indexer-bound
            // labels re-read their text; CurrentCulture follows it.
            Assert.Equal(new string?[] { null, nameof(Manager.CurrentCulture) }, names);
            Assert.Equal("da", Manager.CurrentCulture.Name);

            Manager.SetCulture(new CultureInfo("en"));
            Assert.Equal("Heating coil", Manager["HeatingCoil_Label"]);
        }

        [Fact]
        public void MissingKey_ReadsAsKeyInBrackets() {
            Assert.Equal("[NoSuchKey]", Manager["NoSuchKey"]);
        }

        [Fact]
        public void EveryKeyTheDesignerReads_HasEnglishAndDanishText() {
            var culture = AppTranslate.Culture;
            try {
                // The invariant culture reads the neutral English values, so each property returns
                // its base text.
                AppTranslate.Culture = CultureInfo.InvariantCulture;
                var texts = typeof(AppTranslate).GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
                    .Where(p => p.PropertyType == typeof(string))
                    .Select(p => (string?)p.GetValue(null)).ToList();
                // 77 is the number of generated string properties, so adding or removing a key
                // means updating this count.
                Assert.Equal(77, texts.Count);
                Assert.All(texts, text => Assert.False(string.IsNullOrEmpty(text)));

                var english = ReadSet(CultureInfo.InvariantCulture);
                var danish = ReadSet(new CultureInfo("da"));
                // Sorting both key lists ignores resource-set order, and a key that is in only one
                // language fails here.
                Assert.Equal(english.Keys.OrderBy(k => k), danish.Keys.OrderBy(k => k));
                Assert.All(danish.Values, text => Assert.False(string.IsNullOrEmpty(text)));
            } finally {
                AppTranslate.Culture = culture;
            }
        }

        /// <summary>
        /// Passing false for tryParents stops the Danish set from falling back to English, so an
        /// untranslated key cannot pass as Danish.
        /// </summary>
        private static Dictionary<string, string?> ReadSet(CultureInfo culture) =>
            AppTranslate.ResourceManager.GetResourceSet(culture, true, false)!.Cast<DictionaryEntry>()
                .ToDictionary(e => (string)e.Key, e => e.Value as string);
    }
}
