/*
 * These tests cover the static workspace services against files written into a temporary
 * workspace, which the Workspace constructor makes the current one. They check header lookup
 * across frameworks, how modules and frameworks are recognized, and how dictionary entries and
 * plugins are read from every framework's CNext\code\dictionary folder.
 */
using System.Linq;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using Xunit;

namespace QuavaNex.VisualStudio.CATNewPackage.Tests
{
    public class WorkspaceServicesTests
    {
        [Fact]
        public void SearchCorrespondingHeader_LooksInTheNamedFrameworkFirstThenInTheOthers()
        {
            using (var ws = new Workspace())
            {
                // The same header name exists in two frameworks, and AFw's copy is public.
                ws.Write(@"AFw\PublicInterfaces\CATIShared.h", "");
                string named = ws.Write(@"BFw\ProtectedInterfaces\CATIShared.h", "");
                string local = ws.Write(@"AFw\AMod.m\LocalInterfaces\CATILocal.h", "");

                // The named framework wins, even over the public header of another framework.
                Assert.Equal(named, CatNavig.SearchCorrespondingHeader("BFw", "BMod.m", "CATIShared.h"));
                // A header missing from the named framework is still found in another framework's
                // module LocalInterfaces.
                Assert.Equal(local, CatNavig.SearchCorrespondingHeader("BFw", "BMod.m", "CATILocal.h"));
                // When nothing is found, the result is an empty string, not null.
                Assert.Equal("", CatNavig.SearchCorrespondingHeader("BFw", "BMod.m", "CATINone.h"));
            }
        }

        [Fact]
        public void ModulesAndFrameworksAreRecognized()
        {
            using (var ws = new Workspace())
            {
                ws.Write(@"MyFw\IdentityCard\IdentityCard.h", "");
                // Another file in IdentityCard is not enough; MyFw counts as a framework, NoFw
                // does not.
                ws.Write(@"NoFw\IdentityCard\Other.h", "");

                // Module recognition here comes from the name alone, since no files exist for
                // these names.
                Assert.True(CatModule.IsAModule("MyMod.m"));
                Assert.False(CatModule.IsAModule("MyFw"));
                Assert.False(CatModule.IsAModule("MyFw.tst"));
                Assert.True(CatFramework.IsAFramework(ws.Root + "\\MyFw"));
                Assert.False(CatFramework.IsAFramework(ws.Root + "\\NoFw"));
            }
        }

        [Fact]
        public void DicoListReadsTheEntriesOfEveryFrameworkDictionary_AndPluginListKeepsThePlugins()
        {
            using (var ws = new Workspace())
            {
                // Comment lines starting with # and a line holding only a space must be skipped.
                ws.Write(@"AFw\CNext\code\dictionary\AFw.dico",
                         "# COPYRIGHT\n#=====\nT_ENOVPluginMyPlug ENOVIEventPlugin libMyPlug\n \nMyListener ENOVISessionEvent libMyPlug\n");
                // This dictionary separates its fields with tabs instead of spaces.
                ws.Write(@"BFw\CNext\code\dictionary\BFw.dico", "MyWkb\tCATIWorkbench\tlibMyWkb\n");
                // The .iid file in the same folder must not be read as a dictionary.
                ws.Write(@"BFw\CNext\code\dictionary\BFw.iid", "{0} NotADico\n");

                // The entries are sorted by Domain so the test does not depend on the order
                // frameworks are scanned in.
                var entries = CatToolServices.GetDicoList().OrderBy(e => e.Domain).ToList();
                Assert.Equal(new[] { "MyListener", "MyWkb", "T_ENOVPluginMyPlug" }, entries.Select(e => e.Domain));
                Assert.Equal("CATIWorkbench", entries[1].Interface);

                var plugins = new CatUserExitWizard().GetPluginList().ToList();
                // Of the three entries, only T_ENOVPluginMyPlug is kept, even though MyListener
                // shares its library.
                Assert.Equal("T_ENOVPluginMyPlug", Assert.Single(plugins).Domain);
            }
        }
    }
}
