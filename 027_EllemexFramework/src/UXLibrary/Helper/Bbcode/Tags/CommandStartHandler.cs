/*
 * Turns a COMMAND or CMD start tag into a hyperlink whose Command is data-bound by name and whose
 * optional parameter is a fixed string.
 */
using System.Windows.Data;
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class CommandStartHandler : StartTagWithArgumentsHandler
    {
        private string Name
        {
            get
            {
                return GetArg("NAME", true);
            }
        }

        private string Parameter
        {
            get
            {
                return GetArg("PARAMETER", false);
            }
        }

        public CommandStartHandler(BbcodeBuffer inputStream) : base(inputStream, new [] { "COMMAND", "CMD" }, "NAME", "PARAMETER") { }

        protected override Inline CreateInline()
        {
            var link = new Hyperlink();

            // NAME is used as the binding path, resolved against the hyperlink's data context, so
            // "[CMD NAME=Save]" binds Command to a Save property.
            link.SetBinding (Hyperlink.CommandProperty, new Binding (Name));

            // An absent or empty PARAMETER leaves CommandParameter unset; otherwise it is passed
            // as a string.
            if (!string.IsNullOrEmpty(Parameter))
            {
                link.SetValue (Hyperlink.CommandParameterProperty, Parameter);
            }

            return link;
        }
    }
}
