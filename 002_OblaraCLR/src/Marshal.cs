using System.Text;

namespace Oblara.CLR
{
    /// <summary>
    /// Turns native strings and SQL variables into managed ones.
    /// </summary>
    internal class Marshal
    {
        public static unsafe string String(std.basic_string* s)
        {
            // Reads exactly size() bytes as UTF-8, so the length is a byte count and embedded
            // zeros are kept.
            return new string(NativeMethods.c_str(s), 0, (int)NativeMethods.size(s), Encoding.UTF8);
        }

        public static unsafe SQLVar SQLVar(Oblara.SQLVar* var)
        {
            string name = String(NativeMethods.getName(var));

            // A null variable yields a SQLVar with only a name, and its value is never read.
            if (NativeMethods.isNull(var))
            {
                return new SQLVar(name);
            }

            string value = String(NativeMethods.getValue(var));

            return new SQLVar(name, value);
        }

        /// <summary>
        /// Fills an existing object. On null, only IsNull is set and StrValue keeps whatever it
        /// held.
        /// </summary>
        public static unsafe void toCLR(Oblara.SQLVar* from, SQLVar to)
        {
            to.Name = String(NativeMethods.getName(from));

            if (NativeMethods.isNull(from))
            {
                to.IsNull = true;
            }
            else
            {
                to.StrValue = String(NativeMethods.getValue(from));
            }
        }
    }
}
