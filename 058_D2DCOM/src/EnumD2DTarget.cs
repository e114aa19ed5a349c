using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Coclass interface of EnumD2DTargetClass.
	/// </summary>
	[Guid("6F74541E-4E4F-4E70-93B4-52F95308EF92")]
	[CoClass(typeof(EnumD2DTargetClass))]
	[ComImport]
	public interface EnumD2DTarget : IEnumD2DTarget
	{
	}
}
