using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Coclass interface of D2DTargetClass (default interface ID2DTarget).
	/// </summary>
	[Guid("08BE15C9-240F-4072-A392-834BC54F35BA")]
	[CoClass(typeof(D2DTargetClass))]
	[ComImport]
	public interface D2DTarget : ID2DTarget
	{
	}
}
