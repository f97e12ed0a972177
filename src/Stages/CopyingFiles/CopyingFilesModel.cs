/*
 * Holds the progress of the copy stage, which InstallationHelper updates during installation.
 */
using Gallebex.Installer.Api;

namespace Gallebex.Installer.Stages.CopyingFiles
{
    /// <summary>
    /// Progress of the installation, set by <see cref="Helpers.InstallationHelper"/>.
    /// </summary>
    public class CopyingFilesModel : ViewModelBase
    {
        private int _progress;
        /// <summary>
        /// Starts null, unlike the form model's strings, until the first file is reported.
        /// </summary>
        private string _currentFileName;

        public int Progress
        {
            get { return _progress; }
            set { _progress = value; OnPropertyChanged(() => Progress); }
        }

        public string CurrentFileName
        {
            get { return _currentFileName; }
            set { _currentFileName = value; OnPropertyChanged(() => CurrentFileName); }
        }
    }
}
