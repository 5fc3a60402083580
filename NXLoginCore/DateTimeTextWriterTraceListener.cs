/*
 * Timestamps trace output line by line: Write stamps only at a line start, and WriteLine sends its
 * text through Write before ending the line.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace NXLoginCore {
    /// <summary>
    /// A TextWriterTraceListener that starts every line with the date and time.
    /// </summary>
    public class DateTimeTextWriterTraceListener : TextWriterTraceListener {
        bool atLineStart = true;

        public DateTimeTextWriterTraceListener(TextWriter writer) : base(writer) {
        }

        public override void Write(string message) {
            if(atLineStart) {
                atLineStart = false;
                base.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " ");
            }
            base.Write(message);
        }

        public override void WriteLine(string message) {
            Write(message);
            // The flag is set only after the newline is written, so the stamp goes on the next
            // text and not on this line's end.
            base.WriteLine("");
            atLineStart = true;
        }
    }
}
