/*
 * Runs an item wizard that adds a plugin module to a framework project and registers it in the
 * framework's resource files. Execute rejects build levels starting with 6 and projects that are
 * not frameworks. It then fills the instance's dictionary from the context, the custom parameters
 * and fixed module keys. Two template engines run in order on that same dictionary: the interface
 * engine through ExecuteItfInfFile, then InfFileEngine with NAME switched to ENOVPlugin; a
 * non-zero result from the first stops with Failure. Afterwards Execute writes entries to a
 * message catalog, a dictionary file and, if present, IdentityCard.h, and sends their paths in one
 * after-event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using QuavaNex.VisualStudio.CATNewBase;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using EnvDTE;
using Microsoft.Win32;


namespace QuavaNex.VisualStudio.CATNewPackage
{
  [Guid("1F4E3CDF-68E4-47F9-86DE-EAA4AE4C194D")]
  public class CatPluginWizard : IDTWizard
  {
    /// <summary>
    /// Held per wizard instance and filled by indexer assignment, so later values replace earlier
    /// ones and keys from a previous Execute on the same instance remain. ExecuteItfInfFile reads
    /// this same dictionary.
    /// </summary>
    private Dictionary<string, string> dico = new Dictionary<string, string>();
    void IDTWizard.Execute(Object Application, IntPtr hwndOwner, ref Object[] contextParams, ref Object[] customParams, ref wizardResult retval)
    {
      if (customParams == null)
        throw new ArgumentNullException("customParams");

      CatContextParams lContextParams = new CatContextParams(contextParams);

      // Collects each written path followed by ';' for the after-event.
      string lstrFiles = "";
      string mkbuild = CatToolServices.Instance.GetEnvValue("mkmkbuild");
      // Only the leading character of the build value is checked; any value starting with 6 stops
      // the wizard with BackOut.
      if (!string.IsNullOrEmpty(mkbuild) && mkbuild.StartsWith("6"))
      {
        System.Windows.MessageBox.Show("Sorry, this wizard is only for V5.", "FENDELOR - New ENOVIA V5 Plugin", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
        retval = wizardResult.wizardResultBackOut;
      }
      else
      {
        string fpath = Path.Combine(lContextParams.LocalDirectory, lContextParams.ProjectName);
        if (fpath != null && fpath.Contains("ToolsData"))
        {
          // Removes "\ToolsData\<version>" so that prjpath is the folder that must pass the
          // framework check.
          string prjpath = fpath.Replace("\\ToolsData\\" + CatToolServices.VisualVersion, "");
          if (CATWSViewBase.Model.CatFramework.IsAFramework(prjpath))
          {
            var modname = lContextParams.ItemName;
            var modpath = Path.Combine(prjpath, modname + ".m");

            // To use Acknowledgment or Company field specified by the user in the regedit
            if (contextParams.Length > 5)
            {
              // Reached only with more than five context parameters. When skipped, PROJECT_NAME
              // and company must come from custom parameters, because later steps read both keys.
              dico["prjname"] = lContextParams.ProjectName;
              dico["PROJECT_NAME"] = lContextParams.ItemName;
              dico["prjpath"] = prjpath;
              dico["templatepath"] = lContextParams.InstallationDirectory;
              using (Microsoft.Win32.RegistryKey win = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion"))
              if (win != null)
              {
                string company = CATSCMBase.Properties.Settings.Default.companyName;
                dico["company"] = company;
              }
            }

            // Each parameter is split at its last '=', and the trimmed value loses its final
            // character: "KEY=abc;" sets KEY to abc. Assignment lets a custom parameter overwrite
            // a context value without an exception.
            foreach (string param in customParams)
            {
              int equal = param.LastIndexOf("=", StringComparison.Ordinal);
              string nstr = param.Substring(0, equal).Trim();
              string vstr = param.Substring(equal + 1).Trim();
              if (vstr.Length > 0)
                vstr = vstr.Substring(0, vstr.Length - 1);

              if (equal > 0)
                dico[nstr] = vstr;
            }

            //Call inf Engine
            //******************************************
            dico["PlugInModuleName"] = dico["PROJECT_NAME"]; //Name of your plugin
            // The fixed keys are set after the custom parameters, so they override any custom
            // value of the same name.
            dico["ENOVIAV5VPM"] = "V5R24";
            dico["NAME"] = "CATModule";
            dico["PROJECT_NAME"] = dico["PlugInModuleName"];  //Name of your plugin
            dico["MODULE_TYPE"] = "SHARED LIBRARY";
            dico["HEADER_PATH"] = "ProtectedInterfaces";  //Where IUnknown files are
            dico["MORE_LINKS"] = "  JS0FM GUIDVPMServices GUIDVPMInterfaces VX0FACTO";
            // Build version management
            if (!string.IsNullOrEmpty(mkbuild))
            {
              // Ordinal comparison of equal-length digit strings follows numeric order. A build of
              // 641800000 or 502600000 sets BEFORE419, while 641900000 and 502700000 do not.
              if (mkbuild.StartsWith("6") && (string.Compare(mkbuild, "641900000", StringComparison.Ordinal) < 0))
                dico["BEFORE419"] = "1";
              if (mkbuild.StartsWith("5") && (string.Compare(mkbuild, "502700000", StringComparison.Ordinal) < 0))
                dico["BEFORE419"] = "1";
            }

            // The interface engine runs first, while NAME is still CATModule. Any non-zero result
            // ends the wizard with Failure before the plugin files are generated.
            if (!ExecuteItfInfFile())
            {
              retval = wizardResult.wizardResultFailure;
              return;
            }

            // NAME is switched only after the interface run, so the second engine sees the plugin
            // value.
            dico["NAME"] = "ENOVPlugin";

            var infEngine = new InfFileEngine(dico);
            infEngine.Execute();

            // Create dummy nls message file
            var msgdir = Path.Combine(prjpath, "CNext");
            // Creates CNext\resources\msgcatalog one level at a time under the framework.
            if (!Directory.Exists(msgdir)) Directory.CreateDirectory(msgdir);
            msgdir = Path.Combine(msgdir, "resources");
            if (!Directory.Exists(msgdir)) Directory.CreateDirectory(msgdir);
            msgdir = Path.Combine(msgdir, "msgcatalog");
            if (!Directory.Exists(msgdir)) Directory.CreateDirectory(msgdir);

            string path = Path.Combine(msgdir, "PluginList.CATRsc");
            // The file is opened for appending, so each run adds another T_ENOVPlugin<name> line
            // even if one already exists.
            using (var sw = new StreamWriter(path, true))
            {
              sw.WriteLine("T_ENOVPlugin" + dico["PlugInModuleName"] + "= \"0\";");
            }
            lstrFiles += (path + ";");

            // Create plguin resource file
            var moddir = Path.Combine(prjpath, "CNext");
            if (!Directory.Exists(moddir)) Directory.CreateDirectory(moddir);
            moddir = Path.Combine(moddir, "code");
            if (!Directory.Exists(moddir)) Directory.CreateDirectory(moddir);
            moddir = Path.Combine(moddir, "dictionary");
            if (!Directory.Exists(moddir)) Directory.CreateDirectory(moddir);

            // The dictionary file is named after prjname with a .dico extension. An existing file
            // gets the two entries appended; a new file also gets a header with the company value
            // and the current year.
            path = Path.Combine(moddir, dico["prjname"] + ".dico");
            if (File.Exists(path))
            {
              using (var sw = new StreamWriter(path, true))
              {
                sw.WriteLine("T_ENOVPlugin" + dico["PlugInModuleName"] + " ENOVIEventPlugin lib" + dico["PlugInModuleName"]);
                sw.WriteLine("ENOVPlugin" + dico["PlugInModuleName"] + "Listener ENOVISessionEvent lib" + dico["PlugInModuleName"]);
              }
            }
            else
            {
              using (var sw = new StreamWriter(path))
              {
                // Requires a company entry in the dictionary, which comes from the context block
                // or a custom parameter.
                sw.WriteLine("# COPYRIGHT " + dico["company"] + " " + DateTime.Now.Year);
                sw.WriteLine("#======================================================================");
                sw.WriteLine("T_ENOVPlugin" + dico["PlugInModuleName"] + " ENOVIEventPlugin lib" + dico["PlugInModuleName"]);
                sw.WriteLine("ENOVPlugin" + dico["PlugInModuleName"] + "Listener ENOVISessionEvent lib" + dico["PlugInModuleName"]);
              }
            }
            lstrFiles += (path + ";");

            // Modif IdentityCard.h
            var idpath = Path.Combine(prjpath, "IdentityCard", "IdentityCard.h");
            if (File.Exists(idpath))
            {
              // Only prerequisites not already declared by an AddPrereqComponent line are
              // appended, at the end of the file.
              List<string> items = ParseIdentityCard(idpath);
              using (StreamWriter sw = new StreamWriter(idpath, true))
              {
                if (!items.Contains("VPMServices"))
                  sw.WriteLine("AddPrereqComponent(\"VPMServices\",Public);");
                if (!items.Contains("VPMInterfaces"))
                  sw.WriteLine("AddPrereqComponent(\"VPMInterfaces\",Public);");
                if (!items.Contains("VPMPersistency"))
                  sw.WriteLine("AddPrereqComponent(\"VPMPersistency\",Public);");
                if (!items.Contains("ENOVInterfaces"))
                  sw.WriteLine("AddPrereqComponent(\"ENOVInterfaces\",Public);");
              }
              lstrFiles += (idpath + ";");
            }

            // All touched paths go out together, for example "...\PluginList.CATRsc;...\Fw.dico;"
            // when IdentityCard.h is absent.
            CatEventManager.Instance().SendAfterEvent(new CatAfterEventArgs(lstrFiles, "", CATCommands.catCmdGenericCatalogAdd, 0));

            retval = wizardResult.wizardResultSuccess;
          }
          else
          {
            System.Windows.MessageBox.Show("Sorry, the selected project if not a Framework.", "FENDELOR - New ENOVIA V5 Plugin", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            retval = wizardResult.wizardResultBackOut;
          }
        }
      }
    }

    /// <summary>
    /// An overridable hook for the first generation step; it succeeds when the interface engine
    /// returns 0.
    /// </summary>
    protected virtual bool ExecuteItfInfFile()
    {
      var infEngine = new CatItfInfEngine(dico);
      return infEngine.Execute() == 0;
    }

    /// <summary>
    /// Returns the component names quoted in AddPrereqComponent lines, with the prefix matched
    /// case-insensitively after trimming: AddPrereqComponent("VPMServices",Public); yields
    /// VPMServices. A line without a quote gives start 0 and is skipped. A read error is passed to
    /// CatLogManager.SendMail, and the names found so far are returned.
    /// </summary>
    private static List<String> ParseIdentityCard(String idpath)
    {
      var lst = new List<String>();
      if (!File.Exists(idpath))
        return lst;

      try
      {
        using (StreamReader sr = new StreamReader(idpath))
        {
          while (!sr.EndOfStream)
          {
            string item = sr.ReadLine();
            if (item == null)
              continue;

            item = item.Trim();

            if (!item.StartsWith("AddPrereqComponent", StringComparison.OrdinalIgnoreCase))
              continue;

            int start = item.IndexOf("\"", StringComparison.OrdinalIgnoreCase); start++;
            int end = item.IndexOf("\"", start, StringComparison.OrdinalIgnoreCase);
            if (start > 0 && end > 0)
              lst.Add(item.Substring(start, end - start));
          }
        }
      }
      catch (Exception exp)
      {
        CatLogManager.SendMail(exp, idpath);
      }
      return lst;
    }
  }
}
