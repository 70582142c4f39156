/*
 * These tests drive the template engine the way the New Interface wizard fills it. Each test
 * builds the module keys with Workspace.ModuleDico, adds the keys the wizard would set, runs an
 * engine and reads the generated files back from the temporary workspace. Execute returns 0 on
 * success and non-zero on failure. Set keys must select one branch of the template's conditional
 * blocks, while empty or absent keys select the other. No "[!" directive may be left in the
 * output.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using QuavaNex.VisualStudio.CATNewBase;
using Xunit;

namespace QuavaNex.VisualStudio.CATNewPackage.Tests
{
    /// <summary>
    /// The template engine, through the New Interface set as NewItfCreateWizard fills it.
    /// </summary>
    public class EngineTests
    {
        [Fact]
        public void NewInterface_KeepsTheBranchesOfTheKeysSet_AndGeneratesItsIid()
        {
            using (var ws = new Workspace())
            {
                // The header folder becomes ws\MyFw\PublicInterfaces, which is where the header is
                // read back from.
                var dico = ws.ModuleDico("CATInterfaceCPP", "CATIMyItf", "PublicInterfaces");
                dico["TSRC_OUT"] = "public";
                // Only whether this key is set matters here; the export macro in the output is
                // built from MODULE_NAME (ExportedByMyMod), not from this value.
                dico["EXPORT_NEEDED"] = "aaa";
                dico["BASE_NAME"] = "CATIBase";
                dico["HANDLER"] = "aaa";
                dico["company"] = "ACME";
                var engine = new CatItfInfEngine(dico);

                Assert.Equal(0, engine.Execute());

                string header = ws.Read(@"MyFw\PublicInterfaces\CATIMyItf.h");
                Assert.StartsWith("// COPYRIGHT ACME", header);
                Assert.Contains("extern ExportedByMyMod IID IID_CATIMyItf;", header);
                Assert.Contains("class ExportedByMyMod CATIMyItf : public CATIBase", header);
                Assert.Contains("CATDeclareHandler(CATIMyItf, CATIBase);", header);
                // With BASE_NAME set, the default parent must appear nowhere, which proves the
                // unset branch was dropped.
                Assert.DoesNotContain("CATBaseUnknown", header);
                // A leftover "[!" would mean a template directive was not resolved.
                Assert.DoesNotContain("[!", header);

                string source = ws.Read(@"MyFw\MyMod.m\src\CATIMyItf.cpp");
                // The regex captures the eleven hex fields of the IID initializer: one of 8
                // digits, two of 4 and eight of 2.
                var iid = Regex.Match(source, @"IID IID_CATIMyItf = \{ 0x(\w{8}),0x(\w{4}),0x(\w{4}),\{ 0x(\w\w),0x(\w\w),0x(\w\w),0x(\w\w),0x(\w\w),0x(\w\w),0x(\w\w),0x(\w\w)\} \};");
                Assert.True(iid.Success, source);
                var g = iid.Groups;
                // Rejoining the fields as 8-4-4-(2+2)-(6×2) must give the engine's GetUuid, so the
                // engine reports the same GUID it wrote.
                Assert.Equal(string.Format("{0}-{1}-{2}-{3}{4}-{5}{6}{7}{8}{9}{10}", g[1], g[2], g[3], g[4], g[5], g[6], g[7], g[8], g[9], g[10], g[11]),
                             engine.GetUuid());
            }
        }

        [Fact]
        public void NewInterface_TakesEmptyAndAbsentKeysAsUnset_InNestedBranchesToo()
        {
            using (var ws = new Workspace())
            {
                // A folder inside the module puts the header at MyFw\MyMod.m\LocalInterfaces.
                var dico = ws.ModuleDico("CATInterfaceCPP", "CATIMyItf", @"MyMod.m\LocalInterfaces");
                // Empty values must act like the absent keys BASE_NAME and company.
                dico["TSRC_OUT"] = "";
                dico["EXPORT_NEEDED"] = "";
                dico["HANDLER"] = "aaa";

                Assert.Equal(0, new CatItfInfEngine(dico).Execute());

                string header = ws.Read(@"MyFw\MyMod.m\LocalInterfaces\CATIMyItf.h");
                // With no company, the first line keeps its trailing space; TrimEnd('\r') lets
                // both CRLF and LF endings pass.
                Assert.Equal("// COPYRIGHT ", header.Substring(0, header.IndexOf('\n')).TrimEnd('\r'));
                Assert.Contains("extern IID IID_CATIMyItf;", header);
                Assert.Contains("class CATIMyItf : public CATBaseUnknown", header);
                Assert.Contains("CATDeclareHandler(CATIMyItf, CATBaseUnknown);", header);
                // An empty EXPORT_NEEDED must remove the export macro from every branch.
                Assert.DoesNotContain("ExportedBy", header);
                Assert.DoesNotContain("[!", header);
            }
        }

        [Fact]
        public void AnUnknownTemplateSetIsAFailure()
        {
            using (var ws = new Workspace())
            {
                var dico = ws.ModuleDico("CATInterfaceCPP", "CATIMyItf", "PublicInterfaces");
                dico["NAME"] = "NoSuchSet";
                Assert.NotEqual(0, new InfFileEngine(dico).Execute());
                // A missing NAME must also fail rather than fall back to some default set.
                dico.Remove("NAME");
                Assert.NotEqual(0, new InfFileEngine(dico).Execute());
            }
        }
    }
}
