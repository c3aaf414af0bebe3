/*
 * Lets a value report whether it can merge with another and produce the merged result.
 */
namespace Bellanor.Core
{
    public interface IMergable<T>
    {
        bool IsMergableWith(T rhs);
        T MergeWith(T rhs);
    }
}
