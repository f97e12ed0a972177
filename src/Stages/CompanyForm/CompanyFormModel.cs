/*
 * Holds the company details typed into the installer's first stage. Each editable value has a
 * private field and a property whose setter stores the value, then passes a lambda naming that
 * property to OnPropertyChanged from ViewModelBase. The test code reads the form rows by
 * reflection, in declaration order, skipping CanProceed because it is marked FormIgnore.
 */
using Gallebex.Installer.Api;

namespace Gallebex.Installer.Stages.CompanyForm
{
    /// <summary>
    /// Company details; each property not marked <see cref="FormIgnoreAttribute"/> is a row of the form, in this order.
    /// </summary>
    public class CompanyFormModel : ViewModelBase
    {
        /// <summary>
        /// The strings start as "" rather than null, so ToString on an unset field still works: the
        /// form test leaves CompanyName unset and reads it as "".
        /// </summary>
        private string _fullName = "";
        private string _companyName = "";
        private string _companyMail = "";
        private string _phoneNumber = "";
        /// <summary>
        /// Starts at the enum's zero value until the user picks a type.
        /// </summary>
        private PersonType _personType;
        private bool _personalDataProcessing;
        private bool _canProceed;

        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; OnPropertyChanged(() => FullName); }
        }

        public string CompanyName
        {
            get { return _companyName; }
            set { _companyName = value; OnPropertyChanged(() => CompanyName); }
        }

        public string CompanyMail
        {
            get { return _companyMail; }
            set { _companyMail = value; OnPropertyChanged(() => CompanyMail); }
        }

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { _phoneNumber = value; OnPropertyChanged(() => PhoneNumber); }
        }

        public PersonType PersonType
        {
            get { return _personType; }
            set { _personType = value; OnPropertyChanged(() => PersonType); }
        }

        public bool PersonalDataProcessing
        {
            get { return _personalDataProcessing; }
            set { _personalDataProcessing = value; OnPropertyChanged(() => PersonalDataProcessing); }
        }

        /// <summary>
        /// Whether the form is filled in enough to be saved.
        /// </summary>
        [FormIgnore]
        public bool CanProceed
        {
            // Not a form row: the FormIgnore attribute keeps it out of reflection over the form
            // rows.
            get { return _canProceed; }
            set { _canProceed = value; OnPropertyChanged(() => CanProceed); }
        }
    }
}
