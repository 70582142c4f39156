// Stand-in for the vendor's licence service (not part of this repository).
// It always refuses: IsInternal() is false, so the checks that depend on it
// (CatTestCaseWizard's build-level check, the public ".dico" name) stay in force.
namespace QuavaNex.VisualStudio.CATSCMBase
{
    public static class CatLicenseManager
    {
        /// <summary>Is this an internal (vendor) licence? Never, here.</summary>
        public static bool IsInternal()
        {
            return false;
        }
    }
}
