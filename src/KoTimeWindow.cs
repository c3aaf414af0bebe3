using System;

namespace Bellanor.Core
{
    /// <summary>
    /// A window bounded by optional start and end dates. When period is above 0, it reopens every
    /// period days, and each opening lasts duration days from the current period start.
    /// </summary>
    public class KoTimeWindow : IMergable<KoTimeWindow>
    {
        public string id;
        public bool isUsable = false;

        public Nullable<DateTime> startDate = null;
        public Nullable<DateTime> endDate = null;

        public int duration = 0;

        //period is the amount of time in days that the cycle occurs
        public int period = 0;

        //merging
        public bool IsMergableWith ( KoTimeWindow rhs )
        {
            bool canMerge = ( rhs != null ) && ( rhs.id == id );
            return canMerge;
        }

        /// <summary>
        /// The result copies only rhs, so this instance's values are dropped. IsMergableWith is not
        /// checked here, and a null rhs gives null.
        /// </summary>
        public KoTimeWindow MergeWith ( KoTimeWindow rhs )
        {
            KoTimeWindow result = null;
            if ( rhs != null )
            {
                result = new KoTimeWindow();
                result.id = rhs.id;
                result.isUsable = rhs.isUsable;
                result.startDate = rhs.startDate;
                result.endDate = rhs.endDate;
                result.duration = rhs.duration;
                result.period = rhs.period;
            }

            return result;
        }

        //helpers
        public static bool IsNullOrActive ( KoTimeWindow timeWindow, Nullable<DateTime> now = null )
        {
            // A missing window counts as active, and a missing now uses the local clock.
            return timeWindow == null || timeWindow.IsActive ( now.HasValue ? now.Value : DateTime.Now );
        }
        /// <summary>
        /// Steps forward whole periods while the next start is not after now. For example, start
        /// day 0, period 7, now day 16 gives day 14, and at exactly day 21 it gives 21. With
        /// no startDate the result is tick zero; with period 0 or less it is startDate.
        /// </summary>
        public DateTime GetCurrentPeriodStart ( DateTime now )
        {
            DateTime requestedStartDate = new DateTime();
            if (startDate != null)
            {
                DateTime curStartDate = startDate.Value;
                TimeSpan periodAsTimeSpan = new TimeSpan ( period, 0, 0, 0 );
                // The number of loop passes grows with the number of periods elapsed since
                // startDate.
                while ( ( curStartDate + periodAsTimeSpan ) <= now && period > 0 )
                {
                    curStartDate = curStartDate + periodAsTimeSpan;
                }

                requestedStartDate = curStartDate;
            }

            return requestedStartDate;
        }
        /// <summary>
        /// Order of precedence: a hard endDate when duration is 0, then period start plus duration,
        /// then endDate, and tick zero as a last resort.
        /// </summary>
        public DateTime GetCurrentPeriodEnd ( DateTime now )
        {
            //first handle hard end date cases
            if ( duration == 0 && endDate != null)
            {
                return endDate.Value;
            }

            //next handle fixed duration cases
            if (startDate != null && duration != 0 )
            {
                DateTime curStartDate = GetCurrentPeriodStart ( now );
                DateTime curEndDate = curStartDate + TimeSpan.FromDays ( duration );

                return curEndDate;
            }

            //no start date exists, fall back to the end date
            if (endDate != null)
            {
                return endDate.Value;
            }

            //we have to return a DateTime, so we just return an uninitialized one
            return new DateTime();
        }

        /// <summary>
        /// Requires isUsable, startDate &lt;= now &lt; endDate, and, for periodic windows, now
        /// inside the current opening with both ends included. For example, start day 0, period 7,
        /// duration 2 is active on day 15 (14 to 16) and inactive on day 17.
        /// </summary>
        public bool IsActive ( DateTime now )
        {
            bool isActive = false;
            if ( isUsable )
            {
                if ( startDate == null || now >= startDate )
                {
                    if ( endDate == null || now < endDate )
                    {
                        if ( period > 0 )
                        {
                            DateTime curStartDate = GetCurrentPeriodStart ( now );
                            DateTime curEndDate = GetCurrentPeriodEnd ( now );

                            isActive = ( now >= curStartDate ) && ( now <= curEndDate );
                        }
                        else
                        {
                            isActive = true;
                        }
                    }
                }
            }

            return isActive;
        }

        /// <summary>
        /// This is negative once the current end has passed.
        /// </summary>
        public TimeSpan TimeRemaining ( DateTime now )
        {
            return GetCurrentPeriodEnd ( now ) - now;
        }
    }
}
