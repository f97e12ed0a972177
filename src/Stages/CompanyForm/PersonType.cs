/*
 * Four kinds of person used by the CompanyForm stage.
 */
namespace Gallebex.Installer.Stages.CompanyForm
{
    public enum PersonType
    {
        Architect,
        Contructor,
        Student,
        Other
    }
}
