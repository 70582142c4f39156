/*
 * Generates a C++ adapter class from an interface header chosen in a wizard dialog, run as a
 * Visual Studio IDTWizard item. Execute checks that the item is being added under a ToolsData
 * directory of a module project, shows a pane listing interfaces, and finds the interface header
 * in the prerequisites. It fills a tag dictionary with paths, names and custom parameters.
 * CatAdaptorInfEngine then expands the template files with that dictionary: when a template line
 * holds an adapter tag, the line is replaced by declarations and stub bodies built from every pure
 * virtual method of the interface header. Finally the new header and source are opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATNewPackage;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using Microsoft.Win32;
using EnvDTE;

namespace QuavaNex.VisualStudio.CATNewPackage2012
{
    #region class CatAdapterWizard

    [Guid("0BD49B60-698A-4636-B2A8-C0ADB6A852FC")]
    public class CatAdapterWizard : IDTWizard
    {
        #region IDTWizard Members

        #region Execute

        /// <summary>
        /// Each early return decides retval: rejections before the dialog leave it unset or set it
        /// to failure, and a cancelled dialog gives cancel. After the dialog, an existing target
        /// file gives success and a missing interface header leaves back-out.
        /// </summary>
        public void Execute(object application, IntPtr hwndOwner, ref object[] contextParams, ref object[] customParams, ref wizardResult retval)
        {
            if (customParams == null)
            {
                throw new ArgumentNullException("customParams");
            }

            var cp = new CatContextParams(contextParams);
            string localDir = cp.LocalDirectory;
            // Items outside a ToolsData directory are ignored without any message and without
            // touching retval.
            if (localDir == null || !localDir.Contains("ToolsData")) { return; }

            // To see if the adapter is added in a framework.  It should be added in a framework.
            string prjName = cp.ProjectName;
            if (!CatModule.IsAModule(prjName))
            {
                MessageBox.Show(CATNewPackage_nls.NotAModuleProject);
                retval = wizardResult.wizardResultFailure;
                return;
            }

            CatNewAdapterPane newAdapterPane = new CatNewAdapterPane(cp.ItemName);
            CatWizardForm wizardBox = new CatWizardForm();
            wizardBox.AddTab(newAdapterPane);

            wizardBox.Cursor = Cursors.WaitCursor;
            newAdapterPane.ComputeInterfaceList();
            wizardBox.Cursor = Cursors.Default;

            wizardBox.StartDialog();

            // Back-out is set before the dialog so that a return after it, such as the
            // missing-header case, reports back-out unless a later branch overrides it.
            retval = wizardResult.wizardResultBackOut;
            if (wizardBox.ShowDialog() != DialogResult.OK)
            {
                retval = wizardResult.wizardResultCancel;
                return;
            }

            // Gets user inputs.
            //
            string interfaceName = newAdapterPane.InterfaceName;
            char[] charsToTrim = { '\\' };
            string localDirectory = localDir.Trim(charsToTrim);
            // Backslashes are trimmed from both ends and the text after the last one is kept, e.g.
            // "\ws\Fw\X\" becomes "ws\Fw\X" and yields "X".
            string frameworkName = localDirectory.Substring(localDirectory.LastIndexOf("\\", System.StringComparison.Ordinal) + 1);
            string correspondingHeader = CatNavig.SearchCorrespondingHeader(frameworkName, prjName, interfaceName + ".h");

            if (correspondingHeader.Length == 0)
            {
                MessageBox.Show(string.Format(CATNewPackage_nls.CannotFindInterfaceX0InX1Prerequisites, interfaceName, frameworkName));
                return;
            }

            // Removes the ToolsData part, e.g. with version V, "D:\ws\Fw\ToolsData\V\" becomes
            // "D:\ws\Fw\", which is the root for the shared interface folders below.
            string toolsDataPath = localDir.Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");
            if (prjName == null)
            {
                retval = wizardResult.wizardResultSuccess;
                return;
            }

            string moduleDirPath = Path.Combine(toolsDataPath, prjName);
            string fileList = "";
            CatNewAdapterPane.Exposition typExp = newAdapterPane.AdaptorExposition;
            // Local headers go under the module; the other expositions use a folder at the
            // framework root. If no case matches, fileList stays empty and the header path becomes
            // relative.
            switch (typExp)
            {
                case CatNewAdapterPane.Exposition.LocalExposition:
                    fileList = Path.Combine(moduleDirPath, "LocalInterfaces");
                    break;

                case CatNewAdapterPane.Exposition.PrivateExposition:
                    fileList = Path.Combine(toolsDataPath, "PrivateInterfaces");
                    break;

                case CatNewAdapterPane.Exposition.ProtectedExposition:
                    fileList = Path.Combine(toolsDataPath, "ProtectedInterfaces");
                    break;

                case CatNewAdapterPane.Exposition.PublicExposition:
                    fileList = Path.Combine(toolsDataPath, "PublicInterfaces");
                    break;
            }

            string destDir = Path.Combine(moduleDirPath, "src");
            string base_name = cp.ItemName;
            // An existing header or source stops generation but still reports success, so nothing
            // is overwritten.
            string newHeaderFile = Path.Combine(fileList, base_name + ".h");
            // Check if the files already exist.
            if (File.Exists(newHeaderFile))
            {
                MessageBox.Show(newHeaderFile + CATNewPackage_nls.AlreadyExists);
                retval = wizardResult.wizardResultSuccess;
                return;
            }

            string newCppFile = Path.Combine(destDir, base_name + ".cpp");
            if (File.Exists(newCppFile))
            {
                MessageBox.Show(newCppFile + CATNewPackage_nls.AlreadyExists);
                retval = wizardResult.wizardResultSuccess;
                return;
            }

            // Creates the dictionary.
            var dico = new Dictionary<string, string>();
            // EXPORT_NEEDED is added for every exposition except local.
            if (typExp != CatNewAdapterPane.Exposition.LocalExposition)
            {
                dico.Add("EXPORT_NEEDED", "aaa");
            }

            dico.Add("HEADER_PATH", fileList);
            dico.Add("MODULE_NAME", Path.GetFileNameWithoutExtension(prjName));
            dico.Add("MODULE_PATH", moduleDirPath);
            dico.Add("BASE_NAME", "CATBaseUnknown");


            // The interface, naming, path and company keys are added only when the host passes
            // more than five context parameters.
            if (contextParams.Length > 5)
            {
                dico.Add("INTERFACE_NAME", interfaceName);

                dico.Add("prjname", cp.ProjectName);
                dico.Add("PROJECT_NAME", cp.ItemName);
                dico.Add("prjpath", cp.LocalDirectory);
                dico.Add("templatepath", cp.InstallationDirectory);

                dico.Add("ITF_FILE_NAME", correspondingHeader);
                dico.Add("ADAPTER_NAME", base_name);

                // Retrieving the company name
                //
                using (RegistryKey windowsNtSingletonKey = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion"))
                if (windowsNtSingletonKey != null)
                {
                    string companyName = CATSCMBase.Properties.Settings.Default.companyName;
                    dico.Add("company", companyName);
                }
            }


            // Each entry is split at its last '=', both sides trimmed, and the value's last
            // character dropped, e.g. "NAME = value;" gives key "NAME" and value "value". Entries
            // whose '=' is at position 0 are skipped, and a key already in the dictionary makes
            // Add throw.
            foreach (string key in customParams)
            {
                int pos = key.LastIndexOf("=", System.StringComparison.Ordinal);
                string sKey = key.Substring(0, pos).Trim();
                string sVal = key.Substring(pos + 1).Trim();
                if (sVal.Length > 0)
                {
                    sVal = sVal.Substring(0, sVal.Length - 1);
                }

                if (pos > 0)
                {
                    dico.Add(sKey, sVal);
                }
            }

            // Replaces tags with their real value, in the source and the header.
            //
            var adaptorEngine = new CatAdaptorInfEngine(dico);
            // The engine reads the dictionary for every tag, including ITF_FILE_NAME and
            // ADAPTER_NAME used to build the code.
            adaptorEngine.Execute();

            // Opens the src file.
            CatNavig.OpenDoc(newHeaderFile);
            CatNavig.OpenDoc(newCppFile);

            retval = wizardResult.wizardResultSuccess;
        }

        #endregion Execute

        #endregion IDTWizard Members
    }

    #endregion class CatAdapterWizard

    #region CatAdaptorInfEngine class

    /// <summary>
    /// the adapter header and source code generator.
    /// </summary>
    internal class CatAdaptorInfEngine : InfFileEngine
    {
        #region constructors

        public CatAdaptorInfEngine(Dictionary<string, string> dico)
            : base(dico)
        {
        }

        #endregion constructors
        #region InfFileEngine override Members

        /// <summary>
        /// A template line containing an adapter tag is replaced entirely by the generated code,
        /// and the result still goes through the base tag decoding.
        /// </summary>
        protected override int DecodeTags(ref string cs, ref StreamWriter swDest)
        {
            if (cs == null)
            {
                throw new ArgumentNullException("cs");
            }

            if (cs.Contains("[!adapterSource"))
            {
                cs = GetAdapterSourceCode();
            }
            else if (cs.Contains("[!adapterHeader"))
            {
                cs = GetAdapterHeaderCode();
            }

            return base.DecodeTags(ref cs, ref swDest);
        }

        #endregion InfFileEngine override Members

        #region methodss

        /// <summary>
        /// Each call rebuilds both header and source text from the interface file and keeps one, so
        /// a template with both tags reads that file twice.
        /// </summary>
        private string GetAdapterSourceCode()
        {
            string hdrData = "";
            string cppData = "";
            BuildFileContents(ref hdrData, ref cppData);

            return cppData;
        }

        private string GetAdapterHeaderCode()
        {
            string hdrData = "";
            string cppData = "";
            BuildFileContents(ref hdrData, ref cppData);

            return hdrData;
        }

        // Works like past VisualC++ wizard : It creates methods only for pure virtual method.
        //
        private void BuildFileContents(ref string sHeaderContent, ref string sCppContent)
        {
            if (sHeaderContent == null)
            {
                throw new ArgumentNullException("sHeaderContent");
            }

            if (sCppContent == null)
            {
                throw new ArgumentNullException("sCppContent");
            }

            // Needs ITF_FILE_NAME and ADAPTER_NAME in the dictionary. Comments are stripped first
            // so that commented-out virtual methods are not generated.
            string itfPath = Dico["ITF_FILE_NAME"];
            string adapterName = Dico["ADAPTER_NAME"];

            string itfLines = File.ReadAllText(itfPath);
            itfLines = RemoveComments(itfLines);

            char[] splits = { '\r', '\n' };
            // Splitting on both CR and LF leaves an empty entry between the two characters of each
            // CRLF; such entries match nothing and are skipped.
            string[] tab = itfLines.Split(splits);

            var hdr = new StringBuilder();
            var cpp = new StringBuilder();

            for (int i = 0; i < tab.Length; )
            {
                string line = tab[i++];
                // Access specifier lines are copied into the header, indented by three spaces, so
                // the generated declarations keep the interface's sections.
                var exp = new Regex(@"(private|protected|public)[ \t]*:");
                bool ma = exp.Match(line).Success;
                if (ma == true)
                {
                    hdr.Append("   " + line + "\r\n");
                    continue;
                }
                // A virtual prototype spread over several lines is joined until a line with ';' is
                // reached; the first continuation is appended with no separating space.
                if (line.Contains("virtual"))
                {
                    // pour gérer les prototypes de virtuals sur plusieurs lignes
                    while (!line.Contains(";"))
                    {
                        line = line + tab[i++] + " ";
                    }
                }

                // Only pure virtual methods match. For "virtual HRESULT Get(int iA, double iB =
                // 1.0) const = 0;" the captured prototype is "HRESULT Get(int iA, double iB = 1.0)
                // const ".
                Match match = new Regex(@"virtual[ \t]+(.*)=[ \t]*0").Match(line);
                if (match.Success)
                {
                    string prototype = match.Groups[1].Value;

                    // Récupère les paramètres de virtual
                    int lastParenthesis = prototype.LastIndexOf(')');
                    int enclosingParenthesis = 1;
                    int firstParenthesis = -1;
                    // Walks back from the last ')' counting nesting until the matching '(' is
                    // found, so parentheses inside parameter types are skipped.
                    for (int pos = lastParenthesis - 1; pos >= 0; pos--)
                    {
                        enclosingParenthesis += ((prototype[pos] == ')') ? 1 : 0)
                            - ((prototype[pos] == '(') ? 1 : 0);

                        if (enclosingParenthesis == 0)
                        {
                            firstParenthesis = pos;
                            break;
                        }
                    }

                    string parameters = prototype.Substring(firstParenthesis, lastParenthesis - firstParenthesis + 1);
                    // Default values are cut at '=' and the pieces rejoined, e.g. "(int iA, double
                    // iB = 1.0)" becomes "(int iA,double iB)" after the trailing ',', blanks and
                    // ')' are trimmed and ')' added back.
                    string[] tabParameters = parameters.Split(',');

                    string implParams = "";
                    char[] charsToTrim = { ' ', '\t' };
                    foreach (string sParameter in tabParameters)
                    {
                        char[] split = { '=' };
                        string name = sParameter.Split(split)[0];
                        implParams += name.Trim(charsToTrim) + ",";
                    }

                    char[] charsToTrim2 = { ',', ' ', '\t', ')' };
                    implParams = implParams.TrimEnd(charsToTrim2) + ")";

                    // Recherche le type de retour de virtual et le nom de la méthode
                    string header = prototype.Substring(0, firstParenthesis);
                    header = header.TrimEnd(charsToTrim);

                    // Récupère le nom de la méthode
                    string methodName = "";
                    string returnType = "";
                    // The last blank before the '(' separates name from return type: "HRESULT Get"
                    // gives methodName "Get" and returnType "HRESULT"; with no blank, both stay
                    // empty.
                    for (int pos = header.Length - 1; pos >= 0; pos--)
                    {
                        if (header[pos] == ' ' || header[pos] == '\t')
                        {
                            methodName = header.Substring(pos + 1);
                            returnType = header.Substring(0, pos);

                            returnType = returnType.Trim(charsToTrim);

                            break;
                        }
                    }

                    // The declaration keeps the original parameters with defaults plus trailing
                    // qualifiers, e.g. "      virtual HRESULT Get(int iA, double iB = 1.0)
                    // const;".
                    hdr.Append("      virtual " + returnType + " " + methodName + parameters + prototype.Substring(lastParenthesis + 1).TrimEnd(charsToTrim) + ";" + "\r\n");

                    // The definition uses the parameters without defaults, qualified by the
                    // adapter name, e.g. "HRESULT MyAdapter::Get(int iA,double iB) const" followed
                    // by a stub body.
                    cpp.Append(returnType + " " + adapterName + "::" + methodName + implParams + prototype.Substring(lastParenthesis + 1).TrimEnd(charsToTrim) + "\r\n" + "{");
                    cpp.Append("\r\n  //TODO : Add your code here");
                    cpp.Append("\r\n}" + "\r\n" + "\r\n");
                }
            }

            sHeaderContent = hdr.ToString();
            sCppContent = cpp.ToString();
        }

        private static string RemoveComments(string code)
        {
            var sb = new StringBuilder();
            bool isComments = false;
            for (int i = 0; i < code.Length; i++)
            {
                // c-style comment
                if (i + 1 < code.Length)
                {
                    if (code[i] == '/' && code[i + 1] == '*')
                    {
                        isComments = true;
                        i++;
                        continue;
                    }

                    // cpp-style comment
                    if (!isComments && code[i] == '/' && code[i + 1] == '/')
                    {
                        int end = code.IndexOf('\n', i + 2);
                        i = end < 0 ? code.Length : end - 1;
                        continue;
                    }

                    // c-style comment
                    if (isComments && code[i] == '*' && code[i + 1] == '/')
                    {
                        isComments = false;
                        i++;
                        continue;
                    }
                }

                if (!isComments)
                {
                    sb.Append(code[i]);
                }
            }

            return sb.ToString();
        }
        #endregion methodss
    }

    #endregion CatAdaptorInfEngine class
}
