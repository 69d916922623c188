/*
 * Defines a consumable market item that can be stacked and costs 25.
 */
using UnityEngine;

[System.Serializable]
public class AggressiveSlowdownItem : BaseMarketItem {

    public AggressiveSlowdownItem() {
        this.type = MarketItemType.Consumerable;
        this.nameStringID = "item_aggressive_slowmotion";
        this.cost = 25;
        this.allowMultiple = true;
    }
}
