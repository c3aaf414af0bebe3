/*
 * Enumerable currency balances keyed by TLookup, read and written by indexer, with bool-returning
 * adds for positive and negative amounts.
 */
using System.Collections;
using System.Collections.Generic;

namespace Bellanor.Core.Store
{
    public interface IWallet<TLookup> : IEnumerable<KeyValuePair<TLookup, double>>
    {
        double this[TLookup key] { get; set; }

        bool ContainsCurrency(TLookup key);
        bool ImposeAddPositiveCurrency(TLookup key, double amount);
        bool ImposeAddNegativeCurrency(TLookup key, double amount);
    }
}
