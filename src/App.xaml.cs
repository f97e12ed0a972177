using System.Windows;
using System.Windows.Controls;
using Gallebex.Installer.Stages.CompanyForm;

namespace Gallebex.Installer
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Opens the main window on the first stage.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            MainWindow = new Window();
            MainWindow.Title = "GallebexPluginName".Localized();
            MainWindow.SizeToContent = SizeToContent.WidthAndHeight;
            MainWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            SetView(new CompanyFormView());
            MainWindow.Show();
        }

        /// <summary>
        /// Shows the stage in the main window in place of the stage before.
        /// </summary>
        /// <param name="view">Stage to be shown.</param>
        public void SetView(UserControl view)
        {
            MainWindow.Content = view;
        }
    }
}
