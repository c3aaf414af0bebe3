/*
 * Time restriction that also exposes a single comparison time.
 */
using System;

namespace Bellanor.Core.Time
{
    public interface INoEarlierThanTimeRestriction : ITimeRestriction
    {
        DateTime comparisonTime
        {
            get;
        }
    }
}
