/*
 * Compiles a small assembly that exports two parts under one contract name, saves it to a temp
 * folder and loads it from there. The test then checks that adding its catalogue through the
 * default CompositionHelper makes both parts exportable from this test's container. The
 * constructor builds that container over an empty AggregateCatalog and installs it as the default,
 * and Dispose puts the earlier default back. The xUnit collection runs these tests one at a time
 * with others that swap the static default.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Microsoft.CSharp;
using Xunit;

namespace MediaHub.Sdk.Tests
{
    /// <summary>
    /// A plug-in assembly's parts join the hub's container: its catalogue (CatalogHelper) added to
    /// the container (CompositionHelper.AddCatalog) as the hub and the plug-in entries do. The
    /// plug-in assembly is compiled into a temp folder and loaded from there.
    /// </summary>
    [Collection(CompositionCollection.Name)]
    public sealed class PluginLoadingTests : IDisposable
    {
        /// <summary>
        /// A unique folder per instance, so compiled DLLs from different tests or runs never share
        /// a path.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "MediaHubSdkTests_" + Guid.NewGuid().ToString("N"));
        private readonly CompositionHelper previous;
        private readonly CompositionHelper helper = new CompositionHelper();

        public PluginLoadingTests()
        {
            Directory.CreateDirectory(folder);
            helper.CreateContainer(new AggregateCatalog());
            // OverrideDefault returns the default it replaced, which Dispose restores. From here
            // on, CompositionHelper.Default is helper, so AddCatalog on Default changes
            // helper.Container.
            previous = CompositionHelper.OverrideDefault(helper);
        }

        public void Dispose()
        {
            CompositionHelper.OverrideDefault(previous);
        }

        [Fact]
        public void PluginAssemblyCatalog_AddedToTheContainer_ExportsThePluginParts()
        {
            var plugin = Assembly.LoadFrom(CompilePlugin(
                "[System.ComponentModel.Composition.Export(\"Test.Plugin.Part\")] public class Part { }" +
                "[System.ComponentModel.Composition.Export(\"Test.Plugin.Part\")] public class OtherPart { }"));

            // Before the catalogue is added, the contract has no exports, so parts already present
            // cannot account for the later result.
            Assert.Empty(helper.Container.GetExportedValues<object>("Test.Plugin.Part"));

            CompositionHelper.Default.AddCatalog(CatalogHelper.GetAssemblyCatalog(plugin));

            // The type names are sorted, so the check does not depend on the order in which the
            // exports come back.
            Assert.Equal(
                new[] { "OtherPart", "Part" },
                helper.Container.GetExportedValues<object>("Test.Plugin.Part").Select(part => part.GetType().Name).OrderBy(name => name));
        }

        private string CompilePlugin(string source)
        {
            // GenerateInMemory is false so the DLL is written to OutputAssembly and
            // Assembly.LoadFrom can load it by path. The GUID gives each compile its own file
            // name.
            var parameters = new CompilerParameters
            {
                OutputAssembly = Path.Combine(folder, "TestPlugin_" + Guid.NewGuid().ToString("N") + ".dll"),
                GenerateInMemory = false
            };
            // The generated source uses ExportAttribute, so the assembly that defines it must be
            // referenced.
            parameters.ReferencedAssemblies.Add(typeof(System.ComponentModel.Composition.ExportAttribute).Assembly.Location);
            using (var provider = new CSharpCodeProvider())
            {
                var results = provider.CompileAssemblyFromSource(parameters, source);
                // If compilation fails, the test fails with every compiler error in the message.
                Assert.False(results.Errors.HasErrors, string.Join(Environment.NewLine, results.Errors.Cast<CompilerError>().Select(e => e.ToString())));
            }

            return parameters.OutputAssembly;
        }
    }
}
