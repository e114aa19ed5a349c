using Ellemex.Framework.UXLibrary.Helper.Bbcode;
using Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags;

namespace Ellemex.Framework.Wpf.UI
{
	/// <summary>
	/// Create handler for &lt;weblink&gt; bbcode.
	/// </summary>
	class WeblinkFactory : ITagHandlerFactory
	{
		/// <summary>
		/// One delegate is shared by every handler this factory creates.
		/// </summary>
		private WeblinkAsyncOpen open;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="open">Delegate of method to open weblink.</param>
		public WeblinkFactory(WeblinkAsyncOpen open)
		{
			this.open = open;
		}

		/// <summary>
		/// Create a <see cref="WeblinkBbcodeHandler"/> to handle
		/// the &lt;weblink&gt; bbcode markup.
		/// </summary>
		/// <param name="inputStream">Buffer of data stream to read.</param>
		/// <returns>Associated <see cref="WeblinkBbcodeHandler"/> to
		/// handle the &lt;weblink&gt; bbcode markup.</returns>
		public ITagHandler Create(BbcodeBuffer inputStream)
		{
			return new WeblinkBbcodeHandler(inputStream, open);
		}
	}
}
