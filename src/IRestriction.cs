/*
 * Single predicate deciding whether an item of type T may be used.
 */
namespace Bellanor.Core
{
    public interface IRestriction<T>
    {
        bool CanUseItem(T obj);
    }
}
