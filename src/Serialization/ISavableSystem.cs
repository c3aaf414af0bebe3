/*
 * Writes its state to a saving context and reads it back from a loading context.
 */
namespace Bellanor.Core.Serialization
{
    public interface ISavableSystem
    {
        void Save(KoSavingContext context);
        void Load(KoLoadingContext context);
    }
}
