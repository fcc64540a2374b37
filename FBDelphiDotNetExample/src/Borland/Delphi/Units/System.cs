using System.Text;

namespace Borland.Delphi.Units
{
    /// <summary>
    /// The System unit. Every class of the runtime forces its class constructor before it is used,
    /// so the runtime's globals are set here first.
    /// </summary>
    public sealed class System
    {
        /// <summary>
        /// The encoding text files are read with: the machine's Ansi code page.
        /// </summary>
        public static Encoding AnsiEncoding;

        static System()
        {
            AnsiEncoding = Encoding.Default;
        }
    }
}
