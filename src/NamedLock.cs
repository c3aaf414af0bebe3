/*
 * A lock object that carries a name, which ToString and the debugger show as [Lock:name].
 */
using System.Diagnostics;

namespace Bellanor.Core
{
    [DebuggerDisplay("[Lock:{name}]")]
    public class NamedLock
    {
        public readonly string name;

        public NamedLock(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return string.Format("[Lock:{0}]", name);
        }
    }
}
