using Ellemex.Framework.UXLibrary.Helper.Bbcode;
using Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags;

namespace Ellemex.Framework.Wpf.UI
{
	/// <summary>
	/// Handle the start tag &lt;weblink ID="..."&gt;.
	/// </summary>
	/// <remarks>
	/// Processes a &lt;weblink ID="..."&gt; tag by verifying
	/// that an ID attribute exists and is an integer.
	/// When the link is selected (visited), the delegaete method open is called.
	/// </remarks>
	class WeblinkStartHandler : AbstractLinkStartHandler
	{
		private WeblinkAsyncOpen open;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="inputStream"></param>
		/// <param name="open"></param>
		public WeblinkStartHandler(BbcodeBuffer inputStream, WeblinkAsyncOpen open)
			: base(inputStream, new string[] { "WEBLINK" }, new string[] { "ID" })
		{
			this.open = open;
		}

		/// <summary>
		/// A missing or non-integer ID throws instead of opening; for example ID="12" calls
		/// open(12).
		/// </summary>
		protected override void OnRequestNavigate()
		{
			int id;
			if (int.TryParse(GetArg("ID", true), out id))
				open(id);
			else
				throw new BbcodeException("Weblink ID must be an integer");
		}
	}
}
