/*
 * Runs a New Interface wizard. It shows a dialog pane, then builds a key/value dictionary from the
 * chosen exposition, parent class and options plus the wizard's context and custom parameters, and
 * passes it to CatItfInfEngine. It then registers the result in one of two ways: without IDL it
 * appends the generated UUID to the module's .iid dictionary file; with IDL it inserts an #include
 * into the single .tplib file of a sibling *TypeLib.m folder. A read-only file first gets a
 * reserve request through the SCM event manager and is then made writable. retval starts as
 * failure and becomes success only on the last line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATWSDialog.New;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;

namespace QuavaNex.VisualStudio.CATNewPackage
{
  [Guid("78278274-1EE1-4D75-B64E-83f11a993ec1")]
  public class NewItfCreateWizard : EnvDTE.IDTWizard
  {
    #region IDTWizard Members

    /// <summary>
    /// Results: failure when the local directory is missing or not under ToolsData, back-out when
    /// the project is not a module, cancel when the dialog is dismissed, and success otherwise.
    /// Success also covers the IDL branch when it finds no single type library.
    /// </summary>
    public void Execute(object application, IntPtr hwndOwner,
                        ref object[] contextParams, ref object[] customParams,
                        ref wizardResult retval)
    {
      if (customParams == null)
        throw new ArgumentNullException("customParams");

      var memContext = new CatContextParams(contextParams);

      // DataContext initialization
      var wizardDlg = new XamlWizardDlg() { Title = "3DS - New Interface" };
      var model = new NewInterfacePaneModel() { classname = memContext.ItemName };
      var view = new XamlNewItfPane(model);
      wizardDlg.AddWizardPage(new WizardPage { view = view, model = model });

      wizardDlg.StartDialog();
      // Set before the first early return so that the return reports failure.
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

      // Both a null result and a false result are treated as cancel.
      var bDialogContinuation = wizardDlg.ShowDialog();
      if (bDialogContinuation == null || !bDialogContinuation.Value)
      {
        //We cancel
        retval = wizardResult.wizardResultCancel;
        return;
      }

      var dicoParamForInf = new Dictionary<string, string>();

      var sParentClass = model.ParentClass;

      var exposition = model.ClassExposition;

      // Removes the "\ToolsData\<VisualVersion>" segment to get the workspace directory. For
      // example, with VisualVersion "X", "C:\ws\ToolsData\X\" becomes "C:\ws\".
      var sModuleNotToolsDataPath = sLocalWizardDirPath.Replace("\\ToolsData\\"+
          CatToolServices.VisualVersion, "");

      var sModulePath = Path.Combine(sModuleNotToolsDataPath, sModuleProjectName);

	  var sInterfLibSubDirGeneral = "";
        
      // Local headers go inside the module directory, and the other three go into a folder beside
      // it at workspace level. TSRC_OUT follows the same choice. An exposition outside these four
      // cases leaves HEADER_PATH empty and adds no TSRC_OUT key.
      switch (exposition)
      {
        case NewClassPaneModel.Exposition.Local:
          sInterfLibSubDirGeneral = Path.Combine(sModulePath, "LocalInterfaces");
          dicoParamForInf.Add("TSRC_OUT", "");
          break;
        case NewClassPaneModel.Exposition.Private:
          sInterfLibSubDirGeneral = Path.Combine(sModuleNotToolsDataPath, "PrivateInterfaces");
          dicoParamForInf.Add("TSRC_OUT", "private");
          break;
        case NewClassPaneModel.Exposition.Protected:
          sInterfLibSubDirGeneral = Path.Combine(sModuleNotToolsDataPath, "ProtectedInterfaces");
          dicoParamForInf.Add("TSRC_OUT", "protected");
          break;
        case NewClassPaneModel.Exposition.Public:
          sInterfLibSubDirGeneral = Path.Combine(sModuleNotToolsDataPath, "PublicInterfaces");
          dicoParamForInf.Add("TSRC_OUT", "public");
          break;
      }

      if (exposition != NewClassPaneModel.Exposition.Local)
        dicoParamForInf.Add("EXPORT_NEEDED", "aaa");

      dicoParamForInf.Add("HEADER_PATH", sInterfLibSubDirGeneral);
      // For example, project "Mod.m" gives "Mod".
      dicoParamForInf.Add("MODULE_NAME", Path.GetFileNameWithoutExtension(sModuleProjectName));
      dicoParamForInf.Add("MODULE_PATH", sModulePath);

      if (sParentClass != null && sParentClass.Length > 0)
        dicoParamForInf.Add("BASE_NAME", sParentClass);

      if (model.WithHandler)
        dicoParamForInf.Add("HANDLER", "aaa");

      // Only with more than five context parameters are these keys added. The .iid write further
      // down reads PROJECT_NAME through the indexer, so it depends on this branch having run.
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
        // The line is split at its last '='. For example, "KEY = abc;" gives tag "KEY" and value
        // "abc;", and the step below trims it to "abc". Dictionary.Add throws if a tag repeats a
        // key that is already present.
        var iIndex = sLine.LastIndexOf("=", StringComparison.Ordinal);
        if (iIndex < 0) continue;

        var sTag = sLine.Substring(0, iIndex).Trim();
        var sTagValue = sLine.Substring(iIndex + 1).Trim();
        // Drops the last character of the value, whatever that character is.
        if (sTagValue.Length > 0)
          sTagValue = sTagValue.Substring(0, sTagValue.Length - 1);

        // With IDL chosen, the NAME value is replaced before it is passed to the engine.
        if (sTag == "NAME" && model.WithIDL)
          sTagValue = "CATInterfaceIDL";

        // A line that starts with '=' has an empty tag and is skipped.
        if (iIndex > 0)
          dicoParamForInf.Add(sTag, sTagValue);
      }

      // GetUuid is read only after Execute has run.
      var infEngine = new CatItfInfEngine(dicoParamForInf);
      infEngine.Execute();

      if (!model.WithIDL)
      {
        var generatedUuid = infEngine.GetUuid();

        var sInterfDic = memContext.LocalDirectory;
        if (sInterfDic.Contains("ToolsData"))
          sInterfDic = sInterfDic.Replace("\\ToolsData\\"+CatToolServices.VisualVersion, "");

        //Get module name
        var directory = new DirectoryInfo(sInterfDic);
        var sModuleName = directory.Name;

        // The subfolder is appended without a separator, so sInterfDic must already end with one.
        // The .iid file is named after the last folder of that path.
        sInterfDic = sInterfDic + string.Format(@"CNext{0}code{0}dictionary", Path.DirectorySeparatorChar);

        if (!Directory.Exists(sInterfDic))
          Directory.CreateDirectory(sInterfDic);

        sInterfDic = sInterfDic + string.Format(@"{0}{1}.iid", Path.DirectorySeparatorChar, sModuleName);

        if (File.Exists(sInterfDic))
        {
          // The reserve request is sent before the read-only flag is cleared, so the StreamWriter
          // can open the file.
          if ((File.GetAttributes(sInterfDic) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
          {
            var filePEArgs = new ScmActionEventArgs("", AdlCommands.me_ScmReserveCommand,
                                                    sInterfDic, 0);
            ScmEventManager.Instance().SendRequestEvent(filePEArgs);
            File.SetAttributes(sInterfDic, FileAttributes.Normal);
          }
        }

        // Opened in append mode, so earlier entries stay and each run adds a "{uuid} name" line
        // followed by a spacer line.
        using (var sw = new StreamWriter(sInterfDic, true))
        {
          sw.WriteLine("{" + generatedUuid + "} " + dicoParamForInf["PROJECT_NAME"]);
          sw.WriteLine(" ");
          sw.Flush();
        }

        CatNavig.OpenDoc(sInterfDic);
      }
      else
      {
        // Looks in the folder that contains the module. A change happens only when there is
        // exactly one *TypeLib.m folder and exactly one .tplib in its src folder; otherwise
        // nothing is written.
        var sIDLdirectory = Directory.GetParent(sModulePath);
        var dirsTypeLib = sIDLdirectory.GetDirectories("*TypeLib.m", SearchOption.TopDirectoryOnly);
        if (dirsTypeLib.Length == 1)
        {
          var files = Directory.GetFiles(Path.Combine(dirsTypeLib[0].FullName, "src"), "*.tplib");
          if (files.Length == 1)
          {
            if (File.Exists(files[0]))
            {
              if ((File.GetAttributes(files[0]) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
              {
                var filePEArgs = new ScmActionEventArgs("", AdlCommands.me_ScmReserveCommand, files[0], 0);
                ScmEventManager.Instance().SendRequestEvent(filePEArgs);
                File.SetAttributes(files[0], FileAttributes.Normal);
              }
            }

            // Copies every line to a ".new" file and adds an #include right after each line
            // containing the marker. For example, item "IFoo" with no extension becomes
            // "IFoo.idl".
            using (var sw = new StreamWriter(files[0] + ".new")) // writing the new file
            {
              using (var sr = new StreamReader(files[0])) // reading the old file
              {
                while (!sr.EndOfStream)
                {
                  var sLine = sr.ReadLine();

                  sw.WriteLine(sLine);

                  if (sLine != null && sLine.Contains("ADD CODE HERE"))
                  {
                    var sName = memContext.ItemName;
                    //Add idl by default
                    if (String.IsNullOrEmpty(Path.GetExtension(sName)))
                      sName += ".idl";
                    sw.WriteLine("#include \"" + sName + "\"");
                  }
                }
              }
            }

            // Both streams are closed by this point. The new file then takes the original's place,
            // and the previous content is kept as ".bak".
            File.Replace(files[0] + ".new", files[0], files[0] + ".bak");
          }
        }
      }

      retval = wizardResult.wizardResultSuccess;
    }
    #endregion
  }
}
