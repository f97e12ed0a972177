using System.Windows;
using System.Windows.Controls;

namespace Gallebex.Installer.Stages.Finish
{
    /// <summary>
    /// Interaction logic for FinishView.xaml
    /// </summary>
    public partial class FinishView : UserControl
    {
        public FinishView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Method to close the installer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Finish_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
