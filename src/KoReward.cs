namespace Bellanor.Core
{
    /// <summary>
    /// A reward granted by a purchase item, a repeatable reward or a cross-promotion. Value is text
    /// that KoAwardableValidator parses by the type configured for its category and item.
    /// </summary>
    public class KoReward
    {
        public string Category { get; set; }
        public string Item { get; set; }
        public string Value { get; set; }
        public double Quantity { get; set; }
    }
}
