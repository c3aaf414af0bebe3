/*
 * Cross-promotion entry naming a target and its rewards, with an optional expiration held in
 * KoNullable.
 */
using System;
using System.Collections.Generic;

namespace Bellanor.Core.LiveOps
{
    public struct KoCrossPromotion
    {
        public uint                guid;
        public string              target;
        public KoNullable<DateTime> expiration;
        public List<KoReward>      rewards;
    }
}
