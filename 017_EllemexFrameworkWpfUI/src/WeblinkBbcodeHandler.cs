using Ellemex.Framework.UXLibrary.Helper.Bbcode;
using Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags;

namespace Ellemex.Framework.Wpf.UI
{
	/// <summary>
	/// Handle bbcode that contains &lt;weblink&gt; tag.
	/// </summary>
	/// <remarks>
	/// The &lt;weblink&gt; bbcode is displayed as a hyperlink that can contain
	/// mixed contents. Clicking on the link calls open method, passing
	/// the weblink ID value as a parameter.
	/// </remarks>
	class WeblinkBbcodeHandler : HandlerWithMixedContent
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="inputStream">buffer of data to work on.</param>
		/// <param name="open">Delegate of method to open weblink.</param>
		public WeblinkBbcodeHandler(BbcodeBuffer inputStream, WeblinkAsyncOpen open)
			: base(inputStream, new WeblinkStartHandler(inputStream, open))
		{
		}
	}
}
