using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Ellemex.Framework.UXLibrary.Helper.Bbcode;

namespace Ellemex.Framework.UXLibrary
{
    /// <summary>
    /// Text that is resolved when it is shown: a plain string, a format whose [NAME] placeholders
    /// are filled with application resources looked up at that time, or BBCode made into inlines.
    /// </summary>
    public abstract class TextSource
    {
        /// <summary>
        /// The text as it stands now.
        /// </summary>
        public abstract string GetText();

        /// <summary>
        /// The text as WPF inlines; plain text gives one run.
        /// </summary>
        public virtual IEnumerable<Inline> GetInlines()
        {
            return new Inline[] { new Run(GetText()) };
        }

        public static TextSource String(string text)
        {
            return new StringSource(text);
        }

        /// <summary>
        /// Fills each [NAME] of the format with the resource whose key is the value of the
        /// argument object's property NAME; a key with no resource shows the key.
        /// </summary>
        public static TextSource DynamicCompound(TextSource format, object resourceKeys)
        {
            return new DynamicCompoundSource(format, resourceKeys);
        }

        public static TextSource Bbcode(TextSource source)
        {
            return new BbcodeSource(source);
        }

        private class StringSource : TextSource
        {
            private readonly string text;

            public StringSource(string text)
            {
                this.text = text;
            }

            public override string GetText()
            {
                return text;
            }
        }

        private class DynamicCompoundSource : TextSource
        {
            private readonly TextSource format;
            private readonly object resourceKeys;

            public DynamicCompoundSource(TextSource format, object resourceKeys)
            {
                this.format = format;
                this.resourceKeys = resourceKeys;
            }

            public override string GetText()
            {
                var text = format.GetText();
                foreach (var property in resourceKeys.GetType().GetProperties())
                {
                    var key = property.GetValue(resourceKeys, null);
                    if (key == null)
                    {
                        continue;
                    }
                    var application = Application.Current;
                    var value = application != null ? application.TryFindResource(key) : null;
                    text = text.Replace("[" + property.Name + "]", (value ?? key).ToString());
                }
                return text;
            }
        }

        private class BbcodeSource : TextSource
        {
            private readonly TextSource source;

            public BbcodeSource(TextSource source)
            {
                this.source = source;
            }

            public override string GetText()
            {
                return source.GetText();
            }

            public override IEnumerable<Inline> GetInlines()
            {
                return BbcodeParser.Parse(GetText()).ToList();
            }
        }
    }
}
