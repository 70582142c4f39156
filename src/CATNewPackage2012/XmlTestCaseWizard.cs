/*
 * Runs a Visual Studio wizard that creates an XML test case in a test framework project. It
 * derives the target file path from the local directory, the framework and the item name, and
 * refuses a file that already exists. Otherwise it passes a small fixed-shape dictionary to
 * InfFileEngine and opens the resulting file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using Microsoft.Win32;

using QuavaNex.VisualStudio.CATNewPackage;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATNewBase;

namespace QuavaNex.VisualStudio.CATNewPackage2012
{
	[System.Runtime.InteropServices.Guid("69A48A26-A7B3-41EE-BAB6-60E2136F8A2B")]
    public class XmlTestCaseWizard : EnvDTE.IDTWizard
    {
		public void Execute(Object application, IntPtr hwndOwner, ref Object[] contextParams,
			 ref Object[] customParams, ref EnvDTE.wizardResult retval)
		{
			if(contextParams == null)
				throw new ArgumentNullException(nameof(contextParams));
			CatContextParams contextPrms = new CatContextParams(contextParams);
			string prjName = contextPrms.ProjectName;
			string itemName = contextPrms.ItemName;
			//check if the test framework has been selected
			if (!prjName.EndsWith(".tst", StringComparison.Ordinal))
			{
				// Returns without setting retval, so the caller's value stays as it was.
				MessageBox.Show(CATNewPackage_nls.PleaseSelectATestFrameworkToCreateATestCas);
				return;
			}
			string localDirectory = contextPrms.LocalDirectory;
			if (localDirectory != null)
			{
				string remoteDir = localDirectory.Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");
				// Concatenated without a separator, so remoteDir must end in one: "C:\ws\" plus
				// "Fw.tst" gives "C:\ws\Fw.tst\FunctionTests\TestCases\<item>.xml".
				string tstFWDirectory = remoteDir + prjName;
				string tstCaseFile = tstFWDirectory + ("\\FunctionTests\\TestCases\\" + itemName) + ".xml";
				if (File.Exists(tstCaseFile))
				{
					MessageBox.Show(CATNewPackage_nls.ATestCaseWithTheSameNameAlreadyExists);
					return;
				}

				// NAME is fixed to XmlTestCase, and PROJECT_NAME takes only the file-name part of
				// the item.
				Dictionary<string, string> infDico = new Dictionary<string, string>
				{
					{"FW_PATH", tstFWDirectory},
					{"PROJECT_NAME", Path.GetFileName(itemName)},
					{"NAME", "XmlTestCase"},
					{"prjpath", localDirectory},
					{"ODT_EXECUTABLE", "CNEXT"}
				};

				using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion"))
				if (key != null)
				{
					String company = CATSCMBase.Properties.Settings.Default.companyName;
					infDico.Add("company", company);
				}

				InfFileEngine fileEngine = new InfFileEngine(infDico);
				fileEngine.Execute();
				CatNavig.OpenDoc(tstCaseFile);
			}
			// Success is reported even when the local directory is null and nothing was generated.
			retval = EnvDTE.wizardResult.wizardResultSuccess;
		}
    }
}
