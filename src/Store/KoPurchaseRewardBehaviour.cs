/*
 * Invalid is the zero value, so an unset field defaults to it.
 */
namespace Bellanor.Core.Store
{
    public enum KoPurchaseRewardBehaviour
    {
        Invalid,
        Regular,
        RepeatableByDate,
        RepeatableByCount,
    }
}
