/*
 * A purchased reward that can be claimed more than once, tracking remaining uses, expiry and
 * purchase and last-claim dates; Claim returns the rewards granted.
 */
using System;
using System.Collections.Generic;

namespace Bellanor.Core
{
    public interface IRepeatableReward
    {
        string id
        {
            get;
        }

        bool isExpired
        {
            get;
        }

        int usesRemaining
        {
            get;
        }

        DateTime purchaseDate
        {
            get;
        }

        DateTime lastClaimedDate
        {
            get;
        }

        bool IsClaimableNow();

        IEnumerable<KoReward> Claim();
    }
}
