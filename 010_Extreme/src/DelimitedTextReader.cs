/*
 * Splits lines of text into fields at any of a set of delimiter characters, tab and space by
 * default. NextLine loads a line and resets the position cursor. ReadField returns the text up to
 * the next delimiter, and SkipDelimiter consumes that one delimiter, so the two are called in
 * turn.
 */
namespace Extreme
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    internal class DelimitedTextReader : TextDataReader
    {
        private static char[] defaultDelimiters = new char[] { '\t', ' ' };
        private string line;
        private int position;
        private bool mergeDelimiters;
        private char[] delimiters;

        public DelimitedTextReader(CultureInfo culture, char[] delimiters, bool mergeDelimiters) : base(culture)
        {
            this.delimiters = delimiters;
            if (delimiters == null)
            {
                this.delimiters = defaultDelimiters;
            }
            this.mergeDelimiters = mergeDelimiters;
        }

        /// <summary>
        /// A trailing delimiter adds no empty field: for a line of a, tab, b, tab this yields "a"
        /// and "b", because the loop stops once the cursor reaches the end.
        /// </summary>
        protected override List<string> ReadFields()
        {
            List<string> list = new List<string>(10);
            while (this.position < this.line.Length)
            {
                list.Add(this.ReadField());
                if (!this.SkipDelimiter())
                {
                    break;
                }
            }
            return list;
        }

        /// <summary>
        /// Returns false only at the end of the line. Otherwise it consumes one character, which
        /// must be a delimiter.
        /// </summary>
        protected override bool SkipDelimiter()
        {
            if (this.position == this.line.Length)
            {
                return false;
            }
            char ch = this.line[this.position++];
            if (Array.IndexOf<char>(this.delimiters, ch) >= 0)
            {
                return true;
            }
            throw new FormatException("Column delimiter expected.");
        }

        /// <summary>
        /// A blank line returns false just as the end of the stream does, so reading stops at the
        /// first empty line.
        /// </summary>
        protected override bool NextLine()
        {
            this.line = base.Reader.ReadLine();
            this.position = 0;
            return (!string.IsNullOrEmpty(this.line));
        }

        protected override string ReadField()
        {
            string str = string.Empty;
            if (this.position == this.line.Length)
            {
                return str;
            }
            int index = this.line.IndexOfAny(this.delimiters, this.position);
            // With merging, delimiters at the cursor are skipped, so "a  b" with space delimiters
            // gives "a" and "b". Without merging, the second space yields an empty field between
            // them.
            if (this.mergeDelimiters)
            {
                while (index == this.position)
                {
                    this.position++;
                    index = this.line.IndexOfAny(this.delimiters, this.position);
                }
            }
            if (index < 0)
            {
                index = this.line.Length;
            }
            str = this.line.Substring(this.position, index - this.position);
            this.position = index;
            return str;
        }
    }
}
