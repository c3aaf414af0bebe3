namespace Bellanor.Core
{
    /// <summary>
    /// Marks an object that KoEvents can register handlers for; KoEvents keys its listeners by it.
    /// </summary>
    public interface IEventListener
    {
    }
}
