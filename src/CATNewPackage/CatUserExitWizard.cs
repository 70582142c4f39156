/*
 * Creates the C++ source and header for a new ENOVIA user-exit implementation class in the current
 * module. It refuses builds whose level starts with "6". It then shows a dialog where the user
 * picks a user exit and a target type from a filtered plugin list. Execute fills the shared dico
 * and model fields and then registers the class in the framework's .dico file. CatAdaptorInfEngine
 * supplies the method bodies; CreateCppFile and CreateHFile then write the two files. The paths of
 * the written files are collected for an after-event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Button = System.Windows.Controls.Button;
using RadioButton = System.Windows.Controls.RadioButton;
using Settings = QuavaNex.VisualStudio.CATSCMBase.Properties.Settings;
using QuavaNex.VisualStudio.CATNewPackage;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATWSDialog.New;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using EnvDTE;
using IDTWizard = EnvDTE.IDTWizard;
using wizardResult = EnvDTE.wizardResult;

namespace QuavaNex.VisualStudio.CATNewPackage
{
    /// <summary>
    /// The fixed GUID is this class's COM identifier; tools that create the wizard by it depend on
    /// this value.
    /// </summary>
    [GuidAttribute("F30C44FD-FB9D-4FA9-A8CB-5550BA5CB506")]
    public class CatUserExitWizard : IDTWizard
    {
        /// <summary>
        /// Shared by Execute, CreateCppFile and CreateHFile; the generators read PROJECT_NAME and
        /// company from it, so those keys must be present before they run.
        /// </summary>
        Dictionary<string, string> dico = new Dictionary<string, string>();
        /// <summary>
        /// The same instance is bound to the dialog pane, so after the dialog closes its
        /// currentUserExit and currentAvailableFor hold the user's choices.
        /// </summary>
        NewUserExitModel model = new NewUserExitModel();
  
        /// <summary>
        /// Set in Execute to outPath combined with the project name; the generators write under its
        /// src and LocalInterfaces subfolders.
        /// </summary>
        string modulePath = "";
        /// <summary>
        /// Accumulates generated file paths, each followed by ";", for the after-event sent at the
        /// end of Execute.
        /// </summary>
        string _filePaths = "";
        /// <summary>
        /// Both method strings start empty and are filled only when
        /// CatAdaptorInfEngine.BuildFileContents runs; otherwise empty method sections are emitted.
        /// </summary>
        string sHeaderMethods = "";
        string sCppMethods = "";

        /// <summary>
        /// Explicit interface implementation, so this is callable only through an IDTWizard
        /// reference.
        /// </summary>
        void IDTWizard.Execute(Object Application, IntPtr hwndOwner, ref object[] contextParams, ref object[] customParams, ref wizardResult retval )
        {
            // Only customParams is null-checked; contextParams is passed straight to
            // CatContextParams.
            if (customParams == null)
                throw new ArgumentNullException("customParams");

            var wizardContext = new CatContextParams(contextParams);
            string mkbuild = CatToolServices.Instance.GetEnvValue("mkmkbuild");

            // An empty or missing build value skips this check; any value starting with "6" backs
            // out before a dialog is shown.
            if (!string.IsNullOrEmpty(mkbuild) && mkbuild.StartsWith("6"))
            {
                System.Windows.MessageBox.Show("Sorry, this wizard is only for V5.",
                    "Vendor - New ENOVIA V5 Plugin", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);

                retval = wizardResult.wizardResultBackOut;
                return;
            }


            // Removing the "\ToolsData\<version>" segment from the local directory gives the base
            // folder that the module and CNext paths hang from.
            string outPath = wizardContext.LocalDirectory.Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");
            modulePath = Path.Combine(outPath,  wizardContext.ProjectName);

            var wizardDlg = new XamlWizardDlg
                                     {
                                         Title = "Vendor - New ENOVIA V5 User Exit"
                                     };



            // Plugins is set before the pane is built, so the view sees the filtered list when it
            // binds.
            model.Plugins = GetPluginList();
            var view = new UserExitPane(model);
            wizardDlg.AddWizardPage(new WizardPage { view = view, model = model });
            wizardDlg.StartDialog();

            retval = wizardResult.wizardResultBackOut;
            // A null dialog result is treated as Cancel.
            if (wizardDlg.ShowDialog().GetValueOrDefault() == false)
            {
                retval = wizardResult.wizardResultCancel;
                return;
            }

            // The core keys are added only when the context has more than five entries; otherwise
            // later lookups of fwName or PROJECT_NAME throw KeyNotFoundException.
            if (contextParams.Length > 5)
            {
                dico["prjname"] =  wizardContext.ProjectName;
                dico["PROJECT_NAME"] =  wizardContext.ItemName;
                dico["prjpath"] =  outPath;
                dico["templatepath"] = wizardContext.InstallationDirectory;
                // The framework name is the parent folder of outPath: for "C:\ws\FwA\ModB"
                // GetDirectoryName gives "C:\ws\FwA", so fwName is "FwA".
                dico["fwName"] = Path.GetFileName(Path.GetDirectoryName(outPath));

                // company is added only when this registry key opens; the generators index
                // dico["company"] directly and throw if it is absent.
                using (var key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion"))
                if (key != null)
                {
                    string sCompanyName = Settings.Default.companyName;
                    dico.Add("company", sCompanyName);
                }
            }


            // Each custom parameter is cast to string, so a non-string entry throws
            // InvalidCastException.
            foreach (var info in customParams)
            {
                var str = (string)info;
                // Splitting at the last "=" keeps any earlier "=" in the key; pos <= 0 skips
                // entries with no "=" or with an empty key.
                int pos = str.LastIndexOf("=", StringComparison.Ordinal);
                if (pos <= 0) continue;
                string key = str.Substring(0, pos).Trim();
                string val = str.Substring(pos + 1).Trim();
                // The final character of the trimmed value is dropped, so "A=bcd" stores key "A"
                // with value "bc".
                if (val.Length > 0) val = val.Substring(0, val.Length - 1);
                // Add throws ArgumentException when the key already exists, including keys set
                // above such as prjname or company.
                if (pos > 0)  dico.Add(key, val);
            }

            var PlugName = Path.GetFileNameWithoutExtension(wizardContext.ProjectName);
            var targetPath = Path.Combine(outPath, "CNext");
            // The CNext\code\dictionary chain is created if missing; these folders remain even
            // when the wizard later backs out.
            if (!Directory.Exists(targetPath))
                Directory.CreateDirectory(targetPath);

            targetPath = Path.Combine(targetPath, "code");
            if (!Directory.Exists(targetPath))
                Directory.CreateDirectory(targetPath);

            targetPath = Path.Combine(targetPath, "dictionary");
            if (!Directory.Exists(targetPath))
                Directory.CreateDirectory(targetPath);

            // The registration file is <fwName>.dico inside CNext\code\dictionary.
            targetPath = Path.Combine(targetPath, dico["fwName"] + ".dico");
            if (File.Exists(targetPath))
            {
                // Opened in append mode, so for PROJECT_NAME "MyExit", interface "IItf" and plug
                // name "Plug" it adds "MyExit IItf libPlug" to the end.
                using (StreamWriter fichier = new StreamWriter(targetPath, true))
                  fichier.WriteLine(dico["PROJECT_NAME"] + " " + model.currentUserExit.Interface + " lib" + PlugName);
            }
            else
            {
                // A missing .dico file means the module is not treated as a plugin, and no source
                // files are generated.
                System.Windows.MessageBox.Show("Sorry, this module is not a ENOVIA plugin one.",
                    "Vendor - New ENOVIA V5 Event Listener", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);

                retval = wizardResult.wizardResultBackOut;
                return;
            }

            // The interface header is searched for in the framework's prerequisites; an empty
            // result means it was not found.
            string itfFile = CatNavig.SearchCorrespondingHeader(dico["fwName"], wizardContext.ProjectName,
                                                               model.currentUserExit.Interface + ".h");
            dico["ITF_FILE_NAME"] = itfFile;

            // When the header is missing the user is warned, but both files are still generated
            // with empty method sections.
            if (itfFile.Length == 0)
                System.Windows.MessageBox.Show(String.Format(CATNewPackage_nls.CannotFindInterfaceX0InX1Prerequisites,
                        model.currentUserExit.Interface, dico["fwName"]
                    ));
            else
            {
                // ADAPTER_NAME mirrors PROJECT_NAME so BuildFileContents can name the class whose
                // methods it produces.
                dico["ADAPTER_NAME"] = dico["PROJECT_NAME"];
                CatAdaptorInfEngine.BuildFileContents(ref sHeaderMethods, ref sCppMethods, dico);
            }

            // Each generator appends its path to _filePaths and opens its file, so the .cpp path
            // comes first in the after-event list.
            CreateCppFile();
            CreateHFile();

            retval = wizardResult.wizardResultSuccess;

            // for handling new items in Change/Built view
            CatEventManager.Instance().SendAfterEvent( new CatAfterEventArgs(_filePaths, "", CATCommands.CATCmdNewFiles, 0));

        }


        /// <summary>
        /// Builds the .cpp text from dico and the selected user exit, then overwrites
        /// src\&lt;PROJECT_NAME&gt;.cpp under modulePath. File.WriteAllText throws
        /// DirectoryNotFoundException if src does not exist.
        /// </summary>
        private void CreateCppFile()
        {
            var sbody = new StringBuilder();
            sbody.Append("        // COPYRIGHT " + dico["company"] + " \r\n");
            sbody.Append("//===================================================================\r\n\r\n");
            sbody.Append("//  " + dico["PROJECT_NAME"] + ".cpp\r\n");
            sbody.Append("//  Provide implementation to interface :\r\n");
            sbody.Append("//{{ITF\r\n");
            sbody.Append("//}}ITF\r\n");
            sbody.Append("//===================================================================\r\n\r\n");
            sbody.Append("// Usage notes:\r\n\r\n");
            sbody.Append("//===================================================================\r\n");
            sbody.Append("//     Creation: Code generated by the CAA wizard  \r\n");
            sbody.Append("//===================================================================\r\n\r\n");
            sbody.Append("#include \""+dico["PROJECT_NAME"]+".h\"\r\n\r\n");
            sbody.Append("CATImplementClass( " + dico["PROJECT_NAME"] + ",\r\n");
            sbody.Append("                   DataExtension,\r\n");
            sbody.Append("                   CATBaseUnknown,\r\n");
            // The chosen target type's Name becomes the last CATImplementClass argument.
            sbody.Append("                   " + model.currentAvailableFor.Name + " );\r\n \r\n\r\n");
            sbody.Append("//-----------------------------------------------------------------------------\r\n");
            sbody.Append("// " + dico["PROJECT_NAME"] + " : constructor\r\n");
            sbody.Append("//-----------------------------------------------------------------------------\r\n\r\n");
            sbody.Append(dico["PROJECT_NAME"] + "::" + dico["PROJECT_NAME"] + "():\r\n");
            sbody.Append("    CATBaseUnknown()\r\n{\r\n");

            sbody.Append("\r\n}\r\n\r\n");

            sbody.Append("//-----------------------------------------------------------------------------\r\n");
            sbody.Append("// " + dico["PROJECT_NAME"] + " : destructor\r\n");
            sbody.Append("//-----------------------------------------------------------------------------\r\n\r\n");
            sbody.Append(dico["PROJECT_NAME"] + "::~" + dico["PROJECT_NAME"] + "()\r\n");
            sbody.Append("{\r\n\r\n}\r\n \r\n");
            sbody.Append("// Tie the implementation to its interface\r\n");
            sbody.Append("// ---------------------------------------\r\n\r\n");
            sbody.Append("//{{TIE\r\n\r\n");
            // The TIE include and macro are both derived from the selected interface name, binding
            // the class to that interface.
            sbody.Append("#include \"TIE_" + model.currentUserExit.Interface + ".h\"\r\n");
            sbody.Append("TIE_"+model.currentUserExit.Interface+"( " + dico["PROJECT_NAME"] + " );\r\n");
            sbody.Append("//}}TIE\r\n\r\n\r\n");
            // Method implementations produced by BuildFileContents are appended after the TIE
            // block.
            sbody.Append(sCppMethods);
            sbody.Append("\r\n");

            string cppPath = Path.Combine(modulePath, "src", dico["PROJECT_NAME"] + ".cpp");
            File.WriteAllText(cppPath, sbody.ToString());
            _filePaths = _filePaths + cppPath + ";";
            CatNavig.OpenDoc(cppPath);

        }
        /// <summary>
        /// Builds the matching header with include guard, interface include and method
        /// declarations, then overwrites LocalInterfaces\&lt;PROJECT_NAME&gt;.h under modulePath.
        /// </summary>
        private void CreateHFile()
        {
            var sbody = new StringBuilder();

            sbody.Append("        // COPYRIGHT " + dico["company"] + " \r\n");
            sbody.Append("//===================================================================\r\n\r\n");
            sbody.Append("// " + dico["PROJECT_NAME"] + ".h\r\n");
            sbody.Append("// Provide implementation to interface\r\n");
            sbody.Append("//{{ITF\r\n");
            sbody.Append("//   " + model.currentUserExit.Interface + "\r\n");
            sbody.Append("//}}ITF\r\n\r\n");
            sbody.Append("//===================================================================\r\n//\r\n");
            sbody.Append("// Usage notes:\r\n//\r\n");
            sbody.Append("//===================================================================\r\n");
            sbody.Append("//CAA2 Wizard Generation Report\r\n");
            sbody.Append("//{{REPORT\r\n");
            sbody.Append("// ENOVIATYPE: " + model.currentAvailableFor.Name + "\r\n");
            sbody.Append("// IMPLEMENTATION\r\n");
            sbody.Append("// TIE: " + model.currentUserExit.Interface + "\r\n");
            sbody.Append("//REPORT}}\r\n");
            sbody.Append("//End CAA2 Wizard Generation Report\r\n//\r\n");
            sbody.Append("//     Creation: Code generated by the CAA wizard  \r\n");
            sbody.Append("//===================================================================\r\n\r\n");
            // The include guard is PROJECT_NAME plus "_H", so "MyExit" gives MyExit_H.
            sbody.Append("#ifndef " + dico["PROJECT_NAME"] + "_H\r\n");
            sbody.Append("#define " + dico["PROJECT_NAME"] + "_H\r\n\r\n");
            sbody.Append("#include \"CATBaseUnknown.h\"\r\n");
            sbody.Append("//{{IncludeSection\r\n");
            sbody.Append("#include \"" + model.currentUserExit.Interface + ".h\"\r\n");
            sbody.Append("//}}IncludeSection\r\n");
            sbody.Append("//-----------------------------------------------------------------------\r\n\r\n\r\n");
            sbody.Append("/**\r\n");
            sbody.Append(" * Class .\r\n");
            sbody.Append(" * \r\n");
            sbody.Append(" * Using this prefered syntax will enable mkdoc to document your class.\r\n");
            sbody.Append(" */\r\n\r\n");
            sbody.Append("class " + dico["PROJECT_NAME"] + ": public CATBaseUnknown\r\n");
            sbody.Append("{\r\n");
            sbody.Append("  CATDeclareClass;\r\n\r\n");
            sbody.Append("  public:\r\n\r\n\r\n");
            sbody.Append("  // Standard constructors and destructors for an implementation class\r\n");
            sbody.Append("  // -----------------------------------------------------------------\r\n\r\n");
            sbody.Append("     " + dico["PROJECT_NAME"] + " ();\r\n");
            sbody.Append("     virtual ~" + dico["PROJECT_NAME"] + " ();\r\n\r\n");

            sbody.Append("	//{{Methods\r\n	\r\n");
            // Declarations from BuildFileContents go between the Methods markers and stay empty
            // when the interface header was not found.
            sbody.Append(sHeaderMethods);
            sbody.Append("//}}Methods\r\n\r\n");

            sbody.Append("  private:\r\n\r\n");
            sbody.Append("  // The copy constructor and the equal operator must not be implemented\r\n");
            sbody.Append("  // -------------------------------------------------------------------\r\n\r\n");
            // The copy constructor and assignment operator are only declared, in the private
            // section.
            sbody.Append("  " + dico["PROJECT_NAME"] + " (" + dico["PROJECT_NAME"] + " &);\r\n");
            sbody.Append("  " + dico["PROJECT_NAME"] + "& operator=(" + dico["PROJECT_NAME"] + "&);\r\n\r\n");
            sbody.Append("};\r\n\r\n");
            sbody.Append("//-----------------------------------------------------------------------\r\n\r\n");
            sbody.Append("#endif\r\n\r\n");

            string hPath = Path.Combine(this.modulePath, "LocalInterfaces", dico["PROJECT_NAME"] + ".h");
            File.WriteAllText(hPath, sbody.ToString());
            _filePaths = _filePaths + hPath+";";
            CatNavig.OpenDoc(hPath);

        }

        /// <summary>
        /// Returns the dictionary entries whose Domain starts with "T_ENOVPlugin". Where is
        /// deferred, so the filter runs each time the result is enumerated, and a null Domain would
        /// throw at that point.
        /// </summary>
        public IEnumerable<CatToolServices.dicoElem> GetPluginList()
        {
            return CatToolServices.GetDicoList().Where(x => x.Domain.StartsWith("T_ENOVPlugin"));
        }





    }
}
