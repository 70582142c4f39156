/*
 * Runs a New State Command wizard. After the module and dialog checks, it gathers the dialog
 * options, module paths and the wizard's context and custom parameters into a dictionary and
 * passes it to InfFileEngine. It then edits the module's Imakefile.mk so that JS0FM follows each
 * "WIZARD_LINK_MODULES = ". If the makefile is read-only, it is first reserved through the SCM
 * event manager, and it is opened in the editor at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATWSDialog.New;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.CATNewPackage
{
  [Guid("a51e2022-e2b3-4ec5-bcde-7dad6a0d3a1b")]
  public class NewStateCommandCreateWizard : EnvDTE.IDTWizard
  {
    #region IDTWizard Members

    public void Execute(object application, IntPtr hwndOwner,
                        ref object[] contextParams, ref object[] customParams,
                        ref wizardResult retval)
    {
      if (customParams == null)
        throw new ArgumentNullException("customParams");
      
      var memContext = new CatContextParams(contextParams);

      // DataContext initialization
      var wizardDlg = new XamlWizardDlg() { Title = "3DS - New State Command" };
      var model = new NewCommandPaneModel(memContext.ItemName);
      var view = new XamlNewCommandPane(model);
      wizardDlg.AddWizardPage(new WizardPage { view = view, model = model });

      wizardDlg.StartDialog();
      // Set before the first early return so that the return reports failure to the caller.
      retval = wizardResult.wizardResultFailure;

      var sLocalWizardDirPath = memContext.LocalDirectory;
      if (sLocalWizardDirPath == null ||
          !sLocalWizardDirPath.Contains("ToolsData")) return;

      var sModuleProjectName = memContext.ProjectName;

      if (!CatModule.IsAModule(sModuleProjectName))
      {
        System.Windows.Forms.MessageBox.Show(CATNewPackage_nls.NotAModuleProject);
        retval = wizardResult.wizardResultBackOut;
        return;
      }

      var bDialogContinuation = wizardDlg.ShowDialog();
      // Both a null result and a false result are treated as cancel.
      if (bDialogContinuation == null || !bDialogContinuation.Value)
      {
        //We cancel
        retval = wizardResult.wizardResultCancel;
        return;
      }

      var dicoParamForInf = new Dictionary<string, string>();
      // Each option adds a key only when selected, all with the same constant value.
      if (model.WithArgs) dicoParamForInf.Add("ARGS", "aaa");
      if (model.IsExclusive) dicoParamForInf.Add("EXCLUSIVE", "aaa");

      var sModuleNotToolsDataPath = sLocalWizardDirPath.Replace("\\ToolsData\\"+
          CatToolServices.VisualVersion, "");
      var sModulePath = Path.Combine(sModuleNotToolsDataPath, sModuleProjectName);

      // A state command's header always goes to PrivateInterfaces, whatever the dialog holds.
      var sPrivateInterfaceDir = Path.Combine(sModuleNotToolsDataPath, "PrivateInterfaces");
      dicoParamForInf.Add("HEADER_PATH", sPrivateInterfaceDir);

      dicoParamForInf.Add("MODULE_NAME", Path.GetFileNameWithoutExtension(sModuleProjectName));
      dicoParamForInf.Add("MODULE_PATH", sModulePath);

      // These keys are added only when more than five context parameters were passed.
      if (contextParams.Length > 5)
      {
        dicoParamForInf.Add("prjname", memContext.ProjectName);
        dicoParamForInf.Add("PROJECT_NAME", memContext.ItemName);
        dicoParamForInf.Add("prjpath", memContext.LocalDirectory);
        dicoParamForInf.Add("templatepath", memContext.InstallationDirectory);

        using (var key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion"))
        if (key != null)
        {
          var sCompanyName = CATSCMBase.Properties.Settings.Default.companyName;
          dicoParamForInf.Add("company", sCompanyName);
        }
      }

      foreach (var o in customParams)
      {
        var sLine = (string)o;
        // The line is split at its last '='. For example, "KEY = abc;" becomes tag "KEY" and value
        // "abc", because the value's last character is dropped. A tag that is empty or repeats an
        // existing key is skipped or makes Add throw.
        var iIndex = sLine.LastIndexOf("=", StringComparison.Ordinal);
        if (iIndex < 0) continue;

        var sTag = sLine.Substring(0, iIndex).Trim();
        var sTagValue = sLine.Substring(iIndex + 1).Trim();
        if (sTagValue.Length > 0)
          sTagValue = sTagValue.Substring(0, sTagValue.Length - 1);

        if (iIndex > 0)
          dicoParamForInf.Add(sTag, sTagValue);
      }

      //Execute Inf
      var infEngine = new InfFileEngine(dicoParamForInf);
      infEngine.Execute();

      //Add command to include
      var sImakeFile = Path.Combine(sModulePath, "Imakefile.mk");

      if (File.Exists(sImakeFile))
      {
        if ((File.GetAttributes(sImakeFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
        {
          var filePEArgs = new ScmActionEventArgs("", AdlCommands.me_ScmReserveCommand,
                                                  sImakeFile, 0);
          ScmEventManager.Instance().SendRequestEvent(filePEArgs);
          File.SetAttributes(sImakeFile, FileAttributes.Normal);
        }
      }

      // ReadAllText throws if Imakefile.mk is missing.
      var sInFileData = File.ReadAllText(sImakeFile);

      // First every JS0FM is removed, then one is inserted after the assignment. For example,
      // "WIZARD_LINK_MODULES = JS0FM A" becomes "WIZARD_LINK_MODULES = JS0FM  A", so repeated runs
      // do not duplicate the entry. Neither pattern contains regex metacharacters.
      sInFileData = System.Text.RegularExpressions.Regex.Replace(sInFileData, "JS0FM", "");
      sInFileData = System.Text.RegularExpressions.Regex.Replace(
          sInFileData, "WIZARD_LINK_MODULES = ", "WIZARD_LINK_MODULES = JS0FM ");

      // Passing false overwrites the file with the edited text.
      using (var sw = new StreamWriter(sImakeFile, false))
      {
        sw.Write(sInFileData);
      }

      CatNavig.OpenDoc(sImakeFile);
      retval = wizardResult.wizardResultSuccess;
    }
    #endregion
  }
}
