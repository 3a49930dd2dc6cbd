/*
 * A StringWriter that reports an encoding chosen by the caller instead of its default UTF-16, so
 * XML written through it declares that encoding; the text itself stays a .NET string.
 */
using System.IO;
using System.Text;

namespace Welvidor.BelviLix.Common.Data.Serialization
{
    public class StringWriterWithEncoding : StringWriter
    {
        #region Fields and constructors

        private readonly Encoding encoding;

        public StringWriterWithEncoding(Encoding encode)
        {
            encoding = encode;
        }

        #endregion

        #region Properties

        public override Encoding Encoding
        {
            get { return encoding; }
        }
        #endregion
    }
}
