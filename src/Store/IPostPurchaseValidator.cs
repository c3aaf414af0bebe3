/*
 * Checks a completed purchase and reports success, with an optional reason that defaults to null.
 */
namespace Bellanor.Core.Store
{
    public delegate void PostPurchaseValidationCallback(bool successful, string reason = null);

    public interface IPostPurchaseValidator
    {
        void PostPurchaseValidate(KoRevenueEvent args, PostPurchaseValidationCallback callback);
    }
}
