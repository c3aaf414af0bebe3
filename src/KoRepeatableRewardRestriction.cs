/*
 * Two restrictions that accept a repeatable reward by its state. The first matches on whether the
 * reward can be claimed now, and the second on its id. The object overload casts its argument, so
 * a null item or one that is not an IRepeatableReward is always rejected.
 */
namespace Bellanor.Core
{
    public class KoRepeatableRewardClaimableRestriction : IRestriction<object>, IRestriction<IRepeatableReward>
    {
        public bool claimable
        {
            get;
            protected set;
        }

        /// <summary>
        /// With claimable set to false, only rewards that cannot be claimed right now pass.
        /// </summary>
        public KoRepeatableRewardClaimableRestriction(bool claimable=true)
        {
            this.claimable = claimable;
        }

        public bool CanUseItem(object item)
        {
            return CanUseItem(item as IRepeatableReward);
        }

        public bool CanUseItem(IRepeatableReward repeatable)
        {
            //restricted reward must not be null and be claimable if required.
            bool canUse = repeatable != null && repeatable.IsClaimableNow() == claimable;

            return canUse;
        }
    }

    public class KoRepeatableRewardIDRestriction : IRestriction<object>, IRestriction<IRepeatableReward>
    {
        public string id
        {
            get;
            protected set;
        }

        public KoRepeatableRewardIDRestriction(string id)
        {
            this.id = id;
        }

        public bool CanUseItem(object item)
        {
            return CanUseItem(item as IRepeatableReward);
        }

        /// <summary>
        /// String == compares ordinally, so an id that differs only in case does not match.
        /// </summary>
        public bool CanUseItem(IRepeatableReward repeatable)
        {
            //restricted reward must not be null and must have the required id.
            bool canUse = repeatable != null && repeatable.id == id;
            return canUse;
        }
    }

}
