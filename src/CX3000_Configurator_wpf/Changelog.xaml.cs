/*
 * Code-behind for the changelog window, which only loads its XAML content.
 */
using System.Windows;

namespace SOLRIBEX_Modbus_Configurator {
    public partial class Changelog : Window {
        public Changelog() {
            InitializeComponent();
        }
    }
}
