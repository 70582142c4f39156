/*
 * These tests drive XmlTestCaseWizard through IDTWizard.Execute with the parameters of an add-item
 * call. Each run goes through Workspace.DismissingMessageBoxes, which closes and counts every
 * message box shown. A success writes the XML test case into the test framework without any box. A
 * refusal shows one box and leaves files as they were.
 */
using System;
using EnvDTE;
using Microsoft.Win32;
using Xunit;

namespace QuavaNex.VisualStudio.CATNewPackage.Tests
{
    /// <summary>
    /// The XML Test Case job, through the wizard as Visual Studio calls it.
    /// </summary>
    public class XmlTestCaseWizardTests
    {
        private static wizardResult Run(Workspace ws, string project, string item, out int messageBoxes)
        {
            IDTWizard wizard = new XmlTestCaseWizard();
            // For an add-item call, the parameters are the wizard kind, project name, project
            // items, local directory, item name, installation directory and silent flag.
            object[] contextParams = { Constants.vsWizardAddItem, project, null, ws.Root + "\\ToolsData\\VS2012\\", item, "", false };
            object[] customParams = new object[0];
            // The result starts as failure, so a run that never sets it counts as failed.
            var result = wizardResult.wizardResultFailure;
            messageBoxes = Workspace.DismissingMessageBoxes(
                () => wizard.Execute(null, IntPtr.Zero, ref contextParams, ref customParams, ref result));
            return result;
        }

        [Fact]
        public void WritesTheTestCaseIntoTheTestFramework()
        {
            using (var ws = new Workspace())
            using (var key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion", true))
            {
                // The organization value is saved first and restored in finally, so the test
                // leaves the registry as it found it.
                object before = key.GetValue("RegisteredOrganization");
                key.SetValue("RegisteredOrganization", "Geo Corp");
                try
                {
                    int boxes;
                    Assert.Equal(wizardResult.wizardResultSuccess, Run(ws, "MyFw.tst", "MyTest", out boxes));
                    Assert.Equal(0, boxes);
                    string xml = ws.Read(@"MyFw.tst\FunctionTests\TestCases\MyTest.xml");
                    Assert.Contains("<!-- COPYRIGHT Geo Corp -->", xml);
                    Assert.Contains("CNEXT", xml);
                    Assert.Contains("MyTest", xml);
                }
                finally
                {
                    // A value that was absent before is deleted, not set to null.
                    if (before == null)
                        key.DeleteValue("RegisteredOrganization");
                    else
                        key.SetValue("RegisteredOrganization", before);
                }
            }
        }

        [Fact]
        public void RefusesAProjectThatIsNotATestFramework_AndATestCaseThatExists()
        {
            using (var ws = new Workspace())
            {
                int boxes;
                // MyMod.m is not a .tst test framework, so the wizard refuses with one box and
                // writes nothing.
                Assert.Equal(wizardResult.wizardResultFailure, Run(ws, "MyMod.m", "MyTest", out boxes));
                Assert.Equal(1, boxes);
                Assert.False(ws.Exists(@"MyMod.m\FunctionTests\TestCases\MyTest.xml"));

                // A test case that already exists must also be refused, with its content left
                // unchanged.
                ws.Write(@"MyFw.tst\FunctionTests\TestCases\MyTest.xml", "mine");
                Assert.Equal(wizardResult.wizardResultFailure, Run(ws, "MyFw.tst", "MyTest", out boxes));
                Assert.Equal(1, boxes);
                Assert.Equal("mine", ws.Read(@"MyFw.tst\FunctionTests\TestCases\MyTest.xml"));
            }
        }
    }
}
