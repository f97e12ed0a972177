using System.Windows;
using System.Windows.Controls;
using Gallebex.Installer.Stages.CopyingFiles;

namespace Gallebex.Installer.Stages.SelectPath
{
    /// <summary>
    /// Interaction logic for SelectPathView.xaml
    /// </summary>
    public partial class SelectPathView : UserControl
    {
        public SelectPathView()
        {
            InitializeComponent();
            txtPath.Text = Configuration.InstallationPath;
        }

        /// <summary>
        /// Method to cancel installation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelInstall_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Method to install into the selected folder
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Install_Click(object sender, RoutedEventArgs e)
        {
            Configuration.InstallationPath = txtPath.Text;
            ((App)Application.Current).SetView(new CopyingFilesView());
        }
    }
}
