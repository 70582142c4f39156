/*
 * Runs an item wizard that collects object-modeler component settings from a dialog, turns them
 * into a string dictionary of template keys, and hands that dictionary to CATOMInfEngine for file
 * generation. Execute first checks the context: the directory must lie in a ToolsData tree and the
 * project must be a module. It then shows the dialog and fills the dictionary in a fixed order:
 * extension type, header folder by exposition, module name and path, context values, custom
 * parameters, and one NewItfN entry per chosen interface. CATOMInfEngine reads those NewItfN
 * entries back while expanding three template tags. The tags become TIE/BOA declarations, method
 * declarations, and stub implementations copied from the interfaces' headers. After generation,
 * Execute appends one line per interface to the framework's dictionary file and opens that file.
 */
using System;
using System.Linq;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog.model;
using QuavaNex.VisualStudio.CATWSDialog.New;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;


namespace QuavaNex.VisualStudio.CATNewPackage
{
  using System.IO;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;
  using EnvDTE;

  using Window = System.Windows.Window;

  [Guid("7BEE0457-2416-42FF-92F2-DA99625DBD92")]
  public class CatObjModWizard : IDTWizard
  {
    /// <summary>
    /// The result stays wizardResultBackOut on every early return. Only a project that is not a
    /// module sets Failure, and only a run that reaches the end sets Success.
    /// </summary>
    public void Execute(object application, IntPtr hwndOwner, ref object[] contextParams, ref object[] customParams, ref wizardResult retval)
    {
      if (customParams == null)
        throw new ArgumentNullException("customParams");
      var lContextParams = new CatContextParams(contextParams);
      retval = wizardResult.wizardResultBackOut;
      string localDirectory = lContextParams.LocalDirectory;
      // Only a directory inside a ToolsData tree is accepted, because that segment and the version
      // folder after it are later stripped to find the project folder.
      if (localDirectory == null || !localDirectory.Contains("ToolsData"))
        return;
      string prjname = lContextParams.ProjectName;
      if (!(CatModule.IsAModule(prjname)))
      {
        MessageBox.Show(CATNewPackage_nls.NotAModuleProject);
        retval = wizardResult.wizardResultFailure;
      }
      else
      {
        // Execute reads every user choice from this same model object once the dialog returns.
        var wizardModel = new NewObjModelerWizardModel(lContextParams.ItemName);
        var lWizard = new XamlNewObjModelerWizard(wizardModel)
        {
          Title = "FENDELOR - New Object Modeler Component"
        };
        lWizard.Init();

        bool? dialogResult = lWizard.ShowDialog();
        // Cancel (false) and a dialog closed without a result (null) both leave the BackOut
        // result.
        if (dialogResult == false || dialogResult == null)
          return;

        // Keys are added with Add, so a key set twice raises ArgumentException. This happens, for
        // example, when a custom parameter repeats a key written earlier.
        var dico = new System.Collections.Generic.Dictionary<string, string>();

        string BOA = wizardModel.BOAInterface;
        string ParentClass = wizardModel.ParentClass;
        NewClassPaneModel.Exposition exposition = wizardModel.ClassExposition;

        if (prjname == null)
          return;
        // Removes "\ToolsData\<version>" to get the project folder. A LocalDirectory of
        // ws\Fw\ToolsData\<version> gives ws\Fw, and fullPath becomes ws\Fw\<prjname>.
        string prjpath = localDirectory.Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");
        string fullPath = Path.Combine(prjpath, prjname);

        string headerpath = "";


        // Each extension type fixes IMPL_TYPE, BASE_CLASS and IMPL_SRC. Only CacheExtension takes
        // its base class from the BOA interface, falling back to CATNull when none is given. Only
        // Default ignores the associated feature. A value outside these five cases adds none of
        // the three keys.
        switch (wizardModel.OMExtensionType)
        {
          case NewObjModelerWizardModel.Extension.ExtensionType_CacheExtension:
            dico.Add("IMPL_TYPE", "CacheExtension");
            dico.Add("BASE_CLASS", (String.IsNullOrEmpty(BOA)) ? "CATNull" : BOA);
            dico.Add("IMPL_SRC", wizardModel.AssociatedFeature);
            break;
          case NewObjModelerWizardModel.Extension.ExtensionType_CodeExtension:
            dico.Add("IMPL_TYPE", "CodeExtension");
            dico.Add("BASE_CLASS", "CATBaseUnknown");
            dico.Add("IMPL_SRC", wizardModel.AssociatedFeature);
            break;
          case NewObjModelerWizardModel.Extension.ExtensionType_DataExtension:
            dico.Add("IMPL_TYPE", "DataExtension");
            dico.Add("BASE_CLASS", "CATNull");
            dico.Add("IMPL_SRC", wizardModel.AssociatedFeature);
            break;
          case NewObjModelerWizardModel.Extension.ExtensionType_Default:
            dico.Add("IMPL_TYPE", "Implementation");
            dico.Add("BASE_CLASS", "CATBaseUnknown");
            dico.Add("IMPL_SRC", "CATNull");
            break;
          case NewObjModelerWizardModel.Extension.ExtensionType_TransientExtension:
            dico.Add("IMPL_TYPE", "TransientExtension");
            dico.Add("BASE_CLASS", "CATNull");
            dico.Add("IMPL_SRC", wizardModel.AssociatedFeature);
            break;
        }

        // check for correct interface Exposition
        switch (exposition)
        {
          // Local is the only exposition placed under the module folder (fullPath); Private,
          // Protected and Public use the matching folder under the project folder prjpath.
          case NewClassPaneModel.Exposition.Local:
            headerpath = Path.Combine(fullPath, "LocalInterfaces");
            break;
          case NewClassPaneModel.Exposition.Private:
            headerpath = Path.Combine(prjpath, "PrivateInterfaces");
            break;
          case NewClassPaneModel.Exposition.Protected:
            headerpath = Path.Combine(prjpath, "ProtectedInterfaces");
            break;
          case NewClassPaneModel.Exposition.Public:
            headerpath = Path.Combine(prjpath, "PublicInterfaces");
            break;
        }
        // Every non-Local exposition adds EXPORT_NEEDED; Local adds no such key at all.
        if (exposition != NewClassPaneModel.Exposition.Local)
          dico.Add("EXPORT_NEEDED", "aaa");

        dico.Add("HEADER_PATH", headerpath);
        // The module name drops any extension: a project named Mod.m yields Mod.
        dico.Add("MODULE_NAME", Path.GetFileNameWithoutExtension(prjname));
        dico.Add("MODULE_PATH", fullPath);


        // An empty parent class adds no BASE_NAME key, rather than an empty value.
        if (ParentClass.Length > 0)
          dico.Add("BASE_NAME", ParentClass);

        // This block runs only when more than five context parameters arrived. The dictionary-file
        // step below falls back to PROJECT_NAME, which only this block sets.
        if (contextParams.Length > 5)
        {
          dico.Add("prjname", lContextParams.ProjectName);
          dico.Add("PROJECT_NAME", lContextParams.ItemName);
          dico.Add("prjpath", lContextParams.LocalDirectory);
          dico.Add("templatepath", lContextParams.InstallationDirectory);
          // company is added only when this registry key opens; its value comes from the package
          // settings, not from the key.
          using (Microsoft.Win32.RegistryKey win = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion"))
          if (win != null)
          {
            string company = CATSCMBase.Properties.Settings.Default.companyName;
            dico.Add("company", company);
          }
        }

        // Each custom parameter is split at its last '=', and the trimmed value loses its final
        // character: "KEY=abc;" gives KEY -> abc. A parameter whose '=' sits at index 0 is not
        // added.
        foreach (string param in customParams)
        {
          int equal = param.LastIndexOf("=", StringComparison.Ordinal);
          string nstr = param.Substring(0, equal).Trim();
          string vstr = param.Substring(equal + 1).Trim();
          if (vstr.Length > 0)
            vstr = vstr.Substring(0, vstr.Length - 1);

          if (equal > 0)
            dico.Add(nstr, vstr);
        }

        // Interfaces are stored as NewItf0, NewItf1, ... in selection order. CATOMInfEngine finds
        // them by this prefix and splits each value at '-', as in TIE-CATIFoo.
        int i = 0;
        foreach (string s in wizardModel.InterfacesToImplement)
          dico.Add("NewItf" + Convert.ToString(i++), s);

        // Generation runs here, before the dictionary file is touched, using the dictionary
        // exactly as filled above.
        var infEngine = new CATOMInfEngine(dico);
        infEngine.Execute();

        // force editor for CAADictionaryTool.dic file
        string fpath = lContextParams.LocalDirectory;
        if (fpath != null && fpath.Contains("ToolsData"))
          fpath = fpath.Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");

        // Nothing is written to the dictionary file when no interface was chosen.
        if (fpath != null && wizardModel.InterfacesToImplement.Count() > 0)
        {
          var lInfo = new DirectoryInfo(fpath);
          // folderName is the last segment of the stripped directory, taken before fpath is
          // extended, and it names the dictionary file.
          string folderName = lInfo.Name;

          fpath += String.Format("CNext{0}code{0}dictionary", Path.DirectorySeparatorChar);
          if (!Directory.Exists(fpath))
            Directory.CreateDirectory(fpath);

          fpath += String.Format("{0}{1}.dic", Path.DirectorySeparatorChar, folderName);
          // A non-internal licence writes to a file ending in .dico instead of .dic.
          if (!CatLicenseManager.IsInternal())
            fpath += "o";
          // An existing read-only file is switched to normal attributes after the user is told, so
          // the append below can open it.
          if (File.Exists(fpath))
          {
            bool isreadonly = (File.GetAttributes(fpath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            if (isreadonly)
            {
              MessageBox.Show(String.Format(CATNewPackage_nls.ItemWasSetToReadWriteMode, fpath));
              File.SetAttributes(fpath, FileAttributes.Normal);
            }
          }
          // The file is opened for appending, so earlier entries remain and each run adds its own
          // block.
          using (StreamWriter writer = new StreamWriter(fpath, true))
          {
            // With no associated feature, the component name stands in for it, so PROJECT_NAME
            // must exist in that case.
            string pName = wizardModel.AssociatedFeature;
            if (pName.Length < 1)
              pName = dico["PROJECT_NAME"];

            foreach (string s in wizardModel.InterfacesToImplement)
            {
              // Takes the text after the last '-'. For TIE-CATIFoo with module Mod and feature
              // Feat, this writes "Feat CATIFoo libMod".
              string cname = s.Substring(s.LastIndexOf('-') + 1);
              writer.WriteLine(pName + " " + cname + " lib" + dico["MODULE_NAME"]);
            }
            // A blank separator line closes this run's block.
            writer.WriteLine(" ");
            writer.Flush();
          }
          CatNavig.OpenDoc(fpath);
        }

        retval = wizardResult.wizardResultSuccess;
      }
    }

  }

  /// <summary>
  /// A template engine that adds three tag expansions to InfFileEngine, each driven by the NewItfN
  /// dictionary entries. Every other template line is left to the base class.
  /// </summary>
  class CATOMInfEngine : InfFileEngine
  {
    /// <summary>
    /// Joins tokens, each followed by a space: [HRESULT, Foo::Get(int)] becomes "HRESULT
    /// Foo::Get(int) ".
    /// </summary>
    static Func<string, string, string> s_reducer = (current, chn) => current + chn + " ";
    public CATOMInfEngine(System.Collections.Generic.Dictionary<string, string> dico)
      : base(dico)
    {
      // Construction copies the current workspace path into the temporary workspace path of the
      // shared CatToolServices instance, before Execute runs.
      CatToolServices.Instance.TempWorkspacePath = CatToolServices.Instance.CurrentWorkspacePath;
    }

    /// <summary>
    /// For each handled tag, the generated text is written directly to _swDest and cs is cleared,
    /// so the base receives an empty string instead of the tag line. Lines without these tags reach
    /// the base unchanged.
    /// </summary>
    protected override int DecodeTags(ref string cs)
    {
      if (cs == null)
        throw new ArgumentNullException("cs");
      if (cs.Contains("[!ItfDeclarations"))
      {
        foreach (var key in Dico.Keys)
        {
          if (!key.StartsWith("NewItf", StringComparison.Ordinal))
            continue;

          string itf = Dico[key];
          string[] itfParts = itf.Split('-');

          // Only values with exactly one '-' are declared. For component Comp, TIE-CATIFoo writes
          // #include "TIE_CATIFoo.h" and TIE_CATIFoo(Comp);, BOA-X writes
          // CATImplementBOA(X,Comp);, and any other prefix produces a TIEchain declaration.
          if (itfParts.Length == 2)
          {
            if (itfParts[0] == "TIE")
            {
              // Declaration of TIE
              _swDest.WriteLine("#include \"TIE_{0}.h\"", itfParts[1]);
              _swDest.WriteLine("TIE_{0}({1});", itfParts[1], Dico["PROJECT_NAME"]);
            }
            else if (itfParts[0] == "BOA")
            {
              // Declaration of BOA
              _swDest.WriteLine("CATImplementBOA({0},{1});", itfParts[1], Dico["PROJECT_NAME"]);
            }
            else
            {
              // Declaration of TIECHAIN - default
              _swDest.WriteLine("#include \"TIE_{0}.h\"", itfParts[1]);
              _swDest.WriteLine("TIEchain_{0}({1});", itfParts[1], Dico["PROJECT_NAME"]);
            }
            cs = "";
          }
        }
        cs = "";
      }
      else if (cs.Contains("[!IceMethods]"))
      {
        cs = "";

        foreach (var key in Dico.Keys)
        {
          if (!key.StartsWith("NewItf", StringComparison.Ordinal))
            continue;

          string itf = Dico[key];
          string[] itfParts = itf.Split('-');

          if (itfParts.Length > 0)
          {
            // The framework name is the parent folder of MODULE_PATH: ws\Fw\Mod.m gives Fw, which
            // is used with prjname to locate the interface header.
            string modname = Path.GetDirectoryName(Dico["MODULE_PATH"]);
            modname = Path.GetFileName(modname);

            string path = CatNavig.SearchCorrespondingHeader(modname, Dico["prjname"], itfParts[1] + ".h");

            // An interface whose header path does not exist adds nothing beyond being skipped.
            if (File.Exists(path))
            {
              _swDest.WriteLine("\t//------------------------------------");
              _swDest.WriteLine("\t//\t" + itfParts[1]);
              _swDest.WriteLine("\t//------------------------------------");
              using (StreamReader reader = new StreamReader(path))
              {
                string line = "";

                // Skips ahead to the first line containing both "class" and ":", which is the
                // class declaration with its base list, or stops at end of file.
                while ((line != null) && ((!line.Contains("class")) || (!line.Contains(":"))) && (!reader.EndOfStream))
                  line = reader.ReadLine();

                line = "";
                // Lines accumulate in line until a pure-virtual marker (=0 or = 0) appears, so a
                // declaration split over several lines is emitted as one. A '{' resets the buffer,
                // a '}' ends the scan, and CATDeclareInterface lines are dropped.
                do
                {
                  line = line + "\r\n" + reader.ReadLine();

                  // Removes comments from header 
                  int cindex = line.IndexOf("////", StringComparison.Ordinal);
                  if (cindex > 0)
                    line = line.Substring(0, cindex);

                  if (line.Contains("{"))
                  {
                    line = "";
                    continue;
                  }
                  if (line.Contains("}"))
                    break;
                  if (line.Contains("CATDeclareInterface"))
                  {
                    line = "";
                    continue;
                  }

                  if (!line.Contains("=0") && !line.Contains("= 0"))
                    continue;

                  // Removes comments in header
                  // Uncomments \*..*\ sequences
                  int i1 = line.IndexOf("/*", StringComparison.Ordinal);
                  int i2 = line.IndexOf("*/", StringComparison.Ordinal);
                  while (i1 >= 0 || (i2 >= 0))
                  {
                    if ((i1 >= 0) && (i2 >= 0))
                    {
                      string pre = line.Substring(0, i1);
                      string post = (i2 < (line.Length - 2)) ? line.Substring(i2 + 2) : "";
                      line = pre + post;
                    }
                    else if (i1 >= 0)
                    {
                      line = line.Substring(0, i1);
                    }
                    else
                      line = (i2 < (line.Length - 2)) ? line.Substring(i2 + 2) : "";
                    i1 = line.IndexOf("/*", StringComparison.Ordinal);
                    i2 = line.IndexOf("*/", StringComparison.Ordinal);
                  }

                  // Checked again because the marker may have been inside a removed comment.
                  if (!line.Contains("=0") && !line.Contains("= 0"))
                    continue;

                  // Dropping the marker turns virtual HRESULT Get(int i) = 0; into virtual HRESULT
                  // Get(int i) ; for the class declaration.
                  line = line.Replace("=0", "");
                  line = line.Replace("= 0", "");

                  // A buffer of two characters or fewer, such as a bare line break, is not
                  // written.
                  if (line.Length > 2)
                    _swDest.WriteLine(line);

                  line = "";
                } while (!reader.EndOfStream);
              }
            }
          }
        }
      }
      else if (cs.Contains("[!IceImplementations]"))
      {
        cs = "";

        foreach (var key in Dico.Keys)
        {
          if (!key.StartsWith("NewItf", StringComparison.Ordinal))
            continue;

          string itf = Dico[key];
          string[] itfParts = itf.Split('-');

          if (itfParts.Length > 0)
          {
            string modname = Path.GetDirectoryName(Dico["MODULE_PATH"]);
            modname = Path.GetFileName(modname);

            string path = CatNavig.SearchCorrespondingHeader(modname, Dico["prjname"], itfParts[1] + ".h");

            if (File.Exists(path))
            {
              _swDest.WriteLine("\t//------------------------------------");
              _swDest.WriteLine("\t//\t" + itfParts[1]);
              _swDest.WriteLine("\t//------------------------------------");
              using (StreamReader reader = new StreamReader(path))
              {
                string line = "";

                while ((line != null) && ((!line.Contains("class")) || (!line.Contains(":"))) && (!reader.EndOfStream))
                  line = reader.ReadLine();

                line = "";
                do
                {
                  line = line + "\r\n" + reader.ReadLine();
                  // Remove comments
                  int i = line.IndexOf("////", StringComparison.Ordinal);
                  if (i > 0)
                    line = line.Substring(0, i);

                  if (line.Contains("{"))
                  {
                    line = "";
                    continue;
                  }

                  if (line.Contains("}"))
                    break;

                  if (line.Contains("CATDeclareInterface"))
                  {
                    line = "";
                    continue;
                  }

                  // Access-specifier lines reset the buffer so they never reach the generated
                  // bodies.
                  if ((line.Contains("public")) || (line.Contains("protected")))
                  {
                    line = "";
                    continue;
                  }

                  if (!line.Contains("=0") && !line.Contains("= 0"))
                    continue;

                  // Removes comments in header
                  // Uncomments \*..*\ sequences
                  int i1 = line.IndexOf("/*", StringComparison.Ordinal);
                  int i2 = line.IndexOf("*/", StringComparison.Ordinal);
                  while (i1 >= 0 || (i2 >= 0))
                  {
                    if ((i1 >= 0) && (i2 >= 0))
                    {
                      string pre = line.Substring(0, i1);
                      string post = (i2 < (line.Length - 2)) ? line.Substring(i2 + 2) : "";
                      line = pre + post;
                    }
                    else if (i1 >= 0)
                    {
                      line = line.Substring(0, i1);
                    }
                    else
                      line = (i2 < (line.Length - 2)) ? line.Substring(i2 + 2) : "";
                    i1 = line.IndexOf("/*", StringComparison.Ordinal);
                    i2 = line.IndexOf("*/", StringComparison.Ordinal);
                  }

                  if (!line.Contains("=0") && !line.Contains("= 0"))
                    continue;

                  // virtual is removed because C++ does not allow it on an out-of-class member
                  // definition.
                  line = line.Replace("__stdcall", "");
                  line = line.Replace("virtual", "");

                  var splitted = line.Trim(" \t\r\n".ToCharArray()).Split(' ');
                  // add context classname before method name
                  if (splitted.Length > 1)
                  {
                    // The method name is taken as token 1, or token 2 after a leading const. For
                    // component Comp, virtual HRESULT Get(int i) = 0; becomes HRESULT
                    // Comp::Get(int i) = 0; before the semicolon is removed.
                    int index = 1;
                    if (splitted[0] == "const")
                      index++;
                    splitted[index] = Dico["PROJECT_NAME"] + "::" + splitted[index].Trim();
                    line = splitted.Aggregate("", s_reducer);
                  }

                  // Removing ';' first lets the marker become a body, giving HRESULT Comp::Get(int
                  // i) followed by a block that throws std::exception("Method not implemented.").
                  line = line.Replace(";", "");
                  line = line.Replace("=0", "{\r\nthrow std::exception(\"Method not implemented.\");\r\n}");
                  line = line.Replace("= 0", "{\r\nthrow std::exception(\"Method not implemented.\");\r\n}");

                  if (line.Length > 2)
                    _swDest.WriteLine(line);

                  line = "";
                } while (!reader.EndOfStream);
              }
            }
          }
        }
      }
      // Cleared tag lines and all other lines go through the base expansion.
      return base.DecodeTags(ref cs);
    }
  }
}
