/*
 * Adds an object model implementation as a Visual Studio IDTWizard item, run from a module
 * project's ToolsData directory. Execute shows the wizard dialog, then turns its extension type,
 * exposition, parent class, interfaces and custom parameters into a tag dictionary. It then runs
 * CATOMInfEngine to expand the templates. When interfaces were chosen, it appends one line per
 * interface to the framework's dictionary file under CNext\code\dictionary and opens that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATNewPackage;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using Microsoft.Win32;
using EnvDTE;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATNewPackage2012
{
    #region class CatObjModWizard

    [Guid("7BEE0457-2416-42FF-92F2-DA99625DBD92")]
    public class CatObjModWizard : IDTWizard
    {
        #region IDTWizard Members

        #region Execute

        public void Execute(object application, IntPtr hwndOwner, ref object[] contextParams, ref object[] customParams, ref wizardResult retval)
        {
            if (customParams == null)
            {
                throw new ArgumentNullException("customParams");
            }

            var cp = new CatContextParams(contextParams);
            // Back-out is the result for every later early return, including a cancelled dialog.
            retval = wizardResult.wizardResultBackOut;
            string localDir = cp.LocalDirectory;
            if (localDir == null || !localDir.Contains("ToolsData")) { return; }

            // To see if the model is added in a framework.  It should be added in a framework.
            var prjName = cp.ProjectName;
            if (!CatModule.IsAModule(prjName))
            {
                MessageBox.Show(CATNewPackage_nls.NotAModuleProject);
                retval = wizardResult.wizardResultFailure;
                return;
            }

            var newModelPane = new CatWizardObjMod(cp.ItemName);
            // to specify config attributes.
            newModelPane.Init();
            if (newModelPane.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Create the dictionary.
            //
            var dico = new Dictionary<string, string>();
            string baseClassAdapter = newModelPane.GetBOAInterface();
            string baseClassName = newModelPane.GetParentClass();
            CatNewClassPane.Exposition expo = newModelPane.GetExposition();

            // Each extension type fixes the implementation kind, base class and source: a cached
            // extension takes the interface from the dialog, or CATNull when none is given, and
            // only the non-extended case uses CATNull as source.
            switch (newModelPane.GetExtensionType())
            {
                case CatWizardObjMod.Extension.NotExtended:
                    dico.Add("IMPL_TYPE", "Implementation");
                    dico.Add("BASE_CLASS", "CATBaseUnknown");
                    dico.Add("IMPL_SRC", "CATNull");
                    break;

                case CatWizardObjMod.Extension.CachedExtension:
                    dico.Add("IMPL_TYPE", "CacheExtension");
                    dico.Add("BASE_CLASS", string.IsNullOrEmpty(baseClassAdapter) ? "CATNull" : baseClassAdapter);
                    dico.Add("IMPL_SRC", newModelPane.GetAssociatedFeature());
                    break;

                case CatWizardObjMod.Extension.CodeExtension:
                    dico.Add("IMPL_TYPE", "CodeExtension");
                    dico.Add("BASE_CLASS", "CATBaseUnknown");
                    dico.Add("IMPL_SRC", newModelPane.GetAssociatedFeature());
                    break;

                case CatWizardObjMod.Extension.DataExtension:
                    dico.Add("IMPL_TYPE", "DataExtension");
                    dico.Add("BASE_CLASS", "CATNull");
                    dico.Add("IMPL_SRC", newModelPane.GetAssociatedFeature());
                    break;

                case CatWizardObjMod.Extension.TransientExtension:
                    dico.Add("IMPL_TYPE", "TransientExtension");
                    dico.Add("BASE_CLASS", "CATNull");
                    dico.Add("IMPL_SRC", newModelPane.GetAssociatedFeature());
                    break;
            }

            if (prjName == null)
            {
                return;
            }

            // With version V, "D:\ws\Fw\ToolsData\V\" becomes "D:\ws\Fw\", the root for the shared
            // interface folders.
            string toolsDataPath = localDir.Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");

            string moduleDirPath = Path.Combine(toolsDataPath, prjName);
            var filelist = "";
            switch (expo)
            {
                case CatNewClassPane.Exposition.LocalExposition:
                    // Found in the <proj>/LocalInterfaces directory
                    filelist = Path.Combine(moduleDirPath, "LocalInterfaces");
                    break;
                case CatNewClassPane.Exposition.PrivateExposition:
                    // Found in the Workspace/PrivateInterfaces directory
                    filelist = Path.Combine(toolsDataPath, "PrivateInterfaces");
                    break;
                case CatNewClassPane.Exposition.ProtectedExposition:
                    // Found in the Workspace/ProtectedInterfaces directory
                    filelist = Path.Combine(toolsDataPath, "ProtectedInterfaces");
                    break;
                case CatNewClassPane.Exposition.PublicExposition:
                    // Found in the Workspace/PublicInterfaces directory
                    filelist = Path.Combine(toolsDataPath, "PublicInterfaces");
                    break;
            }
            if (expo != CatNewClassPane.Exposition.LocalExposition)
            {
                dico.Add("EXPORT_NEEDED", "aaa");
            }
            dico.Add("HEADER_PATH", filelist);
            dico.Add("MODULE_NAME", Path.GetFileNameWithoutExtension(prjName));
            dico.Add("MODULE_PATH", moduleDirPath);
            // BASE_NAME is added only when a parent class was given.
            if (baseClassName.Length > 0)
            {
                dico.Add("BASE_NAME", baseClassName);
            }

            if (contextParams.Length > 5)
            {
                dico.Add("prjname", cp.ProjectName);
                dico.Add("PROJECT_NAME", cp.ItemName);
                dico.Add("prjpath", cp.LocalDirectory);
                dico.Add("templatepath", cp.InstallationDirectory);

                using (RegistryKey windowsNtSingletonKey = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion"))
                if (windowsNtSingletonKey != null)
                {
                    string companyName = CATSCMBase.Properties.Settings.Default.companyName;
                    dico.Add("company", companyName);
                }
            }

            // Entries are parsed as in the adapter wizard: split at the last '=', trimmed, last
            // value character dropped, and skipped when '=' is at position 0; a duplicate key
            // makes Add throw.
            foreach (var extra in customParams)
            {
                var key = (string)extra;
                int pos = key.LastIndexOf("=", System.StringComparison.Ordinal);
                string skey = key.Substring(0, pos).Trim();
                string sval = key.Substring(pos + 1).Trim();
                if (sval.Length > 0)
                {
                    sval = sval.Substring(0, sval.Length - 1);
                }
                if (pos > 0)
                {
                    dico.Add(skey, sval);
                }
            }



            List<string> tabInterface = newModelPane.GetInterfaces();


            if (tabInterface != null)
            {
                int itfNum = 0;
                foreach (var sItf in tabInterface)
                {
                    // Interfaces are numbered in list order, e.g. two interfaces give NewItf0 and
                    // NewItf1.
                    dico.Add("NewItf" + Convert.ToString(itfNum++), sItf);
                }
            }

            // Replace tags with their real value, in the source and the src CNext/Model interface.
            //
            var modifyOmEngine = new CATOMInfEngine(dico);
            modifyOmEngine.Execute();

            var frameworkDir = cp.LocalDirectory;
            if (frameworkDir != null && frameworkDir.Contains("ToolsData"))
            {
                // This removal has no leading backslash, so the trailing separator stays, e.g.
                // "D:\ws\Fw\ToolsData\V\" gives "D:\ws\Fw\\".
                frameworkDir = frameworkDir.Replace("ToolsData\\" + CatToolServices.VisualVersion, "");
            }

            if (tabInterface != null && frameworkDir != null && tabInterface.Count > 0)
            {
                // patch management
                var directoryInfo = new DirectoryInfo(frameworkDir);
                string frameworkName = directoryInfo.Name;
                // Plain concatenation relies on frameworkDir ending with a separator.
                var file = frameworkDir +
                    string.Format("CNext{0}code{0}dictionary", System.IO.Path.DirectorySeparatorChar);
                if (!Directory.Exists(file))
                {
                    Directory.CreateDirectory(file);
                }

                // The file is named after the framework folder, e.g. "Fw.dic", or "Fw.dico" when
                // the license is not internal.
                file += string.Format("{0}{1}.dic", System.IO.Path.DirectorySeparatorChar, frameworkName);
                if (!CatLicenseManager.IsInternal())
                {
                    file += "o";
                }

                // A read-only dictionary file is made writable after telling the user, so the
                // append below can open it.
                if (File.Exists(file))
                {
                    bool isReadOnly = (File.GetAttributes(file) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly;
                    if (isReadOnly)
                    {
                        MessageBox.Show(string.Format(CATNewPackage_nls.ItemWasSetToReadWriteMode, file));
                        File.SetAttributes(file, System.IO.FileAttributes.Normal);
                    }
                }

                // Opened in append mode, so earlier entries are kept and the file is created if
                // absent.
                using (var itlibFile = new StreamWriter(file, true))
                {
                    var assFeature = newModelPane.GetAssociatedFeature();
                    // With no associated feature, the item name stored as PROJECT_NAME names the
                    // entries.
                    if (assFeature.Length < 1)
                        assFeature = dico["PROJECT_NAME"];
                    foreach (var sItf in tabInterface)
                    {
                        // The text after the last '-' is kept, e.g. "X-CATIFoo" gives "CATIFoo"
                        // and the line "MyFeat CATIFoo libMyModule"; an entry without '-' is used
                        // whole.
                        var toks = sItf.Substring(sItf.LastIndexOf('-') + 1);
                        itlibFile.WriteLine(assFeature +" "+ toks + " lib" + dico["MODULE_NAME"]);
                    }

                    // A line holding a single space ends each batch of entries.
                    itlibFile.WriteLine(" ");
                    itlibFile.Flush();
                }

                // Open the dictionary file.
                CatNavig.OpenDoc(file);
            }

            retval = wizardResult.wizardResultSuccess;
        }

        #endregion Execute

        #endregion IDTWizard Members

    }

    #endregion class CatObjModWizard
}
