using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATSCMBase.Properties;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSDialog.New;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATWSViewBase;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Path = System.IO.Path;

namespace QuavaNex.VisualStudio.CATNewPackage {
  ///<summary>
  /// This is the class that implements the package exposed by this assembly.
  ///
  /// The minimum requirement for a class to be considered a valid package for Visual Studio
  /// is to implement the IVsPackage interface and register itself with the shell.
  /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
  /// to do it: it derives from the Package class that provides the implementation of the
  /// IVsPackage interface and uses the registration attributes defined in the framework to
  /// register itself and its components with the shell. These attributes tell the pkgdef creation
  /// utility what data to put into .pkgdef file.
  /// </summary>
  [PackageRegistration(UseManagedResourcesOnly = true)]
  [ProvideProjectItem("{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}", "3DStemplates", @"..\..\resources\visualstudio\Templates", 0)]
  [ProvideAutoLoad("{8bc9ceb8-8b4a-11d0-8d11-00a0c91bc942}")]
  [DefaultRegistryRoot(@"Software\Microsoft\VisualStudio\11.0")]
    [ProvideLoadKey("Professional", "1.0.*", "CATNewPackage", "QuavaNex", 1)]
  [Guid(GuidList.GuidCATNewPackagePkgString)]
  public sealed class CATNewPackage : Package, IVsFilterAddProjectItemDlg2, IVsFilterAddProjectItemDlg
  {
    /// <summary>Kept so that its Opened event stays connected.</summary>
    private SolutionEvents _solutionEvents;

    /// <summary>
    /// Hands Visual Studio and the open workspace to the services the wizards run through,
    /// and each workspace opened afterwards.
    /// </summary>
    protected override void Initialize()
    {
      // GetService can return null for SDTE. SetWorkspace and the check below accept that, and
      // CatNavig.Dte is then set to null.
      base.Initialize();
      var dte = GetService(typeof(SDTE)) as DTE;
      CatNavig.Dte = dte;
      SetWorkspace(dte);
      if (dte != null)
      {
        _solutionEvents = dte.Events.SolutionEvents;
        // The handler reads dte.Solution again on each Opened event, so every solution opened
        // later replaces the workspace path.
        _solutionEvents.Opened += () => SetWorkspace(dte);
      }
    }

    private static void SetWorkspace(DTE dte)
    {
      // With no solution open, FullName is empty and the previous workspace path is kept.
      // Otherwise the solution folder loses its "\ToolsData\<VisualVersion>" part:
      // "C:\ws\ToolsData\<VisualVersion>\a.sln" gives "C:\ws".
      if (dte != null && dte.Solution != null && !String.IsNullOrEmpty(dte.Solution.FullName))
        CatToolServices.Instance.CurrentWorkspacePath = Path.GetDirectoryName(dte.Solution.FullName)
            .Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");
    }

    #region IVsFilterAddProjectItemDlg Members

    /// <summary>
    /// All six filter methods decline with E_NOTIMPL. C# requires the out flag to be assigned, and
    /// 0 leaves the item unfiltered.
    /// </summary>
    public int FilterListItemByCategory(ref Guid rguidProjectItemTemplates, string pszCategoryName,
                                        out int pfFilter)
    {
      pfFilter = 0;
      return VSConstants.E_NOTIMPL;
    }

    public int FilterListItemByLocalizedName(ref Guid rguidProjectItemTemplates, string pszLocalizedName,
                                             out int pfFilter)
    {
      pfFilter = 0;
      return VSConstants.E_NOTIMPL;
    }

    public int FilterListItemByTemplateFile(ref Guid rguidProjectItemTemplates, string pszTemplateFile,
                                            out int pfFilter)
    {
      pfFilter = 0;
      return VSConstants.E_NOTIMPL;
    }

    public int FilterTreeItemByCategory(ref Guid rguidProjectItemTemplates, string pszCategoryName, out int pfFilter)
    {
      pfFilter = 0;
      return VSConstants.E_NOTIMPL;
    }

    public int FilterTreeItemByLocalizedName(ref Guid rguidProjectItemTemplates, string pszLocalizedName,
                                             out int pfFilter)
    {
      pfFilter = 0;
      return VSConstants.E_NOTIMPL;
    }

    public int FilterTreeItemByTemplateDir(ref Guid rguidProjectItemTemplates, string pszTemplateDir, out int pfFilter)
    {
      pfFilter = 0;
      return VSConstants.E_NOTIMPL;
    }
    #endregion
  }
}
