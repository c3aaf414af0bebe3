/*
 * Contract for an analytics backend that records custom events, profile attributes and revenue
 * transactions, each call returning an AnalyticResult.
 */
using Bellanor.Core.Store;
using System.Collections.Generic;

namespace Bellanor.Core.Analytics
{
    public interface IAnalyticDestination
    {
        string ProviderID
        {
            get;
        }

        AnalyticResult LogCustomEvent(string eventName, Dictionary<string, object> eventData);
        AnalyticResult SetProfileAttribute(UserAttributes attribute, object value);
        AnalyticResult SetCustomProfileAttribute(string attribute, object value);
        AnalyticResult LogRevenueTransaction(KoRevenueEvent purchaseEvent);
    }

    /// <summary>
    /// Fixed profile fields for SetProfileAttribute; free-form attribute names go through
    /// SetCustomProfileAttribute instead.
    /// </summary>
    public enum UserAttributes
    {
        ID,
        Gender,
        Age,
        BirthYear,
        FirstName,
        LastName,
    }
}
