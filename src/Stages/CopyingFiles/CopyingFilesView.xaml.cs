/*
 * Code-behind of the copy stage: it creates the model, binds to itself, then starts the
 * installation.
 */
using System.Windows.Controls;
using Gallebex.Installer.Helpers;

namespace Gallebex.Installer.Stages.CopyingFiles
{
    /// <summary>
    /// Interaction logic for CopyingFilesView.xaml
    /// </summary>
    public partial class CopyingFilesView : UserControl
    {
        public CopyingFilesModel Model { get; set; }

        public CopyingFilesView()
        {
            Model = new CopyingFilesModel();
            // Bindings resolve through Model, so they must reach it via this view.
            DataContext = this;
            InitializeComponent();
            // Runs from the constructor, so installing starts as soon as the view is created.
            new InstallationHelper().Start(Model);
        }
    }
}
