using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Coclass interface of D2DTargetContainerClass.
	/// </summary>
	[Guid("7CBFB747-B5B5-44EA-A796-304C055D5542")]
	[CoClass(typeof(D2DTargetContainerClass))]
	[ComImport]
	public interface D2DTargetContainer : ID2DTargetContainer
	{
	}
}
