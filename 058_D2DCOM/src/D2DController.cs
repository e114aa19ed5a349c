using System.Runtime.InteropServices;

namespace D2DCOM
{
	/// <summary>
	/// Coclass interface of D2DControllerClass: ID2DController with its events.
	/// </summary>
	[Guid("9A6A443E-6C1D-46A1-8B1B-B1E4ED2B1A2F")]
	[CoClass(typeof(D2DControllerClass))]
	[ComImport]
	public interface D2DController : ID2DController, _ID2DControllerEvents_Event
	{
	}
}
