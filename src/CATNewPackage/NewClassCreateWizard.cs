/*
 * Runs the new-class wizard for a module project. It reads the class name from the context,
 * requires a ToolsData directory and a module project, shows the class dialog, and on confirmation
 * builds a fresh parameter map for a single InfFileEngine run. The chosen exposition picks the
 * header folder and decides whether the class is exported, and a non-empty parent class becomes
 * BASE_NAME. Custom template parameters are merged in last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATWSDialog.New;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using EnvDTE;
using Microsoft.Win32;


namespace QuavaNex.VisualStudio.CATNewPackage
{
    [System.Runtime.InteropServices.Guid("D36A9767-D439-4B3F-A1ED-19C66E9BA4B2")]
    public class NewClassCreateWizard : IDTWizard
    {
        #region Execute

        public void Execute (object application, IntPtr hwndOwner, ref object[] contextParams,
                             ref object[] customParams, ref wizardResult retval)
        {
            if (null == customParams)
                throw new System.ArgumentNullException ("customParams");

            CatContextParams contextParamsConst = new CatContextParams (contextParams);
            XamlWizardDlg wizarddlg = new XamlWizardDlg ();
            wizarddlg.Title = "FENDELOR - New Class";
            NewClassPaneModel model = new NewClassPaneModel ();
            model.classname = contextParamsConst.ItemName;
            XamlNewClassPane view = new XamlNewClassPane (model);
            wizarddlg.AddWizardPage (new WizardPage { view = view, model = model });
            wizarddlg.StartDialog ();
            retval = wizardResult.wizardResultBackOut;

            // Returns with the back-out result set above when the directory is null or has no
            // ToolsData in it.
            string prjdir = contextParamsConst.LocalDirectory;
            if (null == prjdir)
                return;
            if (!prjdir.Contains ("ToolsData"))
                return;
            string prjname = contextParamsConst.ProjectName;
            // A non-module project fails with a message before the dialog is shown.
            if (!CatModule.IsAModule (prjname))
            {
                System.Windows.Forms.MessageBox.Show (CATNewPackage_nls.NotAModuleProject);
                retval = wizardResult.wizardResultFailure;
                return;
            }


            var res = wizarddlg.ShowDialog ();

            if (!res.HasValue || !res.Value)
            {
                retval = wizardResult.wizardResultCancel;
                return;
            }

            Dictionary<string, string> dico = new Dictionary<string, string> ();

            var baseclass = model.ParentClass;

            var exp = model.ClassExposition;

            // Framework folder with \ToolsData\<VisualVersion> removed; the module folder sits
            // directly under it.
            string prjpath = prjdir.Replace ("\\ToolsData\\" + CatToolServices.VisualVersion, "");

            string modpath = Path.Combine (prjpath, prjname);
            string hpath = "";

            // Local headers go in the module's LocalInterfaces, while Private, Protected and
            // Public go in framework-level folders. Any other value leaves HEADER_PATH empty.
            switch (exp)
            {
                case NewClassPaneModel.Exposition.Local:
                    hpath = Path.Combine (modpath, "LocalInterfaces");
                    break;
                case NewClassPaneModel.Exposition.Private:
                    hpath = Path.Combine (prjpath, "PrivateInterfaces");
                    break;
                case NewClassPaneModel.Exposition.Protected:
                    hpath = Path.Combine (prjpath, "ProtectedInterfaces");
                    break;
                case NewClassPaneModel.Exposition.Public:
                    hpath = Path.Combine (prjpath, "PublicInterfaces");
                    break;
            }

            // Every exposition except Local sets EXPORT_NEEDED.
            if (exp != NewClassPaneModel.Exposition.Local)
                dico.Add ("EXPORT_NEEDED", "aaa");
            dico.Add ("HEADER_PATH", hpath);
            dico.Add ("MODULE_NAME", Path.GetFileNameWithoutExtension (prjname));
            dico.Add ("MODULE_PATH", modpath);
            // A null or empty parent class leaves BASE_NAME unset.
            if (null != baseclass && baseclass.Length > 0)
                dico.Add ("BASE_NAME", baseclass);
            // Here "prjpath" receives the raw local directory, still containing ToolsData, unlike
            // the prjpath variable above.
            if (contextParams.Length > 5)
            {
                dico.Add ("prjname", contextParamsConst.ProjectName);
                dico.Add ("PROJECT_NAME", contextParamsConst.ItemName);
                dico.Add ("prjpath", contextParamsConst.LocalDirectory);
                dico.Add ("templatepath", contextParamsConst.InstallationDirectory);
                var localKey = Registry.LocalMachine;
                using (var key = localKey.OpenSubKey (@"Software\Microsoft\Windows NT\CurrentVersion"))
                if (null != key)
                {
                    var company = CATSCMBase.Properties.Settings.Default.companyName;
                    dico.Add ("company", company);
                }
            }

            // Same parsing as the other wizards: "KEY = abc;" adds KEY -> "abc". Add throws
            // ArgumentException if KEY was already set above.
            foreach (string attrs in customParams)
            {
                var index = attrs.LastIndexOf ("=", StringComparison.Ordinal);
                var name = attrs.Substring (0, index).Trim ();
                var value = attrs.Substring (index + 1).Trim ();
                if (value.Length > 0)
                    value = value.Substring (0, value.Length - 1);
                if (index > 0)
                    dico.Add (name, value);
            }

            // The engine result is not checked; retval becomes success once it has run.
            InfFileEngine infe = new InfFileEngine (dico);
            infe.Execute ();

            retval = wizardResult.wizardResultSuccess;

        }
        #endregion

    }

}
