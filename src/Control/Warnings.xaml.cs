using System.Windows;

namespace CPU_DRAM_OC.Control
{
    /// <summary>
    /// Warnings.xaml 的互動邏輯
    /// </summary>
    public partial class Warnings : Window
    {
        public Warnings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OK and Cancel both close the dialog. The caller adds its own Click handlers, which run
        /// after this one.
        /// </summary>
        private void BTN_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
