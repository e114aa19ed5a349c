/*
 * Checks that MainForm.GetToastText turns an argument array (a kind followed by its numbers) into
 * a message. Also checks that the form ends quietly when the arguments give nothing to show.
 */
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MellaTro.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void ToastTextIsBuiltFromTheArguments()
        {
            // Fixes the culture so the English texts compare equal.
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");

            Assert.Equal("More than 12 GB on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly.",
                MainForm.GetToastText(new[] { "junk", "12", "GB" }));
            Assert.StartsWith("Currently, more than 20 programs start", MainForm.GetToastText(new[] { "startup", "20" }));
            // Too few arguments for a kind, or an unknown kind, give null instead of text.
            Assert.Null(MainForm.GetToastText(new[] { "junk" }));
            Assert.Null(MainForm.GetToastText(new[] { "other", "3" }));
        }

        [Fact]
        public void A_wrong_argument_ends_the_message_loop_cleanly()
        {
            // As Program.Main runs the form: with nothing to show it returns, without an exception.
            Application.Run(new MainForm(new[] { "foo", "3" }));
        }
    }
}
