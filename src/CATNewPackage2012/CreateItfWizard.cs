/*
 * Runs a Visual Studio wizard that creates an interface in a module project. It reads the context
 * parameters, shows a one-tab dialog, and builds a key/value dictionary from the dialog choices,
 * from paths derived from the local directory and from the custom parameters. CatItfInfEngine then
 * consumes that dictionary. Afterwards, unless the IDL box is checked, the engine's UUID is
 * appended to the framework's .iid dictionary file. With the box checked, an #include of the item
 * is inserted into the framework's single type library file instead. Read-only targets first get a
 * check-out request and are then made writable.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
	[System.Runtime.InteropServices.Guid("78278274-1EE1-4D75-B64E-83F11A993EC1")]
    public class NewItfCreateWizard : EnvDTE.IDTWizard
    {
        public void Execute(Object application, IntPtr hwndOwner, ref Object[] contextParams,
			ref Object[] customParams, ref EnvDTE.wizardResult retval)
		{
			if(customParams == null)
				throw new ArgumentNullException(nameof(customParams));
			CatContextParams contextPrms = new CatContextParams(contextParams);
			CatWizardForm descForm = new CatWizardForm();
			CatNewInterfacePane itfPane = new CatNewInterfacePane(contextPrms.ItemName);
			descForm.AddTab(itfPane);
			descForm.Text = itfPane.TitleName;
			descForm.StartDialog();
			// Starts as backed-out, so leaving early because the directory lacks a ToolsData
			// segment reports that nothing was created.
			retval = EnvDTE.wizardResult.wizardResultBackOut;
			string localDirectory = contextPrms.LocalDirectory;
			// Only a local directory containing ToolsData is handled, since the path arithmetic
			// below strips that segment.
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
			string parentClass = itfPane.ParentClass;
			CatNewClassPane.Exposition exposition = itfPane.ClassExposition;
			// Strips the "\ToolsData\<version>" segment: with VisualVersion "X",
			// "C:\ws\ToolsData\X\" becomes "C:\ws\", and the module path is that joined with the
			// project name.
			string remoteDir = localDirectory.Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");
			string modulePath = Path.Combine(remoteDir, prjName);
			string headerPath = "";
			// The exposition picks both the header folder and the TSRC_OUT value; Local headers go
			// inside the module folder, the other three go to a folder beside the modules.
			switch (exposition)
			{
				case CatNewClassPane.Exposition.Local:
					headerPath = Path.Combine(modulePath, "LocalInterfaces");
					infDico.Add("TSRC_OUT", "");
					break;
				case CatNewClassPane.Exposition.Private:
					headerPath = Path.Combine(remoteDir, "PrivateInterfaces");
					infDico.Add("TSRC_OUT", "private");
					break;
				case CatNewClassPane.Exposition.Protected:
					headerPath = Path.Combine(remoteDir, "ProtectedInterfaces");
					infDico.Add("TSRC_OUT", "protected");
					break;
				case CatNewClassPane.Exposition.Public:
					headerPath = Path.Combine(remoteDir, "PublicInterfaces");
					infDico.Add("TSRC_OUT", "public");
					break;
			}
			// EXPORT_NEEDED and HANDLER are entries with a fixed value; EXPORT_NEEDED is added for
			// every exposition except Local, HANDLER only when its box is checked.
			if (exposition != CatNewClassPane.Exposition.Local)
				infDico.Add("EXPORT_NEEDED", "aaa");
			infDico.Add("HEADER_PATH", headerPath);
			infDico.Add("MODULE_NAME", Path.GetFileNameWithoutExtension(prjName));
			infDico.Add("MODULE_PATH", modulePath);
			if (parentClass.Length > 0)
				infDico.Add("BASE_NAME", parentClass);
			if (itfPane._handlerCB.Checked)
				infDico.Add("HANDLER", "aaa");

			// These keys, including PROJECT_NAME read when the .iid line is written, exist only
			// when more than five context parameters arrived or a custom parameter supplies them.
			if (contextParams.Length > 5)
			{
				infDico.Add("prjname", contextPrms.ProjectName);
				infDico.Add("PROJECT_NAME", contextPrms.ItemName);
				infDico.Add("prjpath", contextPrms.LocalDirectory);
				infDico.Add("templatepath", contextPrms.InstallationDirectory);
				// The company setting is added only when this registry key can be opened; the
				// value itself comes from the settings, not from the key.
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion"))
				if (key != null)
				{
					String company = CATSCMBase.Properties.Settings.Default.companyName;
					infDico.Add("company", company);
				}
			}

			// Each entry splits at its last '=', both sides are trimmed and the value loses its
			// final character, so "NAME=Foo;" gives NAME → "Foo". Entries without '=' or starting
			// with '=' are skipped, and a name that repeats an earlier key makes Add throw.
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
				// With the IDL box checked, the NAME value is forced to CATInterfaceIDL, whatever
				// the custom parameter said.
				if (paramName == "NAME" && itfPane._IDLCB.Checked)
					paramValue = "CATInterfaceIDL";
				if (separator > 0)
					infDico.Add(paramName, paramValue);
			}

			CatItfInfEngine fileEngine = new CatItfInfEngine(infDico);
			fileEngine.Execute();

			if (!itfPane._IDLCB.Checked)
			{
				string uuid = fileEngine.GetUuid();
				// The framework folder is the local directory minus its ToolsData segment; the
				// concatenations below need it to end in a separator, e.g. "C:\ws\Fw\" yields
				// "C:\ws\Fw\CNext\code\dictionary\Fw.iid".
				string iidFile = contextPrms.LocalDirectory;
				if (iidFile.Contains("ToolsData"))
					iidFile = iidFile.Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");
				DirectoryInfo fwDirectory = new DirectoryInfo(iidFile);
				string fwName = fwDirectory.Name;
				iidFile += string.Format("CNext{0}code{0}dictionary", Path.DirectorySeparatorChar);
				if (!Directory.Exists(iidFile))
					Directory.CreateDirectory(iidFile);
				iidFile += string.Format("{0}{1}.iid", Path.DirectorySeparatorChar, fwName);
				if (File.Exists(iidFile))
				{
					// A read-only file gets a check-out request first, then its attribute is
					// cleared so the append below can open it.
					if ((File.GetAttributes(iidFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						ScmEventManager.Instance().SendRequestEvent(new ScmActionEventArgs("", AdlCommands.CheckOut, iidFile, 0));
						File.SetAttributes(iidFile, FileAttributes.Normal);
					}
				}
				// Opens in append mode, so each run adds a "{uuid} name" line followed by a line
				// holding a single space.
				using (StreamWriter writer = new StreamWriter(iidFile, true))
				{
					writer.WriteLine("{" + uuid + "} " + infDico["PROJECT_NAME"]);
					writer.WriteLine(" ");
					writer.Flush();
				}
				CatNavig.OpenDoc(iidFile);
			}
			else
			{
				// The type library module is looked up in the parent of the module folder. Nothing
				// is edited unless exactly one *TypeLib.m folder exists and its src holds exactly
				// one .tplib, yet the wizard still reports success.
				DirectoryInfo fwDirectory = Directory.GetParent(modulePath);
				DirectoryInfo[] typeLibModules = fwDirectory.GetDirectories("*TypeLib.m", SearchOption.TopDirectoryOnly);
				if (typeLibModules.Length == 1)
				{
					string[] tplibFiles = Directory.GetFiles(Path.Combine(typeLibModules[0].FullName, "src"), "*.tplib");
					if (tplibFiles.Length == 1)
					{
						string tplibFile = tplibFiles[0];
						if (File.Exists(tplibFile))
						{
							if ((File.GetAttributes(tplibFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
							{
								ScmEventManager.Instance().SendRequestEvent(new ScmActionEventArgs("", AdlCommands.CheckOut, tplibFile, 0));
								File.SetAttributes(tplibFile, FileAttributes.Normal);
							}
						}
						// Copies every line to a .new file and, after each line containing the
						// marker, adds an #include of the item, appending .idl when the name has
						// no extension.
						using (StreamWriter writer = new StreamWriter(tplibFile + ".new"))
						{
							using (StreamReader reader = new StreamReader(tplibFile))
							{
								while (!reader.EndOfStream)
								{
									string line = reader.ReadLine();
									writer.WriteLine(line);
									if (line != null && line.Contains("ADD CODE HERE"))
									{
										string idlName = contextPrms.ItemName;
										if (string.IsNullOrEmpty(Path.GetExtension(idlName)))
											idlName += ".idl";
										writer.WriteLine("#include \"" + idlName + "\"");
									}
								}
							}
						}
						// Swaps the rewritten file into place and keeps the previous content as
						// .bak.
						File.Replace(tplibFile + ".new", tplibFile, tplibFile + ".bak");
					}
				}
			}
			retval = EnvDTE.wizardResult.wizardResultSuccess;
		}
    }
}
