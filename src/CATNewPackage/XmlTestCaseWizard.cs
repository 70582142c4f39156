/*
 * Creates an XML test case in a test framework project. It refuses projects whose name does not
 * end in ".tst", and names already taken under FunctionTests\TestCases. It then runs InfFileEngine
 * with the framework path, the item name and template name XmlTestCase, and opens the expected
 * .xml file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATNewBase;
using EnvDTE;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSViewBase;
using Microsoft.Win32;
using Path = System.IO.Path;

namespace QuavaNex.VisualStudio.CATNewPackage
{
  [Guid("69A48A26-A7B3-41ee-BAB6-60E2136F8A2B")]
  public class XmlTestCaseWizard : EnvDTE.IDTWizard
  {
    #region IDTWizard Members

    public void Execute(object application, IntPtr hwndOwner,
                        ref object[] contextParams, ref object[] customParams,
                        ref wizardResult retval)
    {
      if (contextParams == null) throw new ArgumentNullException("contextParams");

      var memContext = new CatContextParams(contextParams);

      string sModuleProjectName = memContext.ProjectName;
      string sClassName = memContext.ItemName;
      // On this return retval is not assigned, so it keeps whatever value the caller passed in.
      if (!sModuleProjectName.EndsWith(".tst", StringComparison.Ordinal))
      {
        System.Windows.Forms.MessageBox.Show(
            CATNewPackage_nls.PleaseSelectATestFrameworkToCreateATestCas);
        return;
      }

      string sLocalWizardDirPath = memContext.LocalDirectory;
      if (sLocalWizardDirPath != null)
      {
        // Removes "\ToolsData\<VisualVersion>". The project name is then appended without a
        // separator, so the stripped path has to end with one.
        string sModuleNotToolsDataPath =
            sLocalWizardDirPath.Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");

        string sCATTestFramework = sModuleNotToolsDataPath + sModuleProjectName;
        string sTestCaseFilePath = sCATTestFramework + "\\FunctionTests\\TestCases\\" +
                                   sClassName + ".xml";

        // An existing file stops the wizard before anything is generated.
        if (File.Exists(sTestCaseFilePath))
        {
          System.Windows.Forms.MessageBox.Show(
              CATNewPackage_nls.ATestCaseWithTheSameNameAlreadyExists);
          return;
        }

        var dicoParamForInf = new Dictionary<string, string>
                                  {
                                      {"FW_PATH", sCATTestFramework},
                                      {"PROJECT_NAME", Path.GetFileName(sClassName)},
                                      {"NAME", "XmlTestCase"},
                                      {"prjpath", sLocalWizardDirPath},
                                      {"ODT_EXECUTABLE", "CNEXT"}
                                  };

        // The company key is added only when this registry key can be opened.
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion"))
        if (key != null)
        {
          string sCompanyName = CATSCMBase.Properties.Settings.Default.companyName;
          dicoParamForInf.Add("company", sCompanyName);
        }

        var dynEngine = new InfFileEngine(dicoParamForInf);
        dynEngine.Execute();

        CatNavig.OpenDoc(sTestCaseFilePath);
      }

      // Also reached when the local directory is null, in which case nothing has been generated.
      retval = wizardResult.wizardResultSuccess;
    }
    #endregion
  }
}
