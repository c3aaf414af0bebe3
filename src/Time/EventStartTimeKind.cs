/*
 * None is the default zero; Custom sits apart at 1000.
 */
namespace Bellanor.Core.Time
{
    public enum EventStartTimeKind
    {
        None          = 0,
        Now           = 1,
        FirstCreated  = 2,
        FirstEvaluated = 3,

        Custom        = 1000,
    }
}
