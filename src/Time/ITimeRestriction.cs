/*
 * DateTime restriction adding expiry, next-valid-time and remaining-time queries; its event start
 * time is write-only.
 */
using System;

namespace Bellanor.Core.Time
{
    public interface ITimeRestriction : IRestriction<DateTime>
    {
        DateTime eventStartTime
        {
            set;
        }

        bool     IsTimeExpired       (DateTime time);
        DateTime GetNextValidTime    (DateTime fromTime);
        TimeSpan GetRemainingValidTime(DateTime time);
    }
}
