/*
 * A window that only loads its XAML layout and adds no logic.
 */
using System.Windows;

namespace CPU_DRAM_OC.Control
{
    /// <summary>
    /// LoadingWindow.xaml 的互動邏輯
    /// </summary>
    public partial class LoadingWindow : Window
    {
        public LoadingWindow()
        {
            InitializeComponent();
        }
    }
}
