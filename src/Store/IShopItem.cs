/*
 * Shop entry exposing its ID, the item it sells and its visibility rule.
 */
namespace Bellanor.Core.Store
{
    public interface IShopItem
    {
        string id
        {
            get;
        }
        KoPurchaseItem purchaseItem
        {
            get;
        }

        bool IsVisibleInShop(bool canUseMasterVariantInstead);
    }
}
