/*
 * Runs an add-item wizard that creates a test case inside a project whose name ends in ".tst".
 * Unless the license check reports internal use, it first refuses some build levels. It then shows
 * a single-page dialog backed by a NewTestCasePaneModel and derives the framework and test-case
 * paths from the project's local directory. It fills a placeholder dictionary from the dialog
 * model and hands it to InfFileEngine. Finally it opens the resulting .sh file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATSCMBase.Properties;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATWSDialog.New;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using EnvDTE;
using Microsoft.Win32;

using Button = System.Windows.Controls.Button;
using RadioButton = System.Windows.Controls.RadioButton;

namespace QuavaNex.VisualStudio.CATNewPackage
{
	/// <summary>
	/// The fixed GUID is this class's COM identifier; changing it detaches the wizard from anything
	/// that locates it by that value.
	/// </summary>
	[Guid("5EB5AF25-6599-44EF-B348-8D8A948D77CB")]
	public class CatTestCaseWizard : IDTWizard
	{
		public void Execute(object application, IntPtr hwndOwner, ref object[] contextParams, ref object[] customParams, ref wizardResult retval)
		{
			if (!CatLicenseManager.IsInternal())
			{
				string mkbuild = CatToolServices.Instance.GetEnvValue("mkmkbuild");
				// Both build checks are ordinal string comparisons, so the value is compared
				// character by character with the threshold string rather than as a number.
				if (mkbuild.StartsWith("6") && String.Compare(mkbuild, "621612344", System.StringComparison.Ordinal) >= 0)
				{
					MessageBox.Show(
						CATNewPackage_nls._Sorry__but_such_test_object_is_not_valid_for_this_level,
						CATNewPackage_nls._Add_new_Item,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand
                        );
					retval = wizardResult.wizardResultBackOut;
					return;
				}

				if (mkbuild.StartsWith("5") && String.Compare(mkbuild, "502600000", System.StringComparison.Ordinal) >= 0)
				{
					MessageBox.Show(
						CATNewPackage_nls._Sorry__but_such_test_object_is_not_valid_for_this_level,
						CATNewPackage_nls._Add_new_Item,
						MessageBoxButtons.OK,
						MessageBoxIcon.Hand
						);
					retval = wizardResult.wizardResultBackOut;
					return;
				}
			}

			// CatContextParams is built from the raw array, so a null array is rejected here
			// before any property is read.
			if (contextParams == null)
				throw new ArgumentNullException("contextParams");
			var wizardContext = new CatContextParams(contextParams);
			string projectName = wizardContext.ProjectName;
			var testName = wizardContext.ItemName;

			// verify if the user is in a right project
			if (!projectName.EndsWith(".tst", StringComparison.Ordinal))
			{
				MessageBox.Show(CATNewPackage_nls.PleaseSelectATestFrameworkToCreateATestCas);
				return;
			}

			// display the dialog box for the view
			var wizardDlg = new XamlWizardDlg { Title = "Vendor - New Test Case" };
            
            var newTestCasePaneModel = new NewTestCasePaneModel();
        	 
            var view = new XamlNewTestCasePane(newTestCasePaneModel);

			wizardDlg.AddWizardPage(new WizardPage(view, newTestCasePaneModel));
			wizardDlg.StartDialog();
            // BackOut is set before the dialog opens, so every later return except cancel and
            // success leaves this result.
            retval = wizardResult.wizardResultBackOut;

            // A null dialog result becomes false through GetValueOrDefault and is treated the same
            // as Cancel.
            if (wizardDlg.ShowDialog() .GetValueOrDefault() == false)
			{
				retval = wizardResult.wizardResultCancel;
				return;
			}

			// Builds all the file in the framework
			var modulePath = wizardContext.LocalDirectory;
			if (modulePath != null)
			{
				// projectName is appended without a separator, so the result relies on
				// workspacePath already ending in one.
				var workspacePath = modulePath.Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");
				var testFrameworkPath = workspacePath + projectName;
                var testCasePath = testFrameworkPath + "\\FunctionTests\\TestCases\\" + testName + ".sh";
                // An existing script with this name stops the wizard before anything is generated.
                if (System.IO.File.Exists(testCasePath))
				{
					MessageBox.Show(CATNewPackage_nls.ATestCaseWithTheSameNameAlreadyExists);
					return;
				}
				// Creates the file from the data in the Xaml page and the requested settings in the options

                var dico = new Dictionary<string, string>();
                // The model's excluded OS list is read here and only used to build the
                // SUPPORTED_OS value below.
                var excludedOss= newTestCasePaneModel.OSToExclude;
				dico.Add("FW_PATH", testFrameworkPath);
				dico.Add("PROJECT_NAME", System.IO.Path.GetFileName(testName));
				dico.Add("NAME", "CATTestCase");
				dico.Add("prjpath", modulePath);
				dico.Add("ODT_EXECUTABLE", newTestCasePaneModel.Executable);
                dico.Add("ODT_ENV", newTestCasePaneModel.Environment);
                dico.Add("IS_A_RECORD", newTestCasePaneModel.IsARecord?"SetOdtParam TYPE=RECORD":"");
                dico.Add("ENOVIA", newTestCasePaneModel.ENOVIAServer);
		

				// The registry key is only tested for existence; the company name itself comes
				// from application settings.
				using (var key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion"))
				if (key != null)
				{
					string sCompanyName = Settings.Default.companyName;
					dico.Add("company", sCompanyName);
				}

				// Set Supported OS related parameters
				string supportedOs = excludedOss.Aggregate("", (current, os) => current + "SetOdtParam Replay_" + os + "=NO\r\n");
				dico.Add("SUPPORTED_OS", supportedOs);

				var builder = new InfFileEngine(dico);
				builder.Execute();

                // Open the test case
                CatNavig.OpenDoc(testCasePath); 
				// Success is reported only when LocalDirectory was non-null.
				retval = wizardResult.wizardResultSuccess;
			}
		}
	}
}
