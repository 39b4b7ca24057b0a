/*
 * Code-behind for the front page of the configurator. It validates IP address keystrokes and shows
 * the kW selector only for one heating choice. It ticks the external e-box checkbox when the
 * heating, cooling and preheater choices match a set rule. It keeps two groups of accessory
 * checkboxes mutually exclusive and shows the assembly version.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CX3000_Configurator_wpf.ViewModels;

namespace CX3000_Configurator_wpf {
    public partial class Frontpage : Page {
        public Frontpage() {
            InitializeComponent();
            // Each construction of the page gets its own FrontViewModel, so bindings never share
            // state with another Frontpage instance.
            this.DataContext = new FrontViewModel();
            // The kW controls start hidden and only HeatComboBox_SelectionChanged makes them
            // visible again.
            KwLabel.Visibility = Visibility.Hidden;
            KwComboBox.Visibility = Visibility.Hidden;

            var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            string versionString = $"Version {version.Major}.{version.Minor}.{version.Build}";
            SoftwareVersionLabel.Content = versionString;
        }

        private void IpTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            // This event is triggered when the user inputs text in the TextBox
            string textBoxText = ((TextBox)sender).Text;
            // Only the first character of the composed text is examined.
            char newChar = e.Text[0];

            // Only allow numeric input and the dot character
            if (!char.IsDigit(newChar) && newChar != '.') {
                e.Handled = true;
                return;
            }

            // Limit the input to 15 characters (12 digits + 3 dots)
            int digitsCount = textBoxText.Count(char.IsDigit);
            // The counts come from the text before the new character is inserted, so "192.168.1"
            // (7 digits, 2 dots) still accepts either one more digit or one more dot.
            int dotsCount = textBoxText.Count(c => c == '.');

            if (char.IsDigit(newChar) && digitsCount >= 12) {
                e.Handled = true; // If max digits are reached, handle the input
                return;
            }
            if (newChar == '.' && dotsCount >= 3) {
                e.Handled = true; // If max dots are reached, handle the input
                return;
            }

            e.Handled = false; // Otherwise, allow the input
        }

        private void HeatComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Index 2 is the only heating choice that reveals the kW selection; any other index,
            // including -1 for no selection, hides it.
            if (HeatComboBox.SelectedIndex == 2) {
                KwLabel.Visibility = Visibility.Visible;
                KwComboBox.Visibility = Visibility.Visible;
            } else {
                KwLabel.Visibility = Visibility.Hidden;
                KwComboBox.Visibility = Visibility.Hidden;
            }

            // The same rule appears in all three combo handlers, so the checkbox is recomputed
            // from the current state of every combo no matter which one changed; SelectedIndex > 0
            // rejects both the first item and no selection (-1).
            if (HeatComboBox.SelectedIndex > 0 && CoolingComboBox.SelectedIndex > 0 && PreheaterComboBox.SelectedIndex == 1) {
                ExtEboxCheckBox.IsChecked = true;
            } else {
                ExtEboxCheckBox.IsChecked = false;
            }
        }

        private void CoolingComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) { 
            // Same rule as the heating handler, re-evaluated after a cooling change.
            if (HeatComboBox.SelectedIndex > 0 && CoolingComboBox.SelectedIndex > 0 && PreheaterComboBox.SelectedIndex == 1) {
                ExtEboxCheckBox.IsChecked = true;
            } else {
                ExtEboxCheckBox.IsChecked = false;
            }
        }

        private void PreheaterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Same rule again, so the preheater change also updates the e-box checkbox.
            if (HeatComboBox.SelectedIndex > 0 && CoolingComboBox.SelectedIndex > 0 && PreheaterComboBox.SelectedIndex == 1) {
                ExtEboxCheckBox.IsChecked = true;
            } else {
                ExtEboxCheckBox.IsChecked = false;
            }
        }

        private void AccessoryCheckBox_Changed(object sender, RoutedEventArgs e) {
            // The branches are tested in order, so if more than one box were checked, Dual wins
            // over Sup and Sup wins over Ext. The other two boxes are cleared, disabled and dimmed
            // to opacity 0.4.
            if (Pth6202DualCheckBox.IsChecked == true) {
                Pth6202SupCheckBox.IsChecked = false;
                Pth6202SupCheckBox.IsEnabled = false;
                Pth6202SupCheckBox.Opacity = 0.4;
                Pth6202ExtCheckBox.IsChecked = false;
                Pth6202ExtCheckBox.IsEnabled = false;
                Pth6202ExtCheckBox.Opacity = 0.4;
            } else if (Pth6202SupCheckBox.IsChecked == true) {
                Pth6202DualCheckBox.IsChecked = false;
                Pth6202DualCheckBox.IsEnabled = false;
                Pth6202DualCheckBox.Opacity = 0.4;
                Pth6202ExtCheckBox.IsChecked = false;
                Pth6202ExtCheckBox.IsEnabled = false;
                Pth6202ExtCheckBox.Opacity = 0.4;
            } else if (Pth6202ExtCheckBox.IsChecked == true) {
                Pth6202DualCheckBox.IsChecked = false;
                Pth6202DualCheckBox.IsEnabled = false;
                Pth6202DualCheckBox.Opacity = 0.4;
                Pth6202SupCheckBox.IsChecked = false;
                Pth6202SupCheckBox.IsEnabled = false;
                Pth6202SupCheckBox.Opacity = 0.4;
            } else if (Pth6202DualCheckBox.IsChecked == false && Pth6202SupCheckBox.IsChecked == false && Pth6202ExtCheckBox.IsChecked == false) {
                Pth6202DualCheckBox.Opacity = 1.0;
                Pth6202DualCheckBox.IsEnabled = true;
                Pth6202SupCheckBox.Opacity = 1.0;
                Pth6202SupCheckBox.IsEnabled = true;
                Pth6202ExtCheckBox.Opacity = 1.0;
                Pth6202ExtCheckBox.IsEnabled = true;
            }

            // The second group works the same way with two boxes: checking either one clears,
            // disables and dims the other until both are unchecked.
            if (Tth6040WCheckBox.IsChecked == true) {
                Hmi20TCheckBox.IsChecked = false;
                Hmi20TCheckBox.IsEnabled = false;
                Hmi20TCheckBox.Opacity = 0.4;
            } else if (Hmi20TCheckBox.IsChecked == true) {
                Tth6040WCheckBox.IsChecked = false;
                Tth6040WCheckBox.IsEnabled = false;
                Tth6040WCheckBox.Opacity = 0.4;
            } else if (Hmi20TCheckBox.IsChecked == false && Tth6040WCheckBox.IsChecked == false) {
                Tth6040WCheckBox.Opacity = 1.0;
                Tth6040WCheckBox.IsEnabled = true;
                Hmi20TCheckBox.Opacity = 1.0;
                Hmi20TCheckBox.IsEnabled = true;
            }
        }

        private void Button_ShowChangeLog_Click(object sender, RoutedEventArgs e) {
            // Opretter en ny instans af Changelog og viser den som en dialog
            new SOLRIBEX_Modbus_Configurator.Changelog().ShowDialog();
        }
    }
}
