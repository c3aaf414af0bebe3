/*
 * Checks a purchase before it proceeds, replying with an error code that defaults to 0.
 */
namespace Bellanor.Core.Store
{
    public delegate void PrePurchaseValidationCallback(int errorCode = 0);

    public interface IPrePurchaseValidator
    {
        void PrePurchaseValidate(KoRevenueEvent args, PrePurchaseValidationCallback callback);
    }
}
