/*
 * Value type grouping a tag's kind, subtype, name and exclusion flag.
 */
using Elnolin.Sdk.Composition;

namespace Elnolin.Helper
{
	public struct TagNameInfo
	{
		internal TagKind Kind { get; set; }
		internal int Subtype { get; set; }
		internal string Name { get; set; }
		internal bool IsExcluded { get; set; }
	}
}
