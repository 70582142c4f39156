using System;
using System.IO;
using System.Linq;
using EnvDTE;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.AddNewItem
{
    /// <summary>
    /// Does Visual Studio's part of "Add New Item" and no more: reads a .vsz, creates the wizard it names
    /// from CATNewPackage.dll and calls IDTWizard.Execute as Visual Studio does.
    /// Usage: AddNewItem file.vsz workspace project localDirectory itemName
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 5)
            {
                Console.Error.WriteLine("usage: AddNewItem <file.vsz> <workspace> <project> <LocalDirectory> <item name>");
                return 2;
            }
            string vsz = Path.GetFullPath(args[0]);
            string[] lines = File.ReadAllLines(vsz);

            // Visual Studio's open solution
            CatToolServices.Instance.CurrentWorkspacePath = args[1];

            string className = lines.First(l => l.StartsWith("Wizard=", StringComparison.Ordinal)).Substring("Wizard=".Length).Trim();
            var wizard = (IDTWizard)Activator.CreateInstance(typeof(CatToolServices).Assembly.GetType(className, true));

            object[] customParams = lines.Where(l => l.StartsWith("Param=", StringComparison.Ordinal))
                                         .Select(l => (object)l.Substring("Param=".Length).Trim().Trim('"'))
                                         .ToArray();
            object[] contextParams = { Constants.vsWizardAddItem, args[2], null, args[3], args[4], Path.GetDirectoryName(vsz), false };

            wizardResult result = wizardResult.wizardResultFailure;
            wizard.Execute(null, IntPtr.Zero, ref contextParams, ref customParams, ref result);
            Console.WriteLine(result);
            return 0;
        }
    }
}
