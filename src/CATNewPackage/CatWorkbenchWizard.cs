/*
 * Runs the new-workbench wizard. It reads the item name from the context, requires the project to
 * sit under a ToolsData folder of a framework, shows a one-page dialog, and then fills the shared
 * dico map to drive code generation and to write CNext dictionary and resource files. The map is
 * changed in place between generator calls, so each engine run sees only the keys set at that
 * moment. The runs go in this order: the module, the factory interface, the add-in interface, then
 * the workbench itself. Each interface run also appends its UUID to the framework's .iid file.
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
using EnvDTE;
using Microsoft.Win32;


namespace QuavaNex.VisualStudio.CATNewPackage
{
     /// <summary>
     /// The fixed GUID is the class's COM identity, through which the IDTWizard is created, so it
     /// must stay stable.
     /// </summary>
     [System.Runtime.InteropServices.Guid("549C33E3-04F8-4436-A37F-FED5F4DD3B3C")]
    public class CatWorkbenchWizard : IDTWizard
    {
         /// <summary>
         /// Parameter map shared by Execute and the protected helpers. Each helper hands the whole
         /// map to its engine, so the keys present at call time decide what is generated. As an
         /// instance field, it keeps its contents across calls on the same object.
         /// </summary>
         private Dictionary<string, string> dico = new Dictionary<string, string>();
         #region Execute

         /// <summary>
         /// Explicit IDTWizard implementation, reachable only through the interface. retval ends as
         /// back-out, cancel or success depending on where the method stops. Exceptions from file
         /// or generator work propagate to the caller.
         /// </summary>
         void IDTWizard.Execute (object Application, IntPtr hwndOwner, ref object[] contextParams, ref object[] customParams, ref wizardResult retval)
         {
             if (null == customParams)
                 throw new System.ArgumentNullException ("customParams");



             CatContextParams contextParamsConst = new CatContextParams (contextParams);
             Cursor.Current = Cursors.WaitCursor;
             XamlWizardDlg wizarddlg = new XamlWizardDlg ();
             wizarddlg.Title = "FENDELOR - New Workbench";
             NewWorkbenchPaneModel model = new NewWorkbenchPaneModel ();
             model.WorkbenchName = contextParamsConst.ItemName;
             XamlNewWorkbenchPane view = new XamlNewWorkbenchPane (model);
             wizarddlg.AddWizardPage (new WizardPage { view = view, model = model });
             Cursor.Current = Cursors.Default;
             wizarddlg.StartDialog ();
             // Back-out is the default, so every early return below reports it.
             retval = wizardResult.wizardResultBackOut;

             string prjdir = Path.Combine (contextParamsConst.LocalDirectory, contextParamsConst.ProjectName);
             if (null == prjdir)
                 return;
             if (!prjdir.Contains ("ToolsData"))
                 return;
             // Removes the \ToolsData\<VisualVersion> segment to get the framework path, e.g.
             // C:\ws\Fw\ToolsData\<ver>\Prj becomes C:\ws\Fw\Prj. If that exact segment is absent,
             // the path is left unchanged.
             string prjpath = prjdir.Replace ("\\ToolsData\\" + CatToolServices.VisualVersion, "");

             // The dialog is shown only after prjpath passes the framework check.
             var valid = CATWSViewBase.Model.CatFramework.IsAFramework (prjpath);
             if (!valid)
             {
                 System.Windows.MessageBox.Show ("Sorry, the selected project if not a Framework.", "FENDELOR - New CATIA V5 Workbench", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                 retval = wizardResult.wizardResultBackOut;
                 return;
             }

             var res = wizarddlg.ShowDialog ();

             // A dialog closed with no result (null) is treated like false and cancels.
             if (!res.HasValue || !res.Value)
             {
                 retval = wizardResult.wizardResultCancel;
                 return;
             }

             // Base keys for the generators. The .fact and .dico header lines below read
             // "company", so they rely on it being set here, which needs the registry key to open.
             if (contextParams.Length > 5)
             {
                 dico ["prjname"] = contextParamsConst.ProjectName;
                 dico ["PROJECT_NAME"] = model.WorkbenchName;
                 dico ["prjpath"] = prjpath;
                 dico ["templatepath"] = contextParamsConst.InstallationDirectory;
                 var localKey = Registry.LocalMachine;
                 using (var key = localKey.OpenSubKey (@"Software\Microsoft\Windows NT\CurrentVersion"))
                 if (null != key)
                 {
                     var company = CATSCMBase.Properties.Settings.Default.companyName;
                     dico ["company"] = company;
                 }
             }

             // Each entry is split at its last '=' and the trimmed value loses its final
             // character, so "KEY = abc;" yields KEY -> "abc". Entries with '=' at position 0 are
             // skipped. Add throws ArgumentException when the name is already in the map.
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


             dico ["WORKBENCH_NAME"] = model.WorkbenchName;
             dico ["WORKSHOP_NAME"] = model.AssociatedWorkshop.feature;
             dico ["CLASS_PREFIX"] = model.ClassPrefix;
             dico ["WORKSHOP_ALIAS"] = "";

             // HEADER

             dico ["NAME"] = "CATModule";
             dico ["PROJECT_NAME"] = dico ["WORKBENCH_NAME"];
             dico ["MODULE_TYPE"] = "SHARED LIBRARY";
             dico ["HEADER_PATH"] = "ProtectedInterfaces";
             // For workshop feature WsX this gives "  CATApplicationFrame CATObjectModelerBase
             // WsX".
             dico ["MORE_LINKS"] = "  CATApplicationFrame CATObjectModelerBase " + dico ["WORKSHOP_NAME"];

             // Build levels are compared as strings in ordinal order, which matches numeric order
             // for equal-length digit strings. "641800000" starts with 6 and sorts before
             // "641900000", so BEFORE419 is set; "502600000" against "502700000" sets it likewise.
             // Any other value does not set the key here.
             var mkbuild = CatToolServices.Instance.GetEnvValue("mkmkbuild");
             if (!string.IsNullOrEmpty(mkbuild))
                 {
                   if (mkbuild.StartsWith("6") && (String.Compare(mkbuild,"641900000", StringComparison.Ordinal) < 0))
                     dico["BEFORE419"] = "1";
                   if (mkbuild.StartsWith("5") && (String.Compare(mkbuild,"502700000", StringComparison.Ordinal) < 0))
                     dico["BEFORE419"] = "1";
                 }
               // Generates the module. The result is not checked, so a failing run does not stop
               // the steps below.
               ExecuteInfFile();

             // Module_interface
             var modname = model.WorkbenchName + ".m";
             // Module folder is <framework>\<WorkbenchName>.m, e.g. C:\ws\Fw\MyWb.m.
             var modpath = Path.Combine (prjpath, modname);

             // Factory interface pass. With prefix Abc and workbench MyWb, PROJECT_NAME becomes
             // AbcIMyWbFactory. EXPORT_NEEDED is removed because the map still carries earlier
             // keys and this interface goes to the module's LocalInterfaces.
             dico ["PROJECT_NAME"] = dico ["CLASS_PREFIX"] + "I" + dico ["WORKBENCH_NAME"] + "Factory";
             dico ["NAME"] = "CATInterfaceCPP";
             dico ["TSRC_OUT"] = "";
             if (dico.ContainsKey ("EXPORT_NEEDED"))
                 dico.Remove ("EXPORT_NEEDED");
             dico ["HEADER_PATH"] = Path.Combine (modpath, "LocalInterfaces");
             dico ["MODULE_NAME"] = dico ["WORKBENCH_NAME"];
             dico ["MODULE_PATH"] = modpath;
             dico ["BASE_NAME"] = "CATIGenericFactory";
             ExecuteItfInfFile ();

             // CNEXT

             var cnextdir = Path.Combine (prjpath, "CNext");
             // ExecuteItfInfFile has already built this same CNext\code\dictionary tree from
             // dico["prjpath"], which holds the same path.
             if (!Directory.Exists (cnextdir))
                 Directory.CreateDirectory (cnextdir);

             var codedir = Path.Combine (cnextdir, "code");
             if (!Directory.Exists (codedir))
                 Directory.CreateDirectory (codedir);

             var dictdir = Path.Combine (codedir, "dictionary");
             if (!Directory.Exists (dictdir))
                 Directory.CreateDirectory (dictdir);

             // An existing .fact file is appended to; otherwise it is created with a header.
             // Either way it gains the line "AbcMyWb AbcIMyWbFactory".
             var factFileName = Path.Combine (dictdir, dico ["WORKBENCH_NAME"] + ".fact");
             if (File.Exists (factFileName))
             {
                 using (StreamWriter writer = new StreamWriter (factFileName, true))
                     writer.WriteLine (dico ["CLASS_PREFIX"] + dico ["WORKBENCH_NAME"] + " " + dico ["CLASS_PREFIX"] + "I" +
                                       dico ["WORKBENCH_NAME"] + "Factory");
             }
             else
             {
                 using (StreamWriter writer = new StreamWriter (factFileName))
                 {
                     writer.WriteLine ("# COPYRIGHT " + dico ["company"] + " " + DateTime.Now.Year);
                     writer.WriteLine ("#======================================================================");
                     writer.WriteLine ("# Factory declaration " + dico ["WORKSHOP_NAME"] + ".fact");
                     writer.WriteLine ("# This is a necessary factory declarations for a workshop");
                     writer.WriteLine ("#======================================================================");
                     writer.WriteLine (dico ["CLASS_PREFIX"] + dico ["WORKBENCH_NAME"] + " " + dico ["CLASS_PREFIX"] + "I" + dico ["WORKBENCH_NAME"] + "Factory");
                 }

             }

             var dicoFileName = Path.Combine (dictdir, contextParamsConst.ProjectName + ".dico");
             if (!File.Exists (dicoFileName))
             {
                 using (StreamWriter writer = new StreamWriter (dicoFileName))
                 {
                     writer.WriteLine ("# COPYRIGHT " + dico ["company"] + " " + DateTime.Now.Year);
                     writer.WriteLine ("#======================================================================");
                     writer.WriteLine ("CATApplicationFrame " + dico ["CLASS_PREFIX"] + "I" + dico ["WORKBENCH_NAME"] + "Factory\tlib" +
                                       dico ["WORKBENCH_NAME"]);
                     writer.WriteLine (dico ["CLASS_PREFIX"] + dico ["WORKBENCH_NAME"] + " CATIWorkbench\tlib" +
                                       dico ["WORKBENCH_NAME"]);
                     writer.WriteLine (dico ["CLASS_PREFIX"] + dico ["WORKBENCH_NAME"] + " " + model.AssociatedWorkshop.Interface + " lib" +
                                       dico ["WORKBENCH_NAME"]);
                 }
             }
             else
             {
                 using (StreamWriter writer = new StreamWriter (dicoFileName, true))
                 {
                     writer.WriteLine ("CATApplicationFrame " + dico ["CLASS_PREFIX"] + "I" + dico ["WORKBENCH_NAME"] + "Factory\tlib" +
                                       dico ["WORKBENCH_NAME"]);
                     writer.WriteLine (dico ["CLASS_PREFIX"] + dico ["WORKBENCH_NAME"] + " CATIWorkbench\tlib" +
                                       dico ["WORKBENCH_NAME"]);
                     writer.WriteLine (dico ["CLASS_PREFIX"] + dico ["WORKBENCH_NAME"] + " " + model.AssociatedWorkshop.Interface + " lib" +
                                       dico ["WORKBENCH_NAME"]);
                 }

             }

             var resDir = Path.Combine (cnextdir, "resources");
             if (!Directory.Exists (resDir))
                 Directory.CreateDirectory (resDir);

             var msgDir = Path.Combine (resDir, "msgcatalog");
             if (!Directory.Exists (msgDir))
                 Directory.CreateDirectory (msgDir);


             // These NLS and resource files are written without append, so existing files with the
             // same names are replaced. The .CATRsc name has no prefix, while the key inside it
             // does.
             var fileName = Path.Combine (msgDir, dico ["CLASS_PREFIX"] + dico ["WORKBENCH_NAME"] + "Header.CATNls");
             using (StreamWriter writer = new StreamWriter (fileName))
                 writer.WriteLine ("//");
             fileName = Path.Combine (msgDir, dico ["CLASS_PREFIX"] + dico ["WORKBENCH_NAME"] + ".CATNls");
             using (StreamWriter writer = new StreamWriter (fileName))
                 writer.WriteLine (dico ["CLASS_PREFIX"] + dico ["WORKBENCH_NAME"] + ".Title      = \"" + dico ["CLASS_PREFIX"] + dico ["WORKBENCH_NAME"] + " title\" ;");

             fileName = Path.Combine (msgDir, dico ["WORKBENCH_NAME"] + ".CATRsc");
             using (StreamWriter writer = new StreamWriter (fileName))
             {
                 writer.WriteLine ("// Category of the workbench");
                 writer.WriteLine (dico ["CLASS_PREFIX"] + dico ["WORKBENCH_NAME"] + @".Category = ""Infrastructure"";");
             }
             fileName = Path.Combine (msgDir, dico ["CLASS_PREFIX"] + dico ["WORKBENCH_NAME"] + "Header.CATRsc");
             using (StreamWriter writer = new StreamWriter (fileName))
                 writer.WriteLine ("   ");

             // Add-in interface pass: AbcIMyWbAddin is protected and carries EXPORT_NEEDED. Its
             // UUID is appended to the .iid file like the factory's.
             dico ["PROJECT_NAME"] = dico ["CLASS_PREFIX"] + "I" + dico ["WORKBENCH_NAME"] + "Addin";
             dico ["TSRC_OUT"] = "protected";
             dico ["HEADER_PATH"] = "ProtectedInterfaces";
             dico ["EXPORT_NEEDED"] = "aaa";
             dico ["BASE_NAME"] = "CATIWorkbenchAddin";
             dico ["ITF_FILE_NAME"] = "CATInterfaceCPP";
             ExecuteItfInfFile ();

             // Final pass runs with NAME set to CATWorkbench and WORKOBJ_NAME set to the workbench
             // name.
             dico ["WORKOBJ_NAME"] = dico ["WORKBENCH_NAME"];
             dico ["NAME"] = "CATWorkbench";
             ExecuteInfFile ();

             retval = wizardResult.wizardResultSuccess;
         }
         #endregion

         #region private

         /// <summary>
         /// Runs the interface engine over the map and returns false on a nonzero result, writing
         /// nothing. Otherwise it appends "{uuid} PROJECT_NAME" and a blank line to
         /// CNext\code\dictionary\&lt;last segment of prjpath&gt;.iid, then opens that file. A
         /// read-only .iid is first reset to Normal attributes so StreamWriter can open it.
         /// </summary>
         protected virtual bool ExecuteItfInfFile ()
         {
           CatItfInfEngine ie = new CatItfInfEngine (dico);
             var res = ie.Execute ();
             if (0 != res)
             return false;

             string uuidstr = ie.GetUuid ();
             var cnextprjpath = Path.Combine (dico ["prjpath"], "CNext");
             if (!Directory.Exists (cnextprjpath))
                 Directory.CreateDirectory (cnextprjpath);
             var codedir = Path.Combine (cnextprjpath, "code");
             if (!Directory.Exists (codedir))
                 Directory.CreateDirectory (codedir);
             var dictdir = Path.Combine (codedir, "dictionary");
             if (!Directory.Exists (dictdir))
                 Directory.CreateDirectory (dictdir);

             var iidfilename = Path.Combine (dictdir, Path.GetFileNameWithoutExtension (dico ["prjpath"]) + ".iid");
             if (File.Exists (iidfilename))
             {
                 if ((File.GetAttributes (iidfilename) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                     File.SetAttributes (iidfilename, FileAttributes.Normal);
             }

             using (StreamWriter writer = new StreamWriter (iidfilename, true))
             {
                 writer.WriteLine ("{" + uuidstr + "} " + dico ["PROJECT_NAME"]);
                 writer.WriteLine (" ");
                 writer.Flush ();
             }
             CATWSViewBase.CatNavig.OpenDoc (iidfilename);
             return true;
         }

         /// <summary>
         /// True only when the object-model engine returns 0.
         /// </summary>
         protected virtual bool ExecuteOMInfFile ()
         {
             CATOMInfEngine oe = new CATOMInfEngine (dico);
             var res = oe.Execute ();
             return (0 == res);
         }


         /// <summary>
         /// True only when the engine returns 0; Execute ignores this value.
         /// </summary>
         protected virtual bool ExecuteInfFile ()
         {
             InfFileEngine ie = new InfFileEngine (dico);
             var res = ie.Execute ();
             return (0 == res);
         }
         #endregion
    }

}
