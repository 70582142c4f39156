/*
 * These tests cover the jobs whose wizards first open a dialog. Each test builds the dictionary
 * that wizard would pass, runs the matching engine, and reads the generated files back from the
 * workspace. Some jobs run two engines in sequence on one dictionary: the module or interface
 * first, then the item set, after changing NAME. The adapter, object-modeler and user-exit jobs
 * read method declarations out of interface headers written into the workspace beforehand.
 */
using System.Collections.Generic;
using QuavaNex.VisualStudio.CATNewBase;
using Xunit;

namespace QuavaNex.VisualStudio.CATNewPackage.Tests
{
    /// <summary>
    /// For each job whose wizard opens a WPF dialog (which cannot run here): the code it runs after the
    /// dialog, with the dictionary it builds.
    /// </summary>
    public class WizardJobTests
    {
        /// <summary>
        /// This is a format string: {0} is the interface name and {1} its single pure virtual
        /// method, and the doubled braces become literal braces. For example, Format(ItfHeader,
        /// "CATIToAdapt", "Adapt") yields a class CATIToAdapt declaring "virtual HRESULT Adapt(int
        /// iX) = 0;".
        /// </summary>
        private const string ItfHeader =
            "// COPYRIGHT\r\n#include \"CATBaseUnknown.h\"\r\n" +
            "class ExportedByMyFw {0} : public CATBaseUnknown\r\n{{\r\n  CATDeclareInterface;\r\n" +
            "public:\r\n  virtual HRESULT {1}(int iX) = 0;\r\n}};\r\n";

        [Fact]
        public void NewStateCommand_WithArgumentsAndExclusive()
        {
            using (var ws = new Workspace())
            {
                var dico = ws.ModuleDico("CATStateCommand", "MyStCmd", "PrivateInterfaces");
                // A set ARGS must give a constructor taking void* iArgument and the
                // CATCreateClassArg registration.
                dico["ARGS"] = "aaa";
                // A set EXCLUSIVE must select CATCommandModeExclusive.
                dico["EXCLUSIVE"] = "aaa";
                Assert.Equal(0, new InfFileEngine(dico).Execute());

                Assert.Contains("MyStCmd(void* iArgument);", ws.Read(@"MyFw\PrivateInterfaces\MyStCmd.h"));
                string source = ws.Read(@"MyFw\MyMod.m\src\MyStCmd.cpp");
                Assert.Contains("CATCreateClassArg(MyStCmd, void);", source);
                Assert.Contains("CATCommandModeExclusive", source);
            }
        }

        [Fact]
        public void NewCommand_WithoutArgumentsShared()
        {
            using (var ws = new Workspace())
            {
                // With neither ARGS nor EXCLUSIVE, the command must be shared and iArgument must
                // not appear anywhere in the source.
                Assert.Equal(0, new InfFileEngine(ws.ModuleDico("CATCommand", "MyCmd", "PrivateInterfaces")).Execute());

                // The leading two spaces pin the match to the constructor declaration line.
                Assert.Contains("  MyCmd();", ws.Read(@"MyFw\PrivateInterfaces\MyCmd.h"));
                string source = ws.Read(@"MyFw\MyMod.m\src\MyCmd.cpp");
                Assert.Contains("CATCommandModeShared", source);
                Assert.DoesNotContain("iArgument", source);
            }
        }

        [Fact]
        public void NewClass_ExportedWithItsParent()
        {
            using (var ws = new Workspace())
            {
                var dico = ws.ModuleDico("CATClass", "MyClass", "ProtectedInterfaces");
                dico["EXPORT_NEEDED"] = "aaa";
                dico["BASE_NAME"] = "MyBase";
                Assert.Equal(0, new InfFileEngine(dico).Execute());

                string header = ws.Read(@"MyFw\ProtectedInterfaces\MyClass.h");
                Assert.Contains("class ExportedByMyMod MyClass", header);
                Assert.Contains(": public MyBase", header);
                // Only the existence of the source file is checked for this job.
                Assert.True(ws.Exists(@"MyFw\MyMod.m\src\MyClass.cpp"));
            }
        }

        [Fact]
        public void TestCase_ExcludesTheOsAndRecords()
        {
            using (var ws = new Workspace())
            {
                // The dictionary is built by hand because the target is a test framework
                // (MyFw.tst), not a module; output lands under FunctionTests\TestCases as
                // PROJECT_NAME.sh.
                var dico = new Dictionary<string, string>
                {
                    { "FW_PATH", ws.Root + "\\MyFw.tst" },
                    { "PROJECT_NAME", "MyOdt" },
                    { "NAME", "CATTestCase" },
                    { "prjpath", ws.Root + "\\ToolsData\\VS2012\\" },
                    { "ODT_EXECUTABLE", "CNEXT" },
                    { "ODT_ENV", "" },
                    { "IS_A_RECORD", "SetOdtParam TYPE=RECORD" },
                    { "ENOVIA", "" },
                    { "SUPPORTED_OS", "SetOdtParam Replay_aix_a=NO\r\nSetOdtParam Replay_hpux_b=NO\r\n" }
                };
                Assert.Equal(0, new InfFileEngine(dico).Execute());

                string odt = ws.Read(@"MyFw.tst\FunctionTests\TestCases\MyOdt.sh");
                // The OS exclusion lines must come first, followed directly by the record line,
                // with no separator between them.
                Assert.Contains("SetOdtParam Replay_aix_a=NO\r\nSetOdtParam Replay_hpux_b=NO\r\nSetOdtParam TYPE=RECORD", odt);
                Assert.Contains("CNEXT", odt);
                Assert.DoesNotContain("ENOVIA_SERVER", odt);
            }
        }

        [Fact]
        public void Adapter_ImplementsTheMethodsOfTheInterfaceFoundInTheWorkspace()
        {
            using (var ws = new Workspace())
            {
                // Write returns the full path, which is handed over as ITF_FILE_NAME. The
                // interface lives in another framework than the adapter.
                string itf = ws.Write(@"OtherFw\PublicInterfaces\CATIToAdapt.h", string.Format(ItfHeader, "CATIToAdapt", "Adapt"));
                var dico = ws.ModuleDico("CATAdapter", "MyAdapter", @"MyMod.m\LocalInterfaces");
                dico["BASE_NAME"] = "CATBaseUnknown";
                dico["INTERFACE_NAME"] = "CATIToAdapt";
                dico["ITF_FILE_NAME"] = itf;
                dico["ADAPTER_NAME"] = "MyAdapter";
                Assert.Equal(0, new CatAdaptorInfEngine(dico).Execute());

                string header = ws.Read(@"MyFw\MyMod.m\LocalInterfaces\MyAdapter.h");
                Assert.Contains("class MyAdapter : public CATBaseUnknown", header);
                // The pure "= 0" must be dropped in the declaration, which is indented by six
                // spaces.
                Assert.Contains("      virtual HRESULT Adapt(int iX);", header);
                Assert.Contains("HRESULT MyAdapter::Adapt(int iX)\r\n{", ws.Read(@"MyFw\MyMod.m\src\MyAdapter.cpp"));
            }
        }

        [Fact]
        public void ObjectModeler_DeclaresTieBoaAndTiechain_AndImplementsTheirMethods()
        {
            using (var ws = new Workspace())
            {
                // Two interfaces sit in MyFw and a third in OtherFw; the dictionary names them
                // only through the NewItfN keys.
                ws.Write(@"MyFw\PublicInterfaces\CATIA.h", string.Format(ItfHeader, "CATIA", "DoA"));
                ws.Write(@"MyFw\PublicInterfaces\CATIB.h", string.Format(ItfHeader, "CATIB", "DoB"));
                ws.Write(@"OtherFw\PublicInterfaces\CATIC.h", string.Format(ItfHeader, "CATIC", "DoC"));
                var dico = ws.ModuleDico("CATObjectModeler", "MyComp", "PublicInterfaces");
                dico["EXPORT_NEEDED"] = "aaa";
                dico["IMPL_TYPE"] = "DataExtension";
                dico["BASE_CLASS"] = "CATNull";
                dico["IMPL_SRC"] = "MyFeature";
                // Each NewItfN value is "<kind>-<interface>", where kind is TIE, BOA or TIEchain,
                // numbered from 0.
                dico["NewItf0"] = "TIE-CATIA";
                dico["NewItf1"] = "BOA-CATIB";
                dico["NewItf2"] = "TIEchain-CATIC";
                Assert.Equal(0, new CATOMInfEngine(dico).Execute());

                string source = ws.Read(@"MyFw\MyMod.m\src\MyComp.cpp");
                Assert.Contains("CATImplementClass(MyComp, DataExtension, CATNull, MyFeature);", source);
                Assert.Contains("#include \"TIE_CATIA.h\"", source);
                // TIE needs both the include of its TIE header and the TIE_ macro; BOA uses
                // CATImplementBOA with the interface first.
                Assert.Contains("TIE_CATIA(MyComp);", source);
                Assert.Contains("CATImplementBOA(CATIB,MyComp);", source);
                Assert.Contains("TIEchain_CATIC(MyComp);", source);
                // The method of the TIEchain interface must get a body in the source, and the stub
                // bodies throw "Method not implemented.".
                Assert.Contains("HRESULT MyComp::DoC(int iX)", source);
                Assert.Contains("throw std::exception(\"Method not implemented.\");", source);
                Assert.DoesNotContain("[!", source);

                string header = ws.Read(@"MyFw\PublicInterfaces\MyComp.h");
                Assert.Contains("class ExportedByMyMod MyComp", header);
                // The methods of the TIE and BOA interfaces are declared with a space before the
                // semicolon.
                Assert.Contains("virtual HRESULT DoA(int iX) ;", header);
                Assert.Contains("virtual HRESULT DoB(int iX) ;", header);
            }
        }

        [Fact]
        public void Plugin_MakesTheModuleWithTheMarkersTheEventListenerReplaces()
        {
            using (var ws = new Workspace())
            {
                // CatPluginWizard: the module through CatItfInfEngine, then the plugin set.
                var dico = new Dictionary<string, string>
                {
                    { "prjname", "MyFw" },
                    { "prjpath", ws.Root + "\\MyFw" },
                    { "company", "ACME" },
                    { "PlugInModuleName", "MyPlug" },
                    { "ENOVIAV5VPM", "V5R24" },
                    { "NAME", "CATModule" },
                    { "PROJECT_NAME", "MyPlug" },
                    { "MODULE_TYPE", "SHARED LIBRARY" },
                    { "HEADER_PATH", "ProtectedInterfaces" },
                    { "MORE_LINKS", "  JS0FM GUIDVPMServices GUIDVPMInterfaces VX0FACTO" },
                    { "BEFORE419", "1" }
                };
                // The module must exist before the plugin set runs; the same dictionary is then
                // reused with only NAME switched.
                Assert.Equal(0, new CatItfInfEngine(dico).Execute());
                dico["NAME"] = "ENOVPlugin";
                Assert.Equal(0, new InfFileEngine(dico).Execute());

                string imake = ws.Read(@"MyFw\MyPlug.m\Imakefile.mk");
                // MORE_LINKS is copied verbatim, including its two leading spaces.
                Assert.Contains("WIZARD_LINK_MODULES =   JS0FM GUIDVPMServices GUIDVPMInterfaces VX0FACTO", imake);
                Assert.Contains("OS = COMMON", imake);
                // A relative HEADER_PATH still puts the export header under
                // MyFw\ProtectedInterfaces.
                Assert.Contains("#define ExportedByMyPlug", ws.Read(@"MyFw\ProtectedInterfaces\MyPlug.h"));
                // The plugin class name is T_ENOVPlugin followed by PlugInModuleName.
                Assert.Contains("CATImplementClass(T_ENOVPluginMyPlug, DataExtension, CATBaseUnknown, T_ENOVPluginMyPlug);",
                                ws.Read(@"MyFw\MyPlug.m\src\T_ENOVPluginMyPlug.cpp"));

                string listener = ws.Read(@"MyFw\MyPlug.m\src\ENOVPluginMyPlugListener.cpp");
                // Assert.Single requires each marker to occur exactly once, not zero times and not
                // twice.
                foreach (string marker in new[] { "//}}IncludeSection", "//}}RegisterSection", "//}}DestructorSection" })
                    Assert.Single(System.Text.RegularExpressions.Regex.Matches(listener, System.Text.RegularExpressions.Regex.Escape(marker)));
                Assert.Contains("//}}Events", ws.Read(@"MyFw\MyPlug.m\LocalInterfaces\ENOVPluginMyPlugListener.h"));
            }
        }

        [Fact]
        public void Workbench_PutsItsRelativeHeadersUnderTheFramework()
        {
            using (var ws = new Workspace())
            {
                string modpath = ws.Root + "\\MyFw\\MyWb.m";
                var dico = new Dictionary<string, string>
                {
                    { "prjname", "MyFw" },
                    { "prjpath", ws.Root + "\\MyFw" },
                    { "company", "ACME" },
                    { "WORKBENCH_NAME", "MyWb" },
                    { "WORKSHOP_NAME", "CATPrtWorkshop" },
                    { "CLASS_PREFIX", "Acme" },
                    { "NAME", "CATInterfaceCPP" },
                    { "PROJECT_NAME", "AcmeIMyWbAddin" },
                    { "TSRC_OUT", "protected" },
                    { "HEADER_PATH", "ProtectedInterfaces" },
                    { "EXPORT_NEEDED", "aaa" },
                    { "BASE_NAME", "CATIWorkbenchAddin" },
                    { "MODULE_NAME", "MyWb" },
                    { "MODULE_PATH", modpath }
                };
                // The first pass makes the add-in interface; its export macro comes from
                // MODULE_NAME (ExportedByMyWb).
                Assert.Equal(0, new CatItfInfEngine(dico).Execute());
                Assert.Contains("class ExportedByMyWb AcmeIMyWbAddin : public CATIWorkbenchAddin",
                                ws.Read(@"MyFw\ProtectedInterfaces\AcmeIMyWbAddin.h"));

                // The second pass keeps all earlier keys, adds WORKOBJ_NAME and switches NAME to
                // the workbench set.
                dico["WORKOBJ_NAME"] = "MyWb";
                dico["NAME"] = "CATWorkbench";
                Assert.Equal(0, new InfFileEngine(dico).Execute());
                // The class name is CLASS_PREFIX plus WORKOBJ_NAME. Its header must land in
                // MyFw\MyWb.m\LocalInterfaces, under the framework.
                Assert.Contains("class AcmeMyWb : public CATBaseUnknown", ws.Read(@"MyFw\MyWb.m\LocalInterfaces\AcmeMyWb.h"));
                Assert.Contains("TIE_CATIWorkbench(AcmeMyWb);", ws.Read(@"MyFw\MyWb.m\src\AcmeMyWb.cpp"));
            }
        }

        [Fact]
        public void UserExit_MethodsAreReadFromPureVirtualsWithDefaultsConstCommentsAndSeveralLines()
        {
            using (var ws = new Workspace())
            {
                // The header sets traps: a pure virtual inside a block comment, a two-line
                // declaration with defaults, a line-commented declaration, a const method and a
                // non-pure method.
                string itf = ws.Write(@"MyFw\PublicInterfaces\ENOVIUEMine.h",
                    "/* Interface\r\n   virtual HRESULT Commented() = 0;\r\n*/\r\n" +
                    "class ENOVIUEMine : public CATBaseUnknown\r\n{\r\n  CATDeclareInterface;\r\npublic:\r\n" +
                    "  virtual HRESULT First(int iIndex, int iMode = 0) = 0; // the first\r\n" +
                    "  virtual HRESULT Second(const CATUnicodeString& iName,\r\n" +
                    "                         double iTolerance = 0.1) = 0;\r\n" +
                    "  // virtual HRESULT LineComment() = 0;\r\n" +
                    "  virtual HRESULT Third(int iX) const = 0;\r\n" +
                    "  virtual void NotPure();\r\n};\r\n");
                string header = "", source = "";
                // BuildFileContents is static and fills both strings by ref. Only ITF_FILE_NAME
                // and ADAPTER_NAME are supplied.
                CatAdaptorInfEngine.BuildFileContents(ref header, ref source,
                    new Dictionary<string, string> { { "ITF_FILE_NAME", itf }, { "ADAPTER_NAME", "MyExit" } });

                string[] declarations = header.Split(new[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
                // Exactly four non-empty lines are expected: "public:" and the three real pure
                // virtuals.
                Assert.Equal(4, declarations.Length);
                Assert.Equal("   public:", declarations[0]);
                Assert.Equal("      virtual HRESULT First(int iIndex, int iMode = 0);", declarations[1]);
                // A regex is used because the whitespace of the continuation line is not pinned.
                Assert.Matches(@"^      virtual HRESULT Second\(const CATUnicodeString& iName,\s+double iTolerance = 0.1\);$", declarations[2]);
                Assert.Equal("      virtual HRESULT Third(int iX) const;", declarations[3]);
                // In definitions, defaults are removed and the space after each comma is dropped,
                // so "int iIndex, int iMode = 0" becomes "int iIndex,int iMode"; const is kept.
                Assert.Contains("HRESULT MyExit::First(int iIndex,int iMode)\r\n{", source);
                Assert.Contains("HRESULT MyExit::Second(const CATUnicodeString& iName,double iTolerance)\r\n{", source);
                Assert.Contains("HRESULT MyExit::Third(int iX) const\r\n{", source);
                Assert.DoesNotContain("Commented", source);
                Assert.DoesNotContain("LineComment", source);
                Assert.DoesNotContain("NotPure", source);
            }
        }
    }
}
