using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Coclass interface of D2DSourceClass.
	/// </summary>
	[Guid("0D124B52-DDA6-4DA0-A50B-327AA09D2659")]
	[CoClass(typeof(D2DSourceClass))]
	[ComImport]
	public interface D2DSource : ID2DSource
	{
	}
}
