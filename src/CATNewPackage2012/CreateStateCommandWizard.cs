/*
 * Runs a Visual Studio wizard that creates a state command in a module project. After the same
 * ToolsData, module and dialog checks as the interface wizard, it builds a key/value dictionary
 * from the command pane options, derived paths and custom parameters, and hands it to
 * InfFileEngine. It then edits the module's Imakefile.mk so that JS0FM is listed right after the
 * WIZARD_LINK_MODULES prefix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Microsoft.Win32;

using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATNewPackage;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSInterop;

namespace QuavaNex.VisualStudio.CATNewPackage2012
{
	[System.Runtime.InteropServices.Guid("A51E2022-E2B3-4EC5-BCDE-7DAD6A0D3A1B")]
    public class NewStateCommandCreateWizard : EnvDTE.IDTWizard
    {
		public void Execute(Object application, IntPtr hwndOwner, ref Object[] contextParams,
			 ref Object[] customParams, ref EnvDTE.wizardResult retval)
        {
			if(customParams == null)
				throw new ArgumentNullException(nameof(customParams));
			CatContextParams contextPrms = new CatContextParams(contextParams);
			CatWizardForm descForm = new CatWizardForm();
			CatNewCommandPane cmdPane = new CatNewCommandPane(contextPrms.ItemName);
			cmdPane.HelpIndex = "3DSStateCommand";
			descForm.AddTab(cmdPane);
			descForm.Text = cmdPane.TitleName;
			descForm.StartDialog();
			// Left at backed-out when the local directory has no ToolsData segment.
			retval = EnvDTE.wizardResult.wizardResultBackOut;
			string localDirectory = contextPrms.LocalDirectory;
			if (localDirectory == null || !localDirectory.Contains("ToolsData"))
				return;
			string prjName = contextPrms.ProjectName;
			if (!CatModule.IsAModule(prjName))
			{
				MessageBox.Show(CATNewPackage_nls.NotAModuleProject);
				retval = EnvDTE.wizardResult.wizardResultFailure;
				return;
			}
			if (descForm.ShowDialog() != DialogResult.OK)
			{
				retval = EnvDTE.wizardResult.wizardResultCancel;
				return;
			}

			Dictionary<string, string> infDico = new Dictionary<string, string>();
			// ARGS and EXCLUSIVE are fixed-value entries, added only for the options chosen in the
			// pane.
			if (cmdPane.WithArgs())
				infDico.Add("ARGS", "aaa");
			if (cmdPane.IsExclusive())
				infDico.Add("EXCLUSIVE", "aaa");
			string remoteDir = localDirectory.Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");
			string modulePath = Path.Combine(remoteDir, prjName);
			// Headers always go to PrivateInterfaces here, whereas the interface wizard picks the
			// folder from the exposition.
			string headerPath = Path.Combine(remoteDir, "PrivateInterfaces");
			infDico.Add("HEADER_PATH", headerPath);
			infDico.Add("MODULE_NAME", Path.GetFileNameWithoutExtension(prjName));
			infDico.Add("MODULE_PATH", modulePath);

			// Project and item keys come from the context only when more than five context
			// parameters arrived.
			if (contextParams.Length > 5)
			{
				infDico.Add("prjname", contextPrms.ProjectName);
				infDico.Add("PROJECT_NAME", contextPrms.ItemName);
				infDico.Add("prjpath", contextPrms.LocalDirectory);
				infDico.Add("templatepath", contextPrms.InstallationDirectory);
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion"))
				if (key != null)
				{
					String company = CATSCMBase.Properties.Settings.Default.companyName;
					infDico.Add("company", company);
				}
			}

			// The entries are parsed as in the interface wizard: the last '=' splits name from
			// value, the value loses its final character, entries with an empty name are skipped,
			// and a repeated key makes Add throw.
			foreach (object customParam in customParams)
			{
				string param = (string)customParam;
				int separator = param.LastIndexOf("=", StringComparison.Ordinal);
				if (separator < 0)
					continue;
				string paramName = param.Substring(0, separator).Trim();
				string paramValue = param.Substring(separator + 1).Trim();
				if (paramValue.Length > 0)
					paramValue = paramValue.Substring(0, paramValue.Length - 1);
				if (separator > 0)
					infDico.Add(paramName, paramValue);
			}

			InfFileEngine fileEngine = new InfFileEngine(infDico);
			fileEngine.Execute();

			string imakeFile = Path.Combine(modulePath, "Imakefile.mk");
			if (File.Exists(imakeFile))
			{
				// A read-only Imakefile gets a check-out request and is made writable before it is
				// rewritten.
				if ((File.GetAttributes(imakeFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					ScmEventManager.Instance().SendRequestEvent(new ScmActionEventArgs("", AdlCommands.CheckOut, imakeFile, 0));
					File.SetAttributes(imakeFile, FileAttributes.Normal);
				}
			}
			string imakeContent = File.ReadAllText(imakeFile);
			// Removing every JS0FM first keeps the module from being listed twice:
			// "WIZARD_LINK_MODULES = JS0FM A" becomes "WIZARD_LINK_MODULES =  A", then
			// "WIZARD_LINK_MODULES = JS0FM  A". Neither pattern contains regex metacharacters, so
			// both match literally.
			imakeContent = Regex.Replace(imakeContent, "JS0FM", "");
			imakeContent = Regex.Replace(imakeContent, "WIZARD_LINK_MODULES = ", "WIZARD_LINK_MODULES = JS0FM ");
			// Overwrites the whole file with the edited text.
			StreamWriter writer = new StreamWriter(imakeFile);
			writer.Write(imakeContent);
			writer.Close();
			CatNavig.OpenDoc(imakeFile);
			retval = EnvDTE.wizardResult.wizardResultSuccess;
        }
    }
}
