/*
 * Declares the callback type that receives the integer ID of a weblink to open.
 */
namespace Ellemex.Framework.Wpf.UI
{
	internal delegate void WeblinkAsyncOpen(int id);
}
