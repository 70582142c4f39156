using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATNewPackage;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.CATWSInterop;
using Microsoft.Win32;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.CATNewPackage2012
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    ///
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provides the implementation of the 
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell.
    /// </summary>
    // The PackageRegistration attribute causes this class to exposed to the shell. VS is going
    // to scan all assemblies found in the extension path and call DllRegisterServer() on classes
    // with this attribute.
    [PackageRegistration(UseManagedResourcesOnly = true)]
    // The next line gives the registry root under which the package is registered.
    [DefaultRegistryRoot(@"Software\Microsoft\VisualStudio\11.0")]
    // This attribute tells VS to load the package automatically when the given UI context is active.
    [ProvideAutoLoad("{8bc9ceb8-8b4a-11d0-8d11-00a0c91bc942}")]
    //Adding License support
    [ProvideLoadKey("Professional", "1.0.*", "CATNewPackage2012", "QuavaNex",1)]
    // Registration for Files
    [ProvideProjectItem("{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}", "3DStemplates",
                        @"..\..\resources\visualstudio\Templates", 0)]
    [Guid("ad271112-b038-4f1a-a083-cfa683876378")]
	[System.Runtime.InteropServices.ComVisible(false)]
    public sealed class CATNewPackage2012 : Package, IVsFilterAddProjectItemDlg2
    {
        /// <summary>
        /// Each of the six filter callbacks below has the same body. None reads its arguments, and
        /// each reports E_NOTIMPL with pfFilter set to zero. A change to one category or tree rule
        /// needs the matching List or Tree method changed as well.
        /// </summary>
        public int FilterListItemByCategory(ref Guid rguidProjectItemTemplates, string pszCategoryName, out int pfFilter)
        {
            // C# requires an out parameter to be assigned on every return path. Zero is the "do
            // not filter" value, so the caller still receives a defined answer when it ignores the
            // HRESULT.
            pfFilter = 0;
            // The HRESULT and pfFilter are set separately. Callers that check only pfFilter see
            // zero here and leave the item visible.
            return VSConstants.E_NOTIMPL;
        }

        public int FilterListItemByLocalizedName(ref Guid rguidProjectItemTemplates, string pszLocalizedName, out int pfFilter)
        {
            pfFilter = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int FilterListItemByTemplateFile(ref Guid rguidProjectItemTemplates, string pszTemplateFile, out int pfFilter)
        {
            pfFilter = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int FilterTreeItemByCategory(ref Guid rguidProjectItemTemplates, string pszCategoryName, out int pfFilter)
        {
            pfFilter = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int FilterTreeItemByLocalizedName(ref Guid rguidProjectItemTemplates, string pszLocalizedName, out int pfFilter)
        {
            pfFilter = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int FilterTreeItemByTemplateDir(ref Guid rguidProjectItemTemplates, string pszTemplateDir, out int pfFilter)
        {
            pfFilter = 0;
            return VSConstants.E_NOTIMPL;
        }
    }
}
