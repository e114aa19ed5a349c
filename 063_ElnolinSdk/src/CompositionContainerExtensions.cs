/*
 * Answers whether a MEF container can supply exports for a contract name at a given cardinality,
 * by building a one-off import definition and passing it to TryGetExports.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Elnolin.Sdk
{
    public static class CompositionContainerExtensions
    {
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "It is an enum value")]
        public static bool HasContract(this CompositionContainer compositionContainer, string contract, ImportCardinality importCardinality)
        {
            // Only the contract name and cardinality come from the caller; the definition exists
            // solely for this query.
            ContractBasedImportDefinition mandatorySingleImport = new ContractBasedImportDefinition
                (
                    contract,
                    String.Empty,
                    null,
                    importCardinality,
                    isRecomposable: true,
                    isPrerequisite: true,
                    requiredCreationPolicy: CreationPolicy.Any
                );

            var temp = Enumerable.Empty<Export>();
            // TryGetExports returns false when the number of matches does not fit the cardinality,
            // for example zero or two matches for ExactlyOne; the exports found are discarded.
            bool result = compositionContainer.TryGetExports(mandatorySingleImport, null, out temp);

            return result;
        }
    }
}
