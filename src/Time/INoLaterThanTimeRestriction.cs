/*
 * Time restriction exposing one comparison time to check against.
 */
using System;

namespace Bellanor.Core.Time
{
    public interface INoLaterThanTimeRestriction : ITimeRestriction
    {
        DateTime comparisonTime
        {
            get;
        }
    }
}
