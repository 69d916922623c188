using UnityEngine;

[System.Serializable]
public abstract class BaseMarketItem {

    public BaseMarketItem() {
        // Defaults are permanent, free and stackable; subclasses override them in their own
        // constructors.
        this.type = MarketItemType.Permanent;
        this.nameStringID = "item_missing_name";
        this.cost = 0;
        this.allowMultiple = true;
    }

    /// <summary>
    /// Type of item (permanent, consumerable)
    /// </summary>
    public MarketItemType type { get; protected set; }

    /// <summary>
    /// Name of item played while in Unity, used for item identification etc
    /// </summary>
    public string nameStringID { get; protected set; }

    /// <summary>
    /// Cost to purchase this item
    /// </summary>
    public int cost { get; protected set; }

    /// <summary>
    /// Whether we can have multiple of this item (stacking)
    /// </summary>
    public bool allowMultiple { get; protected set; }

    public override string ToString() {
        LanguageManager languageManager = Toolbox.FindComponent<LanguageManager>();
        string localizedName = nameStringID;
        // Without a LanguageManager the raw string ID is shown.
        if (languageManager) {
            localizedName = languageManager.GetString(nameStringID);
        }
        return string.Format("[{0}: {1}, Cost: {2}, Type: {3}, AllowMultiple: {4}]", 
            GetType(), localizedName, cost, type, allowMultiple);
    }
}
