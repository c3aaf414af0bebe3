/*
 * Checks the date-based repeatable reward, the restriction filters over lists of such rewards, and
 * the awardable validator. Every reward here comes from Daily, which wraps a purchase item in a
 * RepeatableRewardByDate; the tests then drive claims and filters on it directly. Expiry is tested
 * by writing the reward's date fields by hand instead of waiting for days to pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellanor.Core;
using Bellanor.Core.LiveOps;
using Bellanor.Core.Store;
using Xunit;

namespace Bellanor.Core.Tests
{
    public class RewardTests
    {
        /// <summary>
        /// Builds a reward that pays 10 gold per claim; the days value goes into the item's Scope,
        /// which the first test shows becomes both the expiry offset and the starting use count.
        /// </summary>
        private static RepeatableRewardByDate Daily(string id, double days)
        {
            var item = new KoPurchaseItem { ID = id, Scope = days, RewardBehaviour = KoPurchaseRewardBehaviour.RepeatableByDate };
            item.Rewards.Add(new KoReward { Item = "gold", Quantity = 10 });
            return new RepeatableRewardByDate(item);
        }

        [Fact]
        public void RepeatableRewardClaimsOnceADayUntilExpiry()
        {
            RepeatableRewardByDate reward = Daily("daily", 3);

            // ExpireDate is compared with a Date value, so it sits at midnight three days ahead
            // rather than at the current time of day, and the use count starts at the same 3.
            Assert.Equal(DateTime.Now.AddDays(3).Date, reward.ExpireDate);
            Assert.Equal(3, reward.usesRemaining);
            Assert.True(reward.IsClaimableNow());
            Assert.Equal("gold", reward.Claim().Single().Item);
            // A second claim on the same day yields nothing and costs no use, so usesRemaining
            // drops from 3 to 2 only once.
            Assert.False(reward.IsClaimableNow());
            Assert.Empty(reward.Claim());
            Assert.Equal(2, reward.usesRemaining);
            Assert.False(reward.isExpired);

            // Moving the last claim to yesterday and the expiry to today's midnight simulates the
            // end of the run; once expired, the reward is not claimable and reports 0 uses left
            // although it had 2.
            reward.lastClaimedDate = DateTime.Now.AddDays(-1);
            reward.ExpireDate = DateTime.Now.Date;

            Assert.True(reward.isExpired);
            Assert.False(reward.IsClaimableNow());
            Assert.Equal(0, reward.usesRemaining);
        }

        [Fact]
        public void RestrictionsFilterRepeatableRewards()
        {
            RepeatableRewardByDate claimed = Daily("a", 2);
            // ToList enumerates the returned sequence so the claim takes effect even if Claim
            // yields lazily, leaving one reward with ID "a" already claimed today.
            claimed.Claim().ToList();
            List<IRepeatableReward> rewards = new List<IRepeatableReward> { claimed, Daily("a", 2), Daily("b", 2) };
            var claimable = new KoRepeatableRewardClaimableRestriction();
            var idA = new KoRepeatableRewardIDRestriction("a");

            // Claimability alone keeps only the two fresh rewards.
            Assert.Equal(2, rewards.FilterInclusively(claimable).Count());
            // Inclusive filtering keeps a reward that passes any restriction: the claimed "a"
            // passes the ID check and the other two pass claimability, giving 3.
            Assert.Equal(3, rewards.FilterInclusively(claimable, idA).Count());
            // Exclusive filtering needs every restriction to pass, so only the fresh "a" is left.
            Assert.Same(rewards[1], rewards.FilterExclusively(claimable, idA).Single());
            // Passing false inverts the claimability check, keeping only the reward claimed
            // earlier.
            Assert.Same(claimed, rewards.FilterExclusively(new KoRepeatableRewardClaimableRestriction(false)).Single());
            // An object that is not a repeatable reward is rejected rather than throwing.
            Assert.False(claimable.CanUseItem((object)"not a reward"));
        }

        [Fact]
        public void ValidatorChecksValuesByConfiguredType()
        {
            var validator = new KoAwardableValidator();
            // Each item option fixes the type its value must parse as: "1.5" fails Int but passes
            // Double, while Double still rejects "NaN", and String takes any text.
            validator.AddItemOption("currency", "gold", KoAwardableValidator.ValidationType.Int);
            validator.AddItemOption("currency", "xp", KoAwardableValidator.ValidationType.Double);
            validator.AddItemOption("profile", "name", KoAwardableValidator.ValidationType.String);
            // Value options list the allowed values, so "green" fails; an unknown item in a known
            // category or an unknown category also fails, and GetValues returns the values in the
            // order added.
            validator.AddValueOption("profile", "hat", "red");
            validator.AddValueOption("profile", "hat", "blue");

            Assert.True(validator.IsValid(new KoReward { Category = "currency", Item = "gold", Value = "10" }));
            Assert.False(validator.IsValid(new KoReward { Category = "currency", Item = "gold", Value = "1.5" }));
            Assert.True(validator.IsValid(new KoReward { Category = "currency", Item = "xp", Value = "1.5" }));
            Assert.False(validator.IsValid(new KoReward { Category = "currency", Item = "xp", Value = "NaN" }));
            Assert.True(validator.IsValid(new KoReward { Category = "profile", Item = "name", Value = "anything" }));
            Assert.True(validator.IsValid(new KoReward { Category = "profile", Item = "hat", Value = "blue" }));
            Assert.False(validator.IsValid(new KoReward { Category = "profile", Item = "hat", Value = "green" }));
            Assert.False(validator.IsValid(new KoReward { Category = "currency", Item = "wood", Value = "1" }));
            Assert.False(validator.IsValid(new KoReward { Category = "unknown", Item = "gold", Value = "1" }));
            Assert.Equal(new[] { "red", "blue" }, validator.GetValues("profile", "hat"));
        }
    }
}
