/*
 * Bit flags where FindInstances (3) and CreateInstances (5) each already contain the Importable
 * bit (1).
 */
using System;

namespace Bellanor.Core
{
    [Flags]
    public enum ImportFlags
    {
        Importable       = 1,
        FindInstances    = 3,
        CreateInstances  = 5,

        BlacklistType = 0x1000,
    }
}
