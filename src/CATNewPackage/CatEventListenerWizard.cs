/*
 * Implements a Visual Studio wizard that adds an event listener class to an existing plugin module
 * of a V5 framework. Execute checks the environment and module layout, shows one dialog page bound
 * to myModel, then fills the dico dictionary with names from the context, custom parameters and
 * the user's choices. Every generated text is built in the StringBuilder fields in Init, then
 * per-event Declare, then End order. The plugin's .cpp and .h are patched at marker comments, and
 * a new class .h and .cpp are written. The files written are reported in one after-event.
 */
namespace QuavaNex.VisualStudio.CATNewPackage {
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATSCMBase.Properties;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using Microsoft.Win32;
using MessageBox = System.Windows.Forms.MessageBox;

#endregion

#region

using EnvDTE;
using System.Runtime.InteropServices;

#endregion

/// <summary>
/// Wizard creating an ENOVIA V5 event listener.
/// </summary>
[Guid("D7B07C38-2DA0-483E-A4E0-C3F62F7ABBB6")]
public class CatEventListenerWizard : IDTWizard {
    /// <summary>
    /// Name substitutions shared by all text builders; keys read later include fwName, ModuleName,
    /// PROJECT_NAME, ENOClass and company, and reading any of them before it is set throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<string, string> dico = new Dictionary<string, string>();

    /// <summary>
    /// Text that replaces the //}}RegisterSection, //}}IncludeSection and //}}DestructorSection
    /// markers in the plugin .cpp, and the //}}Events marker in the plugin .h; each ends by
    /// re-emitting its marker so a later run can insert again.
    /// </summary>
    private StringBuilder sbCppRegisterSection = new StringBuilder();
    private StringBuilder sbCppIncludeSection = new StringBuilder();
    private StringBuilder sbCppdestructorSection = new StringBuilder();
    private StringBuilder sbH = new StringBuilder();

    /// <summary>
    /// Full contents of the new class .cpp and .h, written from scratch rather than patched.
    /// </summary>
    private StringBuilder sbClassCpp = new StringBuilder();
    private StringBuilder sbClassh = new StringBuilder();


    /// <summary>
    /// Bound to the dialog pane, which fills in the class name and the chosen package, class and
    /// event that Execute reads after ShowDialog.
    /// </summary>
    private NewEV5EventListenerModel myModel = new NewEV5EventListenerModel();

    /// <summary>
    /// Semicolon-terminated list of every file written, e.g. "a.cpp;a.h;", sent in the after-event.
    /// </summary>
    private string _filePaths = "";

#region IDTWizard Members

    /// <summary>
    /// Main function executed by the wizard
    /// </summary>
    void IDTWizard.Execute(object Application, IntPtr hwndOwner,
                           ref object[] contextParams, ref object[] customParams,
                           ref wizardResult retval) {
        // Only customParams is checked here; contextParams is indexed later without a null check.
        if (null == customParams) {
            throw new ArgumentNullException("customParams");
        }
        var myParams = new CatContextParams(contextParams);

#region Verifier si c'est un projet V5 ou pas

        // A mkmkbuild environment value starting with "6" marks a non-V5 setup, so the wizard
        // backs out before touching anything.
        var mkmkb = CatToolServices.Instance.GetEnvValue("mkmkbuild");
        if (!string.IsNullOrEmpty(mkmkb) && mkmkb.StartsWith("6")) {
            MessageBox.Show("Sorry, this wizard is only for V5.", "FENDELOR - New ENOVIA V5 Plugin",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Information);

            retval = wizardResult.wizardResultBackOut;
            return;
        }

#endregion

#region local directory

        var localDirectory = myParams.LocalDirectory;
        // Without a ToolsData path there is no framework root to derive, so Execute returns and
        // leaves retval as the caller passed it.
        if (null == localDirectory || !localDirectory.Contains(@"ToolsData")) return;

        // Strips the ToolsData part to get the framework root, e.g.
        // "C:\WS\Fw\ToolsData\<VisualVersion>\" becomes "C:\WS\Fw\".
        var strfwPath = localDirectory.Replace(@"\ToolsData\" + CatToolServices.VisualVersion, "");

#endregion

#region Verifier si c'est deja la version mise a jour de l'add-in ou pas

        // Context values beyond the first five are only read when the array is long enough; the
        // company entry is set only when the registry key also opens, and InitTextInCppClass needs
        // it.
        if (contextParams.Length > 5) {
            dico["prjname"] = myParams.ProjectName;
            dico["prjpath"] = strfwPath;
            dico["templatepath"] = myParams.InstallationDirectory;
            using (var regUser = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion"))
            if (regUser != null)
                dico["company"] = Settings.Default.companyName;
        }

#endregion

        // Each custom parameter is split at its last "=", both sides trimmed and the value's last
        // character dropped: "Key = Value;" gives key "Key" and value "Value". Entries without "="
        // after position 0 are not added, and Add throws on a key seen twice.
        foreach (string customParam in customParams) {
            var index = customParam.LastIndexOf("=", StringComparison.Ordinal);
            var key = customParam.Substring(0, index).Trim();
            var value = customParam.Substring(index + 1).Trim();
            if (value.Length > 0) value = value.Substring(0, value.Length - 1);
            if (index > 0) dico.Add(key, value);
        }
        // With a trailing separator GetDirectoryName only strips it, so "C:\WS\Fw\" yields "Fw";
        // without one the parent folder's name would be taken instead.
        dico["fwName"] = Path.GetFileName(Path.GetDirectoryName(strfwPath));
        dico["ModuleName"] = Path.GetFileNameWithoutExtension(myParams.ProjectName);

        // The module must already be a plugin module: "<Module>.m\src" must exist and hold at
        // least one file matching ENOVPlugin*Listener.cpp, otherwise the wizard backs out.
        var strsrcDirectory = Path.Combine(strfwPath, dico["ModuleName"] + ".m\\src");
        if (!Directory.Exists(strsrcDirectory)) {
            MessageBox.Show("Sorry, this module is not a ENOVIA plugin one.", "FENDELOR - New ENOVIA V5 Event Listener",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Information);
            retval = wizardResult.wizardResultBackOut;
            return;
        }
        var listenerFiles = Directory.EnumerateFiles(strsrcDirectory, "ENOVPlugin*Listener.cpp");
        if (null == listenerFiles || listenerFiles.Count() == 0) {
            MessageBox.Show("Sorry, this module is not a ENOVIA plugin one.", "FENDELOR - New ENOVIA V5 Event Listener",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Information);
            retval = wizardResult.wizardResultBackOut;
            return;
        }

        var wizardDlg = new XamlWizardDlg { Title = "FENDELOR - New ENOVIA V5 Event Listener" };

        myModel.NewClassName = myParams.ItemName;
        var xamlPane = new XamlNewEV5ListenerPane(myModel);
        var wpage = new WizardPage { view = xamlPane, model = this.myModel };
        wizardDlg.AddWizardPage(wpage);
        wizardDlg.StartDialog();

        // BackOut is the result if ShowDialog throws; a false or null dialog result turns it into
        // Cancel.
        retval = wizardResult.wizardResultBackOut;
        var res = wizardDlg.ShowDialog();
        if (res == null || !res.Value) {
            retval = wizardResult.wizardResultCancel;
            return;
        }

        // These entries must be set before UpdateDicoFile and the Init methods, which all read
        // PROJECT_NAME or ENOClass.
        dico["PROJECT_NAME"] = myModel.NewClassName;
        dico["ENOPackage"] = myModel.eepackage.Name;
        dico["ENOClass"] = myModel.eeclass.Name;
        dico["ENOEventIce"] = myModel.eeEvent.Name;

        // Appends the new class to the framework's .dico file and returns that file's path for the
        // lookup further down.
        var dicofile = UpdateDicoFile(strfwPath);
        var prjName = dico["PROJECT_NAME"];
        // For a class named MyL and event interface CATIX this gives pointer "_pMyL" and handler
        // "hCATIXMyL", shared by the plugin .cpp and .h texts.
        var mainObjectPtr = "_p" + prjName;
        var handler = "h" + myModel.eeEvent.EventInterface + prjName;
        // Init must come before the per-event Declare calls and End after them, because each
        // builder is assembled in file order; the builders are fields and are never cleared.
        InitTextsInCppPlugin(mainObjectPtr, handler);
        InitTextInHPlugin(mainObjectPtr);

        InitTextInCppClass(myModel);
        InitTextInHClass(myModel);


        // Only the chosen class's events whose EventInterface matches the selected event's
        // interface get handler methods, each as an onBefore and onAfter pair.
        var evts = new List<PackageClassEvent>(myModel.eeclass.Event.Where(i => i.EventInterface == myModel.eeEvent.EventInterface));

        if (null != evts) {
            foreach (var evt in evts) {
                var methodName = evt.Name;

                DeclareMethodInCppPlugin(myModel, prjName, handler, methodName);
                DeclareMethodInHPlugin(prjName, methodName);

                DeclareMethodInCppClass(methodName, myModel);
                DeclareMethodInHClass(prjName, methodName);
            }
        }

        EndTextInCppPlugin();
        EndTextInHPlugin();
        EndTextInHClass();


        // The first .dico line containing ENOVISessionEvent after its first character names the
        // plugin source; its first whitespace-separated token is the plugin's file name without
        // extension.
        var dicoLines = File.ReadAllLines(dicofile);
        var sessionEventLine = dicoLines.FirstOrDefault(cs => cs.IndexOf("ENOVISessionEvent") > 0);
        // Without such a line no file is written, yet the after-event is still sent with an empty
        // path list and the result is success.
        if (!String.IsNullOrEmpty(sessionEventLine)) {
            var fileShortName = sessionEventLine.Split()[0];

            SaveCppPluginModifications(strfwPath, fileShortName);
            SaveHPluginModifications(strfwPath, fileShortName);

            SaveCppClass(strfwPath);
            SaveHClass(strfwPath);
        }
        var evtArgs = new CatAfterEventArgs(_filePaths, "", CATCommands.CATCmdNewFile, 0);
        CatEventManager.Instance().SendAfterEvent(evtArgs);

        retval = wizardResult.wizardResultSuccess;
    }



#endregion

    #region Methods working with dico file
    /// <summary>
    /// update the file dico
    /// </summary>
    private string UpdateDicoFile(string fwPath) {
        // Creates the CNext, code and dictionary folders under the framework root if absent, but
        // only appends to "<fwName>.dico" when it already exists, writing a line such as "MyL
        // CATIX libMyMod". Execute then reads the returned path, so the file must already exist
        // there.
        var documentDirectory = Path.Combine(fwPath, CATWorkshop.CNext.ToString());
        var codeDirectory = Path.Combine(documentDirectory, CATWorkshop.code.ToString());
        if (!Directory.Exists(codeDirectory))
            Directory.CreateDirectory(codeDirectory);
        var dicoDirectory = Path.Combine(codeDirectory, CATWorkshop.dictionary.ToString());
        if (!Directory.Exists(dicoDirectory))
            Directory.CreateDirectory(dicoDirectory);

        var dicoPath = Path.Combine(dicoDirectory, dico["fwName"] + ".dico");
        if (File.Exists(dicoPath)) {
            using (var sw = new StreamWriter(dicoPath, true)) {
                sw.WriteLine(dico["PROJECT_NAME"] + " " + myModel.eeEvent.EventInterface + " lib" + dico["ModuleName"]);
            }
        }
        return dicoPath;
    }
    #endregion

    #region manage the files (H) of the plugin
    /// <summary>
    /// Declares the listener object pointer as a member of the plugin class.
    /// </summary>
    private void InitTextInHPlugin(string mainObjectPtr) {
        sbH.Append("CATBaseUnknown *" + mainObjectPtr + ";\r\n");
    }

    /// <summary>
    /// Declares the two subscription cookie fields whose addresses DeclareMethodInCppPlugin passes
    /// to Subscribe, e.g. "_MyLonBeforeSave" and "_MyLonAfterSave".
    /// </summary>
    private void DeclareMethodInHPlugin(string mainObject, string methodName) {
        sbH.Append("unsigned long _" + mainObject + "onBefore" + methodName + ";\r\n");
        sbH.Append("unsigned long _" + mainObject + "onAfter" + methodName + ";\r\n");
    }
    /// <summary>
    /// Re-emits the marker after the inserted lines so the next listener can be added at the same
    /// place.
    /// </summary>
    private void EndTextInHPlugin() {
        sbH.Append("\r\n//}}Events");
    }

    /// <summary>
    /// Replaces the //}}Events marker in
    /// "&lt;Module&gt;.m\LocalInterfaces\&lt;fileShortName&gt;.h"; a missing file is skipped
    /// silently and not added to the path list.
    /// </summary>
    private void SaveHPluginModifications(string fwPath, string fileShortName) {
        var str = Path.Combine(fwPath, dico["ModuleName"] + ".m\\LocalInterfaces\\" + fileShortName + ".h");
        if (File.Exists(str)) {
            var txt = File.ReadAllText(str);
            txt = txt.Replace("//}}Events", sbH.ToString());
            File.WriteAllText(str, txt);
            _filePaths = _filePaths + str + ";";
            CatNavig.OpenDoc(str);
        }
    }

    #endregion

    #region manage the files (cpp) of the plugin
    /// <summary>
    /// Creates the listener in the register section and wraps it in the handler smart pointer,
    /// includes its header and the event interface header, and releases and nulls the pointer in
    /// the destructor section.
    /// </summary>
    private void InitTextsInCppPlugin(string mainObjectPtr, string handler) {
        sbCppRegisterSection.Append(mainObjectPtr + "= new " + dico["PROJECT_NAME"] + "();\r\n");
        sbCppRegisterSection.Append("CATBaseUnknown_var " + handler + "(" + mainObjectPtr + ");\r\n");
        sbCppRegisterSection.Append("usTypeName= \"" + dico["ENOClass"] + "\";\r\n");

        sbCppIncludeSection.Append("#include \"" + dico["PROJECT_NAME"] + ".h\"\r\n");
        sbCppIncludeSection.Append("#include \"" + myModel.eeEvent.EventInterface + ".h\"\r\n");
        sbCppIncludeSection.Append("//}}IncludeSection\r\n");

        sbCppdestructorSection.Append("if (NULL != " + mainObjectPtr + ")\r\n{\r\n");
        sbCppdestructorSection.Append(mainObjectPtr + "->Release();\r\n");
        sbCppdestructorSection.Append(mainObjectPtr + " = NULL;\r\n}\r\n");
        sbCppdestructorSection.Append("//}}DestructorSection\r\n");
    }

    /// <summary>
    /// Per event, writes two Subscribe calls on the same event name and type: one with
    /// EventFireBefore storing into the onBefore cookie, one with EventFireAfter into the onAfter
    /// cookie. Each returns early from the generated method on a failed HRESULT.
    /// </summary>
    private void DeclareMethodInCppPlugin(NewEV5EventListenerModel myModel, string mainObject, string handler, string methodName) {

        sbCppRegisterSection.Append("usEventName= \"" + methodName + "\";\r\n");
        sbCppRegisterSection.Append("Rc= hEventManager->Subscribe( usEventName, usTypeName," + handler + ",\r\n");
        sbCppRegisterSection.Append("\tIID_" + myModel.eeEvent.EventInterface + ", &_" + mainObject + "onBefore" + methodName + ", ENOVIEvent::EventFireBefore );\r\n");
        sbCppRegisterSection.Append("if(FAILED(Rc)) return Rc;\r\n");
        sbCppRegisterSection.Append("\r\n");

        sbCppRegisterSection.Append("usEventName= \"" + methodName + "\";\r\n");
        sbCppRegisterSection.Append("Rc= hEventManager->Subscribe( usEventName, usTypeName," + handler + ",\r\n");
        sbCppRegisterSection.Append("\tIID_" + myModel.eeEvent.EventInterface + ", &_" + mainObject + "onAfter" + methodName + ", ENOVIEvent::EventFireAfter );\r\n");
        sbCppRegisterSection.Append("if(FAILED(Rc)) return Rc;\r\n");
        sbCppRegisterSection.Append("\r\n");
    }
    /// <summary>
    /// The register text ends with its marker again, like the include and destructor texts.
    /// </summary>
    private void EndTextInCppPlugin() {
        sbCppRegisterSection.Append("\r\n//}}RegisterSection");
    }

    /// <summary>
    /// All three markers are replaced in one read and write of the plugin .cpp; if the file is
    /// missing nothing is written.
    /// </summary>
    private void SaveCppPluginModifications(string fwPath, string fileShortName) {
        var str = Path.Combine(fwPath, dico["ModuleName"] + ".m\\src\\" + fileShortName + ".cpp");
        if (File.Exists(str)) {
            var txt = File.ReadAllText(str);
            txt = txt.Replace("//}}IncludeSection", sbCppIncludeSection.ToString());
            txt = txt.Replace("//}}RegisterSection", sbCppRegisterSection.ToString());
            txt = txt.Replace("//}}DestructorSection", sbCppdestructorSection.ToString());
            File.WriteAllText(str, txt);
            _filePaths = _filePaths + str + ";";
            CatNavig.OpenDoc(str);
        }
    }
    #endregion

    #region manage the header (h) of the new class

    /// <summary>
    /// Writes the class header up to the open //{{Methods block, including the include guard, the
    /// export macro from ModuleName and the onKo declaration; EndTextInHClass closes the block, the
    /// class and the guard.
    /// </summary>
    private void InitTextInHClass(NewEV5EventListenerModel myModel) {
        sbClassh.Append("// COPYRIGHT \r\n");
        sbClassh.Append("//===================================================================\r\n\r\n");
        sbClassh.Append("// " + dico["PROJECT_NAME"] + ".h\r\n");
        sbClassh.Append("// Provide implementation to interface\r\n");
        sbClassh.Append("//{{ITF\r\n//   " + myModel.eeEvent.EventInterface + "\r\n//}}ITF\r\n//\r\n");
        sbClassh.Append("//===================================================================\r\n\r\n");
        sbClassh.Append("// Usage notes:\r\n\r\n");
        sbClassh.Append("//===================================================================\r\n");
        sbClassh.Append("//CAA2 Wizard Generation Report\r\n");
        sbClassh.Append("//{{REPORT\r\n");
        sbClassh.Append("// ENOVIATYPE: " + dico["ENOClass"] + "\r\n");
        sbClassh.Append("// IMPLEMENTATION\r\n");
        sbClassh.Append("// TIE: " + myModel.eeEvent.EventInterface + "\r\n");
        sbClassh.Append("//REPORT}}\r\n");
        sbClassh.Append("//End CAA2 Wizard Generation Report\r\n\r\n");
        sbClassh.Append("//     Creation: Code generated by the CAA wizard  \r\n");
        sbClassh.Append("//===================================================================\r\n\r\n");
        sbClassh.Append("#ifndef " + dico["PROJECT_NAME"] + "_H\r\n");
        sbClassh.Append("#define " + dico["PROJECT_NAME"] + "_H\r\n\r\n");
        sbClassh.Append("#include \"" + dico["ModuleName"] + ".h\"\r\n");
        sbClassh.Append("#include \"CATBaseUnknown.h\"\r\n");
        sbClassh.Append("//{{IncludeSection\r\n");
        sbClassh.Append("#include \"" + myModel.eeEvent.EventInterface + ".h\"\r\n");
        sbClassh.Append("//}}IncludeSection\r\n");
        sbClassh.Append("//-----------------------------------------------------------------------\r\n\r\n\r\n");
        sbClassh.Append("/**\r\n * Class .\r\n");
        sbClassh.Append("* \r\n");
        sbClassh.Append("* Using this prefered syntax will enable mkdoc to document your class.\r\n");
        sbClassh.Append("*/\r\n\r\n");
        sbClassh.Append("class ExportedBy" + dico["ModuleName"] + " " + dico["PROJECT_NAME"] + ": public CATBaseUnknown\r\n");
        sbClassh.Append("{\r\n");
        sbClassh.Append("CATDeclareClass;\r\n");
        sbClassh.Append("\r\n");
        sbClassh.Append("public:\r\n");
        sbClassh.Append("\r\n");
        sbClassh.Append("\r\n");
        sbClassh.Append("// Standard constructors and destructors for an implementation class\r\n");
        sbClassh.Append("// -----------------------------------------------------------------\r\n");
        sbClassh.Append("\r\n");
        sbClassh.Append(dico["PROJECT_NAME"] + " ();\r\n");
        sbClassh.Append("virtual ~" + dico["PROJECT_NAME"] + " ();\r\n");
        sbClassh.Append("\r\n");
        sbClassh.Append("//{{Methods\r\n");
        sbClassh.Append("/**\r\n");
        sbClassh.Append("* Implements a function from an interface.\r\n");
        sbClassh.Append("* @see .#onKo\r\n");
        sbClassh.Append("*/\r\n");
        sbClassh.Append("HRESULT onKo(const ENOVIEvent_var& iRaisedEvent,HRESULT& ioNotifyReturnCode);\r\n");
    }

    /// <summary>
    /// Declares the onBefore and onAfter handlers for one event with the ENOVIEvent_var and HRESULT
    /// reference signature that the generated .cpp defines.
    /// </summary>
    private void DeclareMethodInHClass(string mainObject, string methodName) {
        sbClassh.Append("/**\r\n");
        sbClassh.Append("* Implements a function from an interface.\r\n");
        sbClassh.Append("* @see .#onBefore" + methodName + "\r\n");
        sbClassh.Append("*/\r\n");
        sbClassh.Append("HRESULT onBefore" + methodName + "(const ENOVIEvent_var& iRaisedEvent,HRESULT& ioNotifyReturnCode);\r\n");
        sbClassh.Append("\r\n");
        sbClassh.Append("\r\n");

        sbClassh.Append("/**\r\n");
        sbClassh.Append("* Implements a function from an interface.\r\n");
        sbClassh.Append("* @see .#onAfter" + methodName + "\r\n");
        sbClassh.Append("*/\r\n");
        sbClassh.Append("HRESULT onAfter" + methodName + "(const ENOVIEvent_var& iRaisedEvent,HRESULT& ioNotifyReturnCode);\r\n");
    }
    /// <summary>
    /// Closes the methods block, declares the private copy constructor and assignment operator,
    /// then the class and #endif.
    /// </summary>
    private void EndTextInHClass() {
        sbClassh.Append("//}}Methods\r\n");
        sbClassh.Append("\r\n");
        sbClassh.Append("private:\r\n");
        sbClassh.Append("\r\n");
        sbClassh.Append("// The copy constructor and the equal operator must not be implemented\r\n");
        sbClassh.Append("// -------------------------------------------------------------------\r\n");
        sbClassh.Append("\r\n");
        sbClassh.Append(dico["PROJECT_NAME"] + " (" + dico["PROJECT_NAME"] + " &);\r\n");
        sbClassh.Append(dico["PROJECT_NAME"] + "& operator=(" + dico["PROJECT_NAME"] + "&);\r\n");
        sbClassh.Append("\r\n};\r\n\r\n");
        sbClassh.Append("//-----------------------------------------------------------------------\r\n\r\n");
        sbClassh.Append("#endif\r\n");
    }

    /// <summary>
    /// Overwrites any existing header of the same name in LocalInterfaces.
    /// </summary>
    private void SaveHClass(string fwPath) {
        var str = Path.Combine(fwPath, dico["ModuleName"] + ".m\\LocalInterfaces\\" + dico["PROJECT_NAME"] + ".h");
        File.WriteAllText(str, sbClassh.ToString());
        _filePaths = _filePaths + str + ";";
        CatNavig.OpenDoc(str);
    }
    #endregion

    #region manage the source (cpp) of the new class

    private void InitTextInCppClass(NewEV5EventListenerModel myModel) {
        sbClassCpp.Append("// COPYRIGHT " + dico["company"] + "\r\n");
        sbClassCpp.Append("\r\n");
        sbClassCpp.Append("//===================================================================\r\n");
        sbClassCpp.Append("//\r\n");
        sbClassCpp.Append("//  " + dico["PROJECT_NAME"] + ".cpp\r\n");
        sbClassCpp.Append("//===================================================================\r\n");
        sbClassCpp.Append("//\r\n");
        sbClassCpp.Append("// Usage notes:\r\n\r\n");
        sbClassCpp.Append("//===================================================================\r\n");
        sbClassCpp.Append("//     Creation: Code generated by the CAA wizard\r\n");
        sbClassCpp.Append("//===================================================================\r\n\r\n");
        sbClassCpp.Append("#include \"" + dico["PROJECT_NAME"] + ".h\"\r\n\r\n\r\n");
        sbClassCpp.Append("CATImplementClass( " + dico["PROJECT_NAME"] + ",\r\n");
        sbClassCpp.Append("Implementation,\r\n");
        sbClassCpp.Append("CATBaseUnknown,\r\n");
        sbClassCpp.Append("CATNull );\r\n\r\n\r\n");
        sbClassCpp.Append("//-----------------------------------------------------------------------------\r\n");
        sbClassCpp.Append("// " + dico["PROJECT_NAME"] + " : constructor\r\n");
        sbClassCpp.Append("//-----------------------------------------------------------------------------\r\n");
        sbClassCpp.Append("\r\n");
        sbClassCpp.Append(dico["PROJECT_NAME"] + "::" + dico["PROJECT_NAME"] + "():\r\n");
        sbClassCpp.Append("CATBaseUnknown()\r\n");
        sbClassCpp.Append("{\r\n");
        sbClassCpp.Append("\r\n}\r\n\r\n");
        sbClassCpp.Append("//-----------------------------------------------------------------------------\r\n");
        sbClassCpp.Append("// " + dico["PROJECT_NAME"] + " : destructor\r\n");
        sbClassCpp.Append("//-----------------------------------------------------------------------------\r\n");
        sbClassCpp.Append("\r\n");
        sbClassCpp.Append(dico["PROJECT_NAME"] + "::~" + dico["PROJECT_NAME"] + "()\r\n");
        sbClassCpp.Append("{\r\n\r\n}\r\n\r\n");
        sbClassCpp.Append("// Tie the implementation to its interface\r\n");
        sbClassCpp.Append("// ---------------------------------------\r\n");
        sbClassCpp.Append("\r\n");
        sbClassCpp.Append("//{{TIE\r\n");
        sbClassCpp.Append("#include \"TIE_" + myModel.eeEvent.EventInterface + ".h\"\r\n");
        sbClassCpp.Append("TIE_" + myModel.eeEvent.EventInterface + "( " + dico["PROJECT_NAME"] + " );\r\n");
        sbClassCpp.Append("//}}TIE\r\n\r\n");
        sbClassCpp.Append("\r\n");
        sbClassCpp.Append("//-----------------------------------------------------------------------------\r\n");
        sbClassCpp.Append("// Implements CATIDocRevEventListener::onKo\r\n");
        sbClassCpp.Append("//-----------------------------------------------------------------------------\r\n");
        sbClassCpp.Append("\r\n");
        sbClassCpp.Append("HRESULT " + dico["PROJECT_NAME"] + "::onKo(const ENOVIEvent_var& iRaisedEvent,HRESULT& ioNotifyReturnCode)\r\n");
        sbClassCpp.Append("{\r\n\r\nreturn S_OK;\r\n}\r\n\r\n");
    }

    /// <summary>
    /// Defines one onBefore and one onAfter stub for an event, each only returning S_OK.
    /// </summary>
    private void DeclareMethodInCppClass(string methodName, NewEV5EventListenerModel myModel) {
        sbClassCpp.Append("//-----------------------------------------------------------------------------\r\n");
        sbClassCpp.Append("// Implements " + myModel.eeEvent.EventInterface + "::onBefore" + methodName + "\r\n");
        sbClassCpp.Append("//-----------------------------------------------------------------------------\r\n\r\n");
        sbClassCpp.Append("HRESULT " + dico["PROJECT_NAME"] + "::onBefore" + methodName + "(const ENOVIEvent_var& iRaisedEvent,HRESULT& ioNotifyReturnCode)\r\n{\r\n\r\n");
        sbClassCpp.Append("return S_OK;\r\n");
        sbClassCpp.Append("}\r\n\r\n");

        sbClassCpp.Append("//-----------------------------------------------------------------------------\r\n");
        sbClassCpp.Append("// Implements " + myModel.eeEvent.EventInterface + "::onAfter" + methodName + "\r\n");
        sbClassCpp.Append("//-----------------------------------------------------------------------------\r\n\r\n");
        sbClassCpp.Append("HRESULT " + dico["PROJECT_NAME"] + "::onAfter" + methodName + "(const ENOVIEvent_var& iRaisedEvent,HRESULT& ioNotifyReturnCode)\r\n{\r\n\r\n");
        sbClassCpp.Append("return S_OK;\r\n");
        sbClassCpp.Append("}\r\n\r\n");
    }
    /// <summary>
    /// Overwrites any existing .cpp of the same name in the module's src folder.
    /// </summary>
    private void SaveCppClass(string fwPath) {
        var str = Path.Combine(fwPath, dico["ModuleName"] + ".m\\src\\" + dico["PROJECT_NAME"] + ".cpp");
        File.WriteAllText(str, sbClassCpp.ToString());
        _filePaths = _filePaths + str + ";";
        CatNavig.OpenDoc(str);
    }
    #endregion
}
}
