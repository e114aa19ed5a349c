/*
 * Holds the not yet parsed rest of a BBCode string and lets the tag handlers test for and consume
 * tags and text from its front. Every read method returns what it takes off and shortens the
 * remaining string, so all handlers that share one instance move one cursor that only goes
 * forward. The StartsWith tests never change the buffer, while the Skip methods throw a
 * BbcodeException when the expected text is not at the front. All comparisons are ordinal, so tag
 * names are case-sensitive and "[b]" does not match tag "B".
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode
{
    /// <summary>
    ///   Wird als Inputstream für BBCode verwendet.
    /// </summary>
    internal class BbcodeBuffer
    {
        /// <summary>
        /// A tag is written as prefix, name, optional arguments and postfix; a closing tag puts the
        /// infix right after the prefix, and a self-closing tag puts it right before the postfix.
        /// </summary>
        private const string tagPrefix = "[";
        private const string tagPostfix = "]";
        private const string tagClosingInfix = "/";

        /// <summary>
        /// Shrinks from the front as input is consumed; parsing is finished once it is null or
        /// empty.
        /// </summary>
        private string UnparsedBuffer;
        
        public BbcodeBuffer (string wholeBuffer)
        {
            UnparsedBuffer = wholeBuffer;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is at the EOS.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is EOS; otherwise, <c>false</c>.
        /// </value>
        public bool Eos ()
        {
            // A null input also counts as the end, so a parse of null stops before any other
            // method reads the buffer.
            return string.IsNullOrEmpty (UnparsedBuffer);
        }

        /// <summary>
        /// The name matches only when followed by the postfix, by infix and postfix, by a space or
        /// by a tab, so tag "B" matches "[B]", "[B/]" and "[B x=1]" but not the front of "[BOLD]".
        /// </summary>
        public bool StartsWithTag (string tag)
        {
            var fullTag = tagPrefix + tag;
            return UnparsedBuffer.StartsWith (fullTag + tagPostfix, StringComparison.Ordinal)
                || UnparsedBuffer.StartsWith (fullTag + tagClosingInfix + tagPostfix, StringComparison.Ordinal)
                || UnparsedBuffer.StartsWith (fullTag + " ", StringComparison.Ordinal)
                || UnparsedBuffer.StartsWith (fullTag + "\t", StringComparison.Ordinal);
        }
        /// <summary>
        /// True when any of the names matches at the front; an empty collection gives false.
        /// </summary>
        public bool StartsWithTag (IEnumerable<string> tags)
        {
            return tags.Any(StartsWithTag);
        }

        /// <summary>
        /// Only the exact form prefix, infix, name, postfix counts, so "[/B ]" is not a closing
        /// tag.
        /// </summary>
        public bool StartsWithClosingTag (string tag)
        {
            return UnparsedBuffer.StartsWith (tagPrefix + tagClosingInfix + tag + tagPostfix, StringComparison.Ordinal);
        }

        public bool StartsWithClosingTag (IEnumerable<string> tags)
        {
            return tags.Any(StartsWithClosingTag);
        }

        /// <summary>
        /// Consumes a whole argument-free tag in its normal or self-closing form; when neither is
        /// present, the message names only the normal form.
        /// </summary>
        public void SkipTag (string tag)
        {
            string normalTag = tagPrefix + tag + tagPostfix;
            string closedTag = tagPrefix + tag + tagClosingInfix + tagPostfix;

            bool isNormal = UnparsedBuffer.StartsWith (normalTag, StringComparison.Ordinal);
            bool isClosed = UnparsedBuffer.StartsWith (closedTag, StringComparison.Ordinal);

            if (!isNormal && !isClosed)
            {
                throw new BbcodeException (normalTag + " expected");
            }

            UnparsedBuffer = UnparsedBuffer.Remove (0, (isNormal ? normalTag : closedTag).Length);
        }

        /// <summary>
        /// Consumes the prefix, the name and any spaces or tabs after it, leaving arguments and the
        /// postfix for ReadParameters and SkipTagPostfix: for "[B x=1]" and tag "B" the buffer
        /// becomes "x=1]".
        /// </summary>
        public void SkipTagName (string tag)
        {
            if (!StartsWithTag(tag))
            {
                throw new BbcodeException(tag + " expected");
            }
            UnparsedBuffer = UnparsedBuffer.Remove(0, (tagPrefix + tag).Length);
            UnparsedBuffer = UnparsedBuffer.TrimStart (' ', '\t');
        }

        /// <summary>
        /// Takes the first name in collection order that StartsWithTag accepts, consumes it and
        /// returns it so the caller can later expect the matching closing tag.
        /// </summary>
        public String SkipTagName (ICollection<string> tags)
        {
            string tag = tags.FirstOrDefault(StartsWithTag);
            if (tag == null)
            {
                throw new BbcodeException("one of tags " + string.Join(", ", tags.ToArray()) + " expected");
            }
            SkipTagName(tag);
            return tag;
        }

        /// <summary>
        /// Returns everything before the next postfix but leaves the postfix in place; with none
        /// left the whole rest is taken. For "a=1 b=2]x" it returns "a=1 b=2" and leaves "]x".
        /// </summary>
        public string SnapOffTillTagPostfix ()
        {
            int idx = UnparsedBuffer.IndexOf (tagPostfix, StringComparison.Ordinal);
            int pos = idx != -1 ? idx : UnparsedBuffer.Length;
            string result = UnparsedBuffer.Substring (0, pos);
            UnparsedBuffer = UnparsedBuffer.Remove (0, pos);
            return result;
        }

        /// <summary>
        /// The self-closing form is tried first, so "/]" is consumed whole.
        /// </summary>
        public void SkipTagPostfix ()
        {
            if (UnparsedBuffer.StartsWith (tagClosingInfix + tagPostfix, StringComparison.Ordinal))
            {
                UnparsedBuffer = UnparsedBuffer.Remove(0, (tagClosingInfix + tagPostfix).Length);
            }
            else if (UnparsedBuffer.StartsWith(tagPostfix, StringComparison.Ordinal))
            {
                UnparsedBuffer = UnparsedBuffer.Remove(0, tagPostfix.Length);
            }
            else
                throw new BbcodeException (tagPostfix + " expected");
        }

        /// <summary>
        /// Consumes exactly prefix, infix, name and postfix, for example "[/B]" for tag "B".
        /// </summary>
        public void SkipClosingTag (string tag)
        {
            string fullTag = tagPrefix + tagClosingInfix + tag + tagPostfix;
            
            if (!UnparsedBuffer.StartsWith (fullTag, StringComparison.Ordinal))
                throw new BbcodeException (fullTag + " expected");
            
            UnparsedBuffer = UnparsedBuffer.Remove (0, fullTag.Length);
        }

        /// <summary>
        ///   Gibt den Text bis zum Nächsten Tag wieder aus, oder bis zum Ende des Buffers
        /// </summary>
        public string SnapOffTillTagStart ()
        {
            string result;
            // The text before the next prefix is returned and consumed; with no prefix left the
            // whole rest is returned. For "ab[B]c" it returns "ab" and leaves "[B]c".
            int idx = UnparsedBuffer.IndexOf (tagPrefix, StringComparison.Ordinal);
            if (idx == -1)
            {
                result = UnparsedBuffer;
                UnparsedBuffer = "";
            }
            else
            {
                result = UnparsedBuffer.Substring(0, idx);
                UnparsedBuffer = UnparsedBuffer.Remove(0, idx);
            }
            return result;
        }

        /// <summary>
        ///   Gibt den gesamten Tag mitsamt Parameter als Zeichenkette zurück und geht einen Schritt weiter.
        ///   Wird beispielsweise verwendet um undefinierte Tags zu behandeln
        /// </summary>
        public string SnapOffTagTextRaw ()
        {
            if (!UnparsedBuffer.StartsWith (tagPrefix, StringComparison.Ordinal))
                throw new BbcodeException ("tag expected");

            return SnapOffRaw (true);
        }

        /// <summary>
        /// Cuts off the tag at the front: up to and including the first postfix, or only up to the
        /// next prefix when that comes first, so an unfinished tag does not swallow the tag after
        /// it.
        /// </summary>
        private string SnapOffRaw (bool includePostfix)
        {
            // Both searches start after the leading prefix so that it is not found again.
            int otagpos = UnparsedBuffer.IndexOf (tagPrefix, tagPrefix.Length, StringComparison.Ordinal);
            int ctagpos = UnparsedBuffer.IndexOf (tagPostfix, tagPrefix.Length, StringComparison.Ordinal);

            string result;
            if (otagpos == -1 && ctagpos == -1)
            {
                result = UnparsedBuffer;
                UnparsedBuffer = "";
            }
            else
            {
                // Example: for "[x]y" the postfix is at 2 and pos becomes 3, giving "[x]"; for "[x
                // [B]" the next prefix at 3 comes before the postfix at 5, so only "[x " is
                // returned.
                int pos = ctagpos;
                if (includePostfix)
                    pos += tagPostfix.Length;

                if (ctagpos == -1 || (otagpos != -1 && otagpos < ctagpos))
                {
                    pos = otagpos;
                }

                result = UnparsedBuffer.Substring(0, pos);
                UnparsedBuffer = UnparsedBuffer.Remove(0, pos);
            }
            return result;
        }
    }
}
