using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Coclass interface of D2DSourceItemClass.
	/// </summary>
	[Guid("4B66B71A-2A1F-4DD0-9571-7D81FE785492")]
	[CoClass(typeof(D2DSourceItemClass))]
	[ComImport]
	public interface D2DSourceItem : ID2DSourceItem
	{
	}
}
