/*
 * Internal view of a load option that carries a fallback object and its type.
 */
using System;

namespace Bellanor.Core
{
    internal interface IFallbackLoadOption
    {
        Type fallbackType
        {
            get;
        }

        object fallback
        {
            get;
        }
    }
}
