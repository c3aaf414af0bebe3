/*
 * Tracks a purchased reward that can be claimed at most once per calendar day until an expiry at
 * midnight. Claim yields the stored rewards and records the claim time. IsClaimableNow and
 * usesRemaining both read lastClaimedDate and ExpireDate against the local clock.
 */
using Bellanor.Core.Store;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Bellanor.Core
{

    public class RepeatableRewardByDate : IRepeatableReward
    {
        public string id
        {
            get; set;
        }

        public DateTime purchaseDate
        {
            get; set;
        }

        public DateTime lastClaimedDate
        {
            get; set;
        }

        public DateTime ExpireDate
        {
            get; set;
        }

        public KoReward[] Content
        {
            get; set;
        }

        [JsonIgnore]
        public int usesRemaining
        {
            get
            {
                DateTime now = System.DateTime.Now;
                // Counts days since tick zero, rounded up. A moment partway into day 10 counts as
                // 11.
                int daysPassed = (int)System.Math.Ceiling ( now.Subtract ( new DateTime ( 0) ).TotalDays );

                // Example: now is noon on day 10 (counts as 11) and expiry is midnight starting
                // day 13 (counts as 13), which gives 2. One more is added below if today's claim
                // is still open, for a total of 3.
                int daysRemaining = (int)System.Math.Ceiling ( ExpireDate.Subtract ( new DateTime ( 0 ) ).TotalDays ) - daysPassed;

                if (IsClaimableNow())
                {
                    daysRemaining++;
                }

                //also add an extra day if the elapse time is not midnight.
                if ( ( ExpireDate.Ticks != ExpireDate.Date.Ticks ) )
                {
                    daysRemaining++;
                }

                // The count never goes below zero, even after expiry.
                return System.Math.Max ( daysRemaining, 0 );
            }
        }

        [JsonIgnore]
        public bool isExpired
        {
            get
            {
                return DateTime.Now >= ExpireDate;
            }
        }

        //set defaults
        public RepeatableRewardByDate ()
        {
            purchaseDate = DateTime.Now;
            // Tick zero lies on no real day of use, so the first claim passes the same-day check.
            lastClaimedDate = new DateTime();
            ExpireDate = new DateTime();
        }

        //This is the important one for generation : 
        public RepeatableRewardByDate ( KoPurchaseItem purchaseItem )
            : this()
        {
            id = purchaseItem.ID;
            Content = purchaseItem.Rewards.ToArray();

            // The expiry is moved back to midnight, so the reward expires at the start of that
            // day.
            ExpireDate = DateTime.Now + TimeSpan.FromDays ( purchaseItem.Scope );
            ExpireDate = ExpireDate.Date;

            //check for malformed repeatable reward : 
            if ( purchaseItem.RewardBehaviour != KoPurchaseRewardBehaviour.RepeatableByDate )
            {
                // Both checks only log a warning. The object is still built with the given values.
                KoLogger.LogWarning("RepeatableRewardByDate(KoPurchaseItem) : the provided purchase item's reward behaviour is not set to RepeatableByDate" );
            }

            //negative or zero scope periods are meaningless
            if ( purchaseItem.Scope <= 0 )
            {
                KoLogger.LogWarning ( string.Format ( "RepeatableRewardByDate(KoPurchaseItem) : the provided purchase item's scope is set to {0:0.0}. This should be a positive non-zero value", purchaseItem.Scope ) );
            }
        }

        public bool IsClaimableNow()
        {
            DateTime now = DateTime.Now;
            // The last check rejects a claim when the clock reads earlier than the recorded claim,
            // such as after the clock is set back.
            bool canClaim = ( now < ExpireDate ) && ( !IsSameDay ( lastClaimedDate, now ) ) && ( now > lastClaimedDate );

            return canClaim;
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated. Calling Claim
        /// without iterating does not update lastClaimedDate.
        /// </summary>
        public IEnumerable<KoReward> Claim ()
        {
            if ( IsClaimableNow() && ( Content != null ) )
            {

                lastClaimedDate = DateTime.Now;
                for ( int i = 0; i < Content.Length; i++ )
                {
                    KoReward reward = Content[i];
                    yield return reward;
                }
            }
        }

        private static bool IsSameDay ( DateTime lhs, DateTime rhs )
        {
            // Compares the calendar date only, so 23:59 and 00:01 on the next day count as
            // different days.
            return lhs.Year == rhs.Year && lhs.Month == rhs.Month && lhs.Day == rhs.Day;
        }
    }
}
