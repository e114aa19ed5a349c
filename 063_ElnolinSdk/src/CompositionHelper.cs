/*
 * Wraps a MEF CompositionContainer built over an AggregateCatalog, letting callers add catalogs
 * later and satisfy the imports of objects that export nothing. Default is a lazily created shared
 * helper, and OverrideDefault can swap it, for example in tests. CreateContainer must run before
 * AddCatalog or SatisfyImports, because both read Container. The dump methods carry the
 * Conditional DUMP_CONTAINER attribute, so calls to them are dropped unless that symbol is defined
 * when the caller is compiled.
 */
using Elnolin.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Elnolin.Sdk
{
    public class CompositionHelper
    {
        /// <summary>
        /// Set on the first Default read, or replaced through OverrideDefault.
        /// </summary>
        private static CompositionHelper defaultInstance;
        private const string MefContainerDumpPrefix = "MEF Container: ";

        public static CompositionHelper Default
        {
            get
            {
                return defaultInstance ?? (defaultInstance = new CompositionHelper());
            }
        }

        /// <summary>
        /// Returns the previous helper, possibly null, so a caller can restore it later; passing
        /// null makes the next Default read create a new helper.
        /// </summary>
        public static CompositionHelper OverrideDefault(CompositionHelper newDefaultInstance)
        {
            var currentInstace = defaultInstance;

            defaultInstance = newDefaultInstance;

            return currentInstace;
        }

        public CompositionContainer Container { get; set; }

        /// <summary>
        /// The cast assumes the container was built over an AggregateCatalog, as CreateContainer
        /// does; a different catalog type throws InvalidCastException, and a null Container throws
        /// too.
        /// </summary>
        private AggregateCatalog Catalog
        {
            get { return (AggregateCatalog)Container.Catalog; }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Don't want to kill the main thread.")]
        public void AddCatalog(ComposablePartCatalog catalog)
        {
            // Any failure, including reading Catalog before CreateContainer ran, is written with
            // Trace.TraceError instead of being thrown to the caller.
            try
            {
                if (this.Catalog != null && this.Catalog.Catalogs != null)
                {
                    this.Catalog.Catalogs.Add(catalog);
                }
                else
                {
                    Trace.Fail("Catalog == null || Catalog.Catalogs == null");
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Has an empty body, and calls to it are dropped unless DUMP_CONTAINER is defined.
        /// </summary>
        [Conditional("DUMP_CONTAINER")]
        private static void DebugAdd(ComposablePartCatalog catalog, string message)
        {
        }

        public void CreateContainer(AggregateCatalog catalog)
        {
            // Built thread-safe so that exports can be resolved from more than one thread.
            this.Container = new CompositionContainer(catalog, isThreadSafe: true);
            this.Container.ExportsChanging += new EventHandler<ExportsChangeEventArgs>(container_ExportsChanging);
            this.Container.ExportsChanged += new EventHandler<ExportsChangeEventArgs>(container_ExportsChanged);

            // 어떤 Scope에서 CompositionContainerExtensions.ComposeExportObject를 호출하더라도 AggregateCatalog 객체에 대한 Import를 유지하도록 한다.
            AttributedModelServices.ComposeExportedValue<AggregateCatalog>(this.Container, catalog);
        }

        public void SatisfyImports(ComposablePart part)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            CompositionBatch batch = new CompositionBatch();
            batch.AddPart(part);

            // The check runs after the batch is built but before Compose, so a part with exports
            // is rejected without touching the container; an object with only [Import] members
            // passes, while one marked [Export] throws ArgumentException.
            if (part.ExportDefinitions.Any())
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, "Cannot call SatisfyImports on a object of type '{0}' because it is marked with one or more ExportAttributes.", part.ToString()), "part");
            }

            // Fills the part's imports from the container; calling this before CreateContainer
            // fails with a null Container.
            this.Container.Compose(batch);
        }

        /// <param name="attributedPart">export을 호출하고 있는 객체</param>
        public void SatisfyImports(object attributedPart)
        {
            if (attributedPart == null)
            {
                throw new ArgumentNullException("attributedPart");
            }

            // Converts the attributed object into a ComposablePart, then applies the same export
            // check and composition as the overload above.
            this.SatisfyImports(AttributedModelServices.CreatePart(attributedPart));
        }

        private void container_ExportsChanged(object sender, ExportsChangeEventArgs e)
        {
        }

        private static void container_ExportsChanging(object sender, ExportsChangeEventArgs e)
        {
        }

        [Conditional("DUMP_CONTAINER")]
        private static void DumpContainerUpdating()
        {
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Text.StringBuilder.AppendFormat(System.String,System.Object[])", Justification = "Debug only")]
        [Conditional("DUMP_CONTAINER")]
        private void DumpContainerContent()
        {
            if (this.Container == null)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            foreach (ComposablePartDefinition part in this.Container.Catalog.Parts)
            {
                sb.AppendLine();
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}PartName={1}\n", MefContainerDumpPrefix, part);
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}  Exports: {1}\n", MefContainerDumpPrefix, part.ExportDefinitions.Count());
                foreach (ExportDefinition e in part.ExportDefinitions)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0}    ContractName={1}\n", MefContainerDumpPrefix, e.ContractName);
                }

                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}  Imports: {1}\n", MefContainerDumpPrefix, part.ImportDefinitions.Count());
                foreach (ImportDefinition i in part.ImportDefinitions)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0}    ContractName={1}\n", MefContainerDumpPrefix, i.ContractName);
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0}      Cardinality={1}\n", MefContainerDumpPrefix, i.Cardinality);
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0}      IsPrerequisite={1}\n", MefContainerDumpPrefix, i.IsPrerequisite);
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0}      IsRecomposable={1}\n", MefContainerDumpPrefix, i.IsRecomposable);
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0}      HasConstraint={1}\n", MefContainerDumpPrefix, (i.Constraint != null));

                    // Makes the query skip the importing part, so a part's own exports never count
                    // as matches for its own imports.
                    var currentPart = part;
                    var exportCandidates = from p in this.Container.Catalog.Parts
                                           where p != currentPart
                                           from e in p.ExportDefinitions
                                           select e;

                    int count = 0;
                    StringBuilder sbExports = new StringBuilder();
                    foreach (var e in exportCandidates)
                    {
                        if (i.IsConstraintSatisfiedBy(e))
                        {
                            sbExports.AppendFormat(CultureInfo.InvariantCulture, "{0}        {1}. {2}\n", MefContainerDumpPrefix, ++count, e.ContractName);
                        }
                    }

                    // Reports true as soon as one candidate export matched the import's
                    // constraint.
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0}      IsConstraintsSatisfiedBy={1}\n", MefContainerDumpPrefix, (count > 0));
                    sb.Append(sbExports.ToString());
                }
            }
        }

        [Conditional("DUMP_CONTAINER")]
        private static void DumpContainerUpdated()
        {
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Text.StringBuilder.AppendFormat(System.String,System.Object[])", Justification = "Debug only")]
        [Conditional("DUMP_CONTAINER")]
        private static void DumpMetaData(ref StringBuilder sb, string indent, IEnumerable<KeyValuePair<string, object>> metadata)
        {
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0}{1}Metadata:{2}\n", MefContainerDumpPrefix, indent, metadata.Count());
            foreach (KeyValuePair<string, object> pair in metadata)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}{1}  {2}=", MefContainerDumpPrefix, indent, pair.Key);
                sb.Append(DumpMetaDataEntryValue(pair.Value));
                sb.Append(Environment.NewLine);
            }
        }

        /// <summary>
        /// Renders a value recursively: null becomes empty, non-enumerables use ToString, and
        /// enumerables become bracketed, comma-separated lists; a list holding 1, "a" and an int
        /// array {2,3} renders as "[1,a,[2,3]]".
        /// </summary>
        private static string DumpMetaDataEntryValue(object value)
        {
            var list = value as System.Collections.IEnumerable;
            // Strings are enumerable as chars, so they are excluded here to keep "abc" from
            // rendering as "[a,b,c]".
            if (list == null || (value is string))
            {
                if (value != null)
                {
                    return value.ToString();
                }
                return String.Empty;
            }

            string rendered = "[";
            foreach (object element in list)
            {
                // Puts a comma before each element after the first, by checking whether anything
                // follows the opening bracket yet.
                if (rendered != "[")
                {
                    rendered += ",";
                }

                rendered += DumpMetaDataEntryValue(element);
            }

            return rendered + "]";
        }
    }
}
