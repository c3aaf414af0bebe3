namespace Bellanor.Core
{
    /// <summary>
    /// Text helpers shared by the library. jsonSerializer is used for saving, loading, event
    /// parameters and analytics history; a game may replace it.
    /// </summary>
    public static class KoTextTools
    {
        public static IJsonSerializer jsonSerializer = new KoJsonSerializer();
    }
}
