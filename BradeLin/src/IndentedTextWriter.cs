/*
 * Extends the framework IndentedTextWriter with Write and WriteLine overloads that take an indent
 * level first. Each overload sets the inherited Indent property and then passes its remaining
 * arguments to the matching base overload. The level stays in effect for later calls that do not
 * give one. The base writer adds indentation only before text that starts a new line after a line
 * break, so a level set in the middle of a line affects only the next line.
 */
using System.IO;
using System.CodeDom.Compiler;

namespace BradeLin
{
    public class IndentedTextWriter : System.CodeDom.Compiler.IndentedTextWriter
    {
        /// <summary>
        /// Each indent level is written as this five-space string, so level 3 puts 15 spaces before
        /// the text of a new line.
        /// </summary>
        public IndentedTextWriter(System.IO.TextWriter textWriter) : base(textWriter, "     ") { }

        #region Writers
        public void Write(int indentLevel, bool value)
        {
            Indent = indentLevel;
            // A one-argument call like this resolves to the base overload, because every overload
            // declared here needs an int level first; the same holds for each delegating call
            // below.
            this.Write(value);
        }

        public void Write(int indentLevel, char value)
        {
            Indent = indentLevel;
            this.Write(value);
        }

        public void Write(int indentLevel, char[] buffer)
        {
            Indent = indentLevel;
            this.Write(buffer);
        }

        public void Write(int indentLevel, double value)
        {
            Indent = indentLevel;
            this.Write(value);
        }

        public void Write(int indentLevel, float value)
        {
            Indent = indentLevel;
            this.Write(value);
        }

        public void Write(int indentLevel, int value)
        {
            Indent = indentLevel;
            this.Write(value);
        }

        public void Write(int indentLevel, long value)
        {
            Indent = indentLevel;
            this.Write(value);
        }

        public void Write(int indentLevel, object value)
        {
            Indent = indentLevel;
            this.Write(value);
        }

        public void Write(int indentLevel, string s)
        {
            Indent = indentLevel;
            this.Write(s);
        }

        public void Write(int indentLevel, string format, object arg0)
        {
            Indent = indentLevel;
            this.Write(format, arg0);
        }

        public void Write(int indentLevel, string format, params object[] arg)
        {
            Indent = indentLevel;
            // The array is handed on unchanged as the base writer's format arguments.
            this.Write(format, arg);
        }

        public void Write(int indentLevel, char[] buffer, int index, int count)
        {
            Indent = indentLevel;
            // index and count select a slice of buffer; for example, index 2 and count 3 write
            // elements 2, 3 and 4.
            this.Write(buffer, index, count);
        }

        public void Write(int indentLevel, string format, object arg0, object arg1)
        {
            Indent = indentLevel;
            this.Write(format, arg0, arg1);
        }
        #endregion

        #region WriteLines
        public void WriteLine(int indentLevel, bool value)
        {
            Indent = indentLevel;
            // The level set here stays in Indent, so text after this line break is indented at the
            // same level until another level is given.
            this.WriteLine(value);
        }

        public void WriteLine(int indentLevel, char value)
        {
            Indent = indentLevel;
            this.WriteLine(value);
        }

        public void WriteLine(int indentLevel, char[] buffer)
        {
            Indent = indentLevel;
            this.WriteLine(buffer);
        }

        public void WriteLine(int indentLevel, double value)
        {
            Indent = indentLevel;
            this.WriteLine(value);
        }

        public void WriteLine(int indentLevel, float value)
        {
            Indent = indentLevel;
            this.WriteLine(value);
        }

        public void WriteLine(int indentLevel, int value)
        {
            Indent = indentLevel;
            this.WriteLine(value);
        }

        public void WriteLine(int indentLevel, long value)
        {
            Indent = indentLevel;
            this.WriteLine(value);
        }

        public void WriteLine(int indentLevel, object value)
        {
            Indent = indentLevel;
            this.WriteLine(value);
        }

        public void WriteLine(int indentLevel, string s)
        {
            Indent = indentLevel;
            this.WriteLine(s);
        }

        public void WriteLine(int indentLevel, uint value)
        {
            Indent = indentLevel;
            // uint has a WriteLine overload here but no matching Write overload.
            this.WriteLine(value);
        }

        public void WriteLine(int indentLevel, string format, object arg0)
        {
            Indent = indentLevel;
            this.WriteLine(format, arg0);
        }

        public void WriteLine(int indentLevel, string format, params object[] arg)
        {
            Indent = indentLevel;
            // The array is passed on unchanged as the format arguments for the line.
            this.WriteLine(format, arg);
        }

        public void WriteLine(int indentLevel, char[] buffer, int index, int count)
        {
            Indent = indentLevel;
            this.WriteLine(buffer, index, count);
        }

        public void WriteLine(int indentLevel, string format, object arg0, object arg1)
        {
            Indent = indentLevel;
            this.WriteLine(format, arg0, arg1);
        }
        #endregion
    }
}
