using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using EnvDTE;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATWSDialog.New;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using MessageBox = System.Windows.Forms.MessageBox;

namespace QuavaNex.VisualStudio.CATNewPackage
{
	/// <summary>
	/// This class implement the IDTWizard to launch a specific FENDELOR Wizzard
	/// </summary>
    [Guid("0BD49B60-698A-4636-B2A8-C0ADB6A852FC")]
    public class CatAdapterWizard : IDTWizard
    {
        /// <summary>
        /// Show the Wizard dialog
        /// </summary>
        public void Execute(object application, IntPtr hwndOwner, ref object[] contextParams, ref object[] customParams, ref wizardResult retval)
        {
            // The null check runs before any context is read, so nothing is shown when
            // customParams is null.
            if (customParams == null)
            {
                throw new ArgumentNullException("customParams");
            }
            CatContextParams t_ContextParams = new CatContextParams(contextParams);

            String sProjectPath = t_ContextParams.LocalDirectory;
            // Projects outside a ToolsData folder end here silently, and retval keeps the value it
            // came in with.
            if (sProjectPath == null || !sProjectPath.Contains("ToolsData"))
                return;

            String sProjectName = t_ContextParams.ProjectName;

            if (!CatModule.IsAModule(sProjectName))
            {
                MessageBox.Show(CATNewPackage_nls.NotAModuleProject);
                retval = wizardResult.wizardResultFailure;
                return;
            }

            XamlWizardDlg winWizardDlg = new XamlWizardDlg { Title = "FENDELOR - New Adapter" };
            NewAdapterPaneModel newAdapterPaneModel = new NewAdapterPaneModel { classname = t_ContextParams.ItemName };
            XamlNewAdapterPane newAdapterPane = new XamlNewAdapterPane(newAdapterPaneModel);
            winWizardDlg.AddWizardPage(new WizardPage(newAdapterPane, newAdapterPaneModel));
            winWizardDlg.StartDialog();
            // BackOut stays in effect if ShowDialog throws. A dialog that is closed without OK
            // turns it into Cancel.
            retval = wizardResult.wizardResultBackOut;

            // Proceed only if not cancelled
            if (winWizardDlg.ShowDialog() != true)
            {
                retval = wizardResult.wizardResultCancel;
                return;
            }

            //Find if interface header is in the module.
            //cxx directory (without subdirectories) is searched for interface file
            String sIntName = newAdapterPaneModel.interfaceName;
            String sDirCXX = sProjectPath.Trim('\\');
            // The filter is the last folder of the project path. "C:\ws\ToolsData\X\Fw\" is
            // trimmed to "C:\ws\ToolsData\X\Fw", which gives "Fw".
            String filter = sDirCXX.Substring(sDirCXX.LastIndexOf("\\", StringComparison.Ordinal) + 1);

            //No physical location of interface is needed.
            
            String sMatch = CatNavig.SearchCorrespondingHeader(filter, sProjectName, sIntName + ".h");
            // An empty match means the interface header was not found. retval stays BackOut.
            if (sMatch.Length == 0)
            {
                MessageBox.Show(String.Format(CATNewPackage_nls.CannotFindInterfaceX0InX1Prerequisites, sIntName, filter));
                return;
            }

            // The module root is the project path without its "\ToolsData\<VisualVersion>" part.
            String localmoddir = sProjectPath.Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");

            if (sProjectName != null)
            {
                String moddir = System.IO.Path.Combine(localmoddir, sProjectName);
                String sExp = "";

                // Local headers go under the module folder itself. Private, Protected and Public
                // headers go under the folder above it.
                switch (newAdapterPaneModel.ClassExposition)
                {
                    case NewClassPaneModel.Exposition.Local:
                        sExp = System.IO.Path.Combine(moddir, "LocalInterfaces");
                        break;
                    case NewClassPaneModel.Exposition.Private:
                        sExp = System.IO.Path.Combine(localmoddir, "PrivateInterfaces");
                        break;
                    case NewClassPaneModel.Exposition.Protected:
                        sExp = System.IO.Path.Combine(localmoddir, "ProtectedInterfaces");
                        break;
                    case NewClassPaneModel.Exposition.Public:
                        sExp = System.IO.Path.Combine(localmoddir, "PublicInterfaces");
                        break;
                }


                String cppdir = System.IO.Path.Combine(moddir, @"src");

                string sItemName = t_ContextParams.ItemName;
                String fname = System.IO.Path.Combine(sExp, sItemName + ".h");
                // An existing header or source file is never overwritten. The wizard reports it
                // and still returns success.
                if (File.Exists(fname))
                {
                    MessageBox.Show(fname + CATNewPackage_nls.AlreadyExists);
                    retval = wizardResult.wizardResultSuccess;
                    return;
                }
                String cppname = System.IO.Path.Combine(cppdir, sItemName + ".cpp");
                if (File.Exists(cppname))
                {
                    MessageBox.Show(cppname + CATNewPackage_nls.AlreadyExists);
                    retval = wizardResult.wizardResultSuccess;
                    return;
                }

                Dictionary<String, String> dico = new Dictionary<String, String>();

                // Only the presence of EXPORT_NEEDED is set here. Local adapters get no export.
                if (newAdapterPaneModel.ClassExposition != NewClassPaneModel.Exposition.Local)
                    dico.Add("EXPORT_NEEDED", "aaa");

                dico.Add("HEADER_PATH", sExp);
                dico.Add("MODULE_NAME", System.IO.Path.GetFileNameWithoutExtension(sProjectName));
                dico.Add("MODULE_PATH", moddir);
                dico.Add("BASE_NAME", "CATBaseUnknown");

                // BuildFileContents reads ITF_FILE_NAME and ADAPTER_NAME, and only this branch
                // adds them.
                if (contextParams.Length > 5)
                {
                    //Interface data
                    dico.Add("INTERFACE_NAME", sIntName);
                    dico.Add("prjname", t_ContextParams.ProjectName);
                    dico.Add("PROJECT_NAME", t_ContextParams.ItemName);
                    dico.Add("prjpath", t_ContextParams.LocalDirectory);
                    dico.Add("templatepath", t_ContextParams.InstallationDirectory);
                    dico.Add("ITF_FILE_NAME", sMatch);
                    dico.Add("ADAPTER_NAME", sItemName);
		            
                    // The registry key only gates the entry. The company name itself comes from
                    // the settings.
                    using (RegistryKey key1 = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion"))
                    if (key1 != null)
                    {
                        //Company on Windows
                        String company = CATSCMBase.Properties.Settings.Default.companyName;
                        dico.Add("company", company);
                    }
                }

                foreach (String sTemp in customParams)
                {
                    // Each custom parameter is split at its last '=', both sides are trimmed, and
                    // the final character of the value is dropped: "A = b;" gives key "A" and
                    // value "b". A key that is already present makes Add throw.
                    int iIndex = sTemp.LastIndexOf("=", StringComparison.Ordinal);
                    String sBeforeEqual = sTemp.Substring(0, iIndex).Trim();
                    String sAfterEqual = sTemp.Substring(iIndex + 1).Trim();
                    if (sAfterEqual.Length > 0)
                        sAfterEqual = sAfterEqual.Substring(0, sAfterEqual.Length - 1);

                    if (iIndex > 0)
                        dico.Add(sBeforeEqual, sAfterEqual);
                }
                // The engine writes the files before they are opened, so OpenDoc finds them on
                // disk.
                CatAdaptorInfEngine engine = new CatAdaptorInfEngine(dico);
                engine.Execute();

                //As files are created into the project, problem when this project is not yet loaded
                //(it was for instance the case on retries to create file in the questioning project)
                CatNavig.OpenDoc(fname);
                CatNavig.OpenDoc(cppname);
            }

            retval = wizardResult.wizardResultSuccess;
        }
    }

    /// <summary>
    /// This class derivate the CATNewBase.InfFileEngine. It allows to process
    /// a template file of the class needed by the Wizard
    /// </summary>
    class CatAdaptorInfEngine : InfFileEngine
    {
        /// <summary>
        /// Constructor for the engine
        /// </summary>
        /// <param name="dico">Variables that can be decoded in the template</param>
        public CatAdaptorInfEngine(Dictionary<String, String> dico)
            : base(dico)
        {

        }

        /// <summary>
        /// Process the tags in the data in the located files by dico
        /// </summary>
        protected override int DecodeTags(ref String cs)
        {
            if (cs == null)
                throw new ArgumentNullException("cs");

            // A line holding an adapter tag is replaced as a whole by the generated code. The
            // source tag is checked first, and the base engine then decodes any tags left in the
            // result.
            if (cs.Contains("[!adapterSource"))
                cs = GetAdapterSourceCode();

            else
                if (cs.Contains("[!adapterHeader"))
                    cs = GetAdapterHeaderCode();

            return base.DecodeTags(ref cs);
        }

        /// <summary>
        /// Both texts are built on each call, so the interface file is read again for the header
        /// and for the source.
        /// </summary>
        private String GetAdapterSourceCode()
        {
            String sHeader = "", sSource = "";
            BuildFileContents(ref sHeader, ref sSource, Dico);

            return sSource;
        }

        private String GetAdapterHeaderCode()
        {
            String sHeader = "", sSource = "";
            BuildFileContents(ref sHeader, ref sSource, Dico);

            return sHeader;
        }

		// *********************************************************************************
		// Builds the file contants
		// *********************************************************************************
        public static void BuildFileContents(ref String sHeaderContent, ref String sCppContent, Dictionary<String, String> Dico)
		{
			// Both inputs must be non-null even though they are overwritten at the end.
			if (sHeaderContent == null)
				throw new ArgumentNullException("sHeaderContent");
            if (sCppContent == null)
                throw new ArgumentNullException("sCppContent");

			///The source code of the interface is read.
	        String sItfFile = Dico["ITF_FILE_NAME"];
	        String sClassName = Dico["ADAPTER_NAME"];
	        String sInterface = File.ReadAllText(sItfFile);

			///The comments are removed from this code.
			sInterface = RemoveComments(sInterface);

			///Split of the document by line
	        char[] cSeparators = {'\r', '\n'};
			// Splitting on '\r' and '\n' separately leaves an empty entry for each CRLF. Empty
			// entries match nothing and are skipped.
			String [] itfLines = sInterface.Split(cSeparators);
			StringBuilder sHeaderTmp = new StringBuilder();
			StringBuilder sCppTmp = new StringBuilder();
			
			int iLine = 0;
			while(iLine < itfLines.Length)
			{
				String sLine = itfLines[iLine ++];

				///case of exposition keyword : no reading of following code.
				var regexExposition = new Regex (@"(private|protected|public)[ \t]*:");
				// Access specifier lines are copied to the header, indented, and never become
				// methods.
				if (regexExposition.Match(sLine).Success)
				{
					sHeaderTmp.Append("   "+sLine+"\r\n");
					continue;
				}

				///In the case where the virtual method is defined
				///on several lines before adding the currently read line and then 
				///the following lines as an encapsulation of the virtual method without
				///the keywords virtual and = 0;
				if(sLine.Contains("virtual"))
				{
					// A virtual declaration spread over several lines is joined until a ';'
					// appears.
					while (!sLine.Contains(";"))
					    sLine += itfLines[iLine ++] + " ";
				}

				///In the case where the line contains the keyword virtual and = 0;
				///the method is encapsulated.
				var regex = new Regex (@"virtual[ \t]+(.*)=[ \t]*0");

				
				// Only pure virtual methods match. The greedy group reaches the last "= 0":
				// "virtual HRESULT Get(int a, int b = 0) const = 0;" gives "HRESULT Get(int a, int
				// b = 0) const ".
				Match match = regex.Match(sLine);
				if (match.Success)
				{
					///Cutting the method read into the prototype corresponding to the arguments
					String sArgs = match.Groups[1].Value;                       
					// The scan walks back from the last ')' and counts nesting until the matching
					// '(' is found, so parentheses inside the arguments are skipped.
					int firstClose = sArgs.LastIndexOf(')');
					int iIndex = 1;
					int iFirstOpen = -1;

					///Move backwards to find corresponding ')' and '('.
					for (int i = firstClose - 1; i >= 0; i--)
					{
						iIndex += (sArgs[i] == ')' ? 1 : 0) - (sArgs[i] == '(' ? 1 : 0);
						if (iIndex == 0)
						{
							iFirstOpen = i;
							break;
						}
					}

					///arguments of method are placed in a table
					String sDebArgs = sArgs.Substring(iFirstOpen, firstClose - iFirstOpen + 1);
					char[] cs ={','};
					String[] stArgs = sDebArgs.Split(cs);
					String sTmpArgs = "";

					///browse this table to eliminate ' = default' if it exists.
					char[] chsep ={' ', '\t' };
					foreach (String sArg in stArgs)
					{
						char[] chsep2 ={'='};
						String sargname = sArg.Split(chsep2)[0];
						// Defaults are dropped and the pieces are trimmed. "(int a, int b = 0)"
						// becomes "(int a,int b," and, after the trailing trim, "(int a,int b)".
						sTmpArgs += sargname.Trim(chsep) + ",";
					}
					char[] charsToTrim ={',', ' ', '\t', ')'};
					sTmpArgs = sTmpArgs.TrimEnd(charsToTrim) + ")";

					///we find the return value
					String sDebLine = sArgs.Substring(0, iFirstOpen);
					sDebLine = sDebLine.TrimEnd(chsep);

				    String sRoutineName = "";
					String sReturnValue = "";

					///the return value and the method name are separated.
					for (int i = sDebLine.Length - 1; i >= 0; i--)
					{
						if (sDebLine[i] == ' ' || sDebLine[i]=='\t')
						{
							// The routine name is the text after the last blank before '(', and
							// the return type is everything before it: "HRESULT Get" gives
							// "HRESULT" and "Get".
							sRoutineName = sDebLine.Substring(i + 1);
						    sReturnValue = sDebLine.Substring(0, i);
						    sReturnValue = sReturnValue.Trim(chsep);
						    break;
						}
					}

					///The creation of method is writen in a .h
					sHeaderTmp.Append("      virtual " + sReturnValue + " " + sRoutineName + sDebArgs + sArgs.Substring(firstClose + 1).TrimEnd(chsep) + ";\r\n");

					///Method implementation is written in a .cpp
					sCppTmp.Append(sReturnValue + " " + sClassName + "::" + sRoutineName + sTmpArgs + sArgs.Substring(firstClose + 1).TrimEnd(chsep) + "\r\n{");
					sCppTmp.Append("\r\n  //TODO : Add your code here");
					sCppTmp.Append("\r\n}\r\n\r\n");
				}
			}

            sHeaderContent = sHeaderTmp.ToString();
            sCppContent = sCppTmp.ToString();
		}

        /// <summary>
        /// Block comments are removed completely. A line comment is removed up to its newline, and
        /// the newline is kept so that line boundaries survive. A "//" inside a block comment does
        /// not start a line comment.
        /// </summary>
        private static String RemoveComments(String code)
        {
            StringBuilder sb = new StringBuilder();
            bool bIsComment = false;
                        
            for (int c = 0; c < code.Length; c++)
            {
                // This bound keeps the two-character lookahead inside the string. The last
                // character is always handled as plain text.
                if (c+1 < code.Length) 
                {
                    //Debut de commentaire C : /*
                    if (code[c] == '/' && code[c + 1] == '*')
                    {
                        bIsComment = true;
                        c = c + 1;
                        continue;
                    }
                    //Debut de commentaire C++ : //
                    if ( (!bIsComment) && code[c] == '/' && code[c + 1] == '/')
                    {
                        int p = code.IndexOf('\n', c+2);
                        // When no newline follows, the rest of the text is dropped. Otherwise the
                        // loop increment lands on the newline, which is then appended.
                        c = p < 0 ? code.Length : p - 1;
                        continue;
                    }
                    //Fin de commentaire C : */
                    if (bIsComment && code[c] == '*' && code[c+1] == '/')
                    {
                        bIsComment = false;
                        c = c + 1;
                        continue;
                    }
                }
                if(! bIsComment)
                    sb.Append(code[c]);

            }
            return sb.ToString();
        }

    }
}
