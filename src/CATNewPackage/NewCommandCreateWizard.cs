/*
 * Runs the new-command wizard for a module project. After the same ToolsData and module checks as
 * the class wizard, it shows the command dialog and turns the argument and exclusivity choices
 * into flag keys. It then runs InfFileEngine with headers under PrivateInterfaces. Finally it
 * edits the module's Imakefile.mk so each WIZARD_LINK_MODULES line lists JS0FM once, sends an SCM
 * edit-source request first when the file is read-only, and opens the file in the editor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSDialog.New;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using EnvDTE;
using Microsoft.Win32;


namespace QuavaNex.VisualStudio.CATNewPackage
{
    [System.Runtime.InteropServices.Guid("552E07B5-BC34-4334-89B7-EA2DF18557ED")]
    public class NewCommandCreateWizard : IDTWizard
    {
        #region Execute
        public void Execute(object application, IntPtr hwndOwner, ref object[] contextParams,
            ref object[] customParams, ref wizardResult retval)
        {
            if (null == customParams)
                throw new System.ArgumentNullException("customParams");

            CatContextParams contextParamsConst = new CatContextParams(contextParams);
            XamlWizardDlg wizarddlg = new XamlWizardDlg();
            wizarddlg.Title = "FENDELOR - New Command";
            NewCommandPaneModel model = new NewCommandPaneModel (contextParamsConst.ItemName);
            XamlNewCommandPane view = new XamlNewCommandPane (model);
            wizarddlg.AddWizardPage(new WizardPage {view= view, model=model});
            wizarddlg.StartDialog();
            // Back-out stays the result for the early returns below.
            retval = wizardResult.wizardResultBackOut;

            string prjdir = contextParamsConst.LocalDirectory;
            if (null == prjdir)
                return;
            if (!prjdir.Contains("ToolsData"))
                return;
            string prjname = contextParamsConst.ProjectName;
            // A non-module project fails with a message before the dialog appears.
            if (!CatModule.IsAModule(prjname))
            {
              System.Windows.Forms.MessageBox.Show (CATNewPackage_nls.NotAModuleProject);
                retval = wizardResult.wizardResultFailure;
                return;
            }
          
            
            var res = wizarddlg.ShowDialog();

            if (!res.HasValue || !res.Value)
            {
                retval = wizardResult.wizardResultCancel;
                return;
            }

            Dictionary<string, string> dico = new Dictionary<string, string>();

            // ARGS and EXCLUSIVE act as flags and are added only when the option is chosen.
            if (model.WithArgs)
                dico.Add("ARGS", "aaa");
            if (model.IsExclusive)
                dico.Add("EXCLUSIVE", "aaa");

            string prjpath = prjdir.Replace ("\\ToolsData\\" + CatToolServices.VisualVersion, "");

            string modpath = Path.Combine(prjpath, prjname);
            // Command headers always go to the framework's PrivateInterfaces.
            string hpath = Path.Combine(prjpath, "PrivateInterfaces");
            dico.Add("HEADER_PATH", hpath);
            dico.Add("MODULE_NAME", Path.GetFileNameWithoutExtension(prjname));
            dico.Add("MODULE_PATH", modpath);

            // "prjpath" gets the raw local directory with ToolsData still in it. "company" is
            // added only when the registry key opens.
            if (contextParams.Length > 5)
            {
                dico.Add("prjname", contextParamsConst.ProjectName);
                dico.Add("PROJECT_NAME", contextParamsConst.ItemName);
                dico.Add("prjpath", contextParamsConst.LocalDirectory);
                dico.Add("templatepath", contextParamsConst.InstallationDirectory);
                var localKey = Registry.LocalMachine;
                using (var key =
                    localKey.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion"))
                if (null != key)
                {
                    var company = CATSCMBase.Properties.Settings.Default.companyName;
                    dico.Add("company", company);
                }
            }

            // Splits each entry at its last '=' and drops the value's final character, so "KEY =
            // abc;" adds KEY -> "abc". A key already in the map makes Add throw.
            foreach (string attrs in customParams)
            {
                var index = attrs.LastIndexOf("=", StringComparison.Ordinal);
                var name = attrs.Substring(0, index).Trim();
                var value = attrs.Substring(index + 1).Trim();
                if (value.Length > 0)
                    value = value.Substring(0, value.Length - 1);
                if (index > 0)
                    dico.Add(name, value);
            }

            // The generator result is ignored; the Imakefile is edited regardless.
            InfFileEngine infe = new InfFileEngine(dico);
            infe.Execute();

            // On modif l'imake pour ajouter le module
            var imakefile = Path.Combine(modpath, "Imakefile.mk");
            if (File.Exists(imakefile))
            {
                // A read-only Imakefile is first sent as an SCM edit-source request, then forced
                // writable so the rewrite below can open it.
                if ((File.GetAttributes(imakefile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    ScmEventManager.Instance().SendRequestEvent(new ScmActionEventArgs("", AdlCommands.SCM_EDITSOURCE, imakefile, 0));
                    File.SetAttributes(imakefile, FileAttributes.Normal);
                }
            }
            // Removes every JS0FM, then inserts one after each "WIZARD_LINK_MODULES = ", so
            // repeated runs keep one entry. For example, "WIZARD_LINK_MODULES = JS0FM A" becomes
            // "WIZARD_LINK_MODULES =  A" and then "WIZARD_LINK_MODULES = JS0FM  A". The patterns
            // contain no regex metacharacters, so they match literally.
            var docString = File.ReadAllText(imakefile);
            // enlever		JS0FM
docString = Regex.Replace(docString, "JS0FM", "");    
    // ajouter           WIZARD_LINK_MODULES = JS0FM 
            docString=Regex.Replace(docString, "WIZARD_LINK_MODULES = ", "WIZARD_LINK_MODULES = JS0FM ");
        // Overwrites the whole file with the edited text.
        using (StreamWriter writer = new StreamWriter(imakefile, false)){
        writer.Write(docString);
             }
            
                System.Threading.Thread.Sleep(100);

            // Opens the edited Imakefile in the editor.
            CatNavig.OpenDoc(imakefile);

          

        retval = wizardResult.wizardResultSuccess;
        }
        #endregion

    }

}
