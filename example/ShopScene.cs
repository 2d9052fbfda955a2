using UnityEngine;
using UnityEngine.UI;
using static Prefabs;

/// <summary>
/// The unlock shop as its Unity scene held it: the GameShopController with its items holder (a grid of the
/// three GameShopItem rows, each a button wired to GameShopItemClicked), the preview image and the buy button
/// wired to buyButtonClicked.
/// </summary>
public static class ShopScene
{
    public static void Build()
    {
        Transform canvas = Canvas("Canvas").transform;
        GameShopController shop = Obj("GameShopController").AddComponent<GameShopController>();
        shop.shopItemsHolder = Obj("ShopItems", canvas);
        shop.shopItemsHolder.AddComponent<GridLayoutGroup>();
        shop.preview = Image("Preview", canvas);
        shop.buyButton = Button("BuyButton", canvas, shop.buyButtonClicked, "Buy");
        for (int i = 1; i <= 3; i++)
        {
            Button row = Button("ShopItem" + i, shop.shopItemsHolder.transform, null);
            GameShopItem item = row.gameObject.AddComponent<GameShopItem>();
            row.onClick.AddListener(item.GameShopItemClicked);
            item.preview = Image("ShopItem" + i + "Preview", row.transform);
            item.description = Text("ShopItem" + i + "Description", row.transform);
            item.price = Text("ShopItem" + i + "Price", row.transform);
        }
        Activate();
    }
}
