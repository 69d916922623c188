using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's inventory. This is where coins and items are stored.
/// This is directly tied to the GameProgress, but not for saving/loading. Instead, this
/// is used to easily access the player's inventory and merge the GameProgress into the game logic.
/// </summary>
[Serializable]
public class PlayerInventory {

    private static readonly bool DEBUG_ENABLED = true;

    /// <summary>
    /// The private setters mean coins change only through AddCoins and RemoveCoins.
    /// </summary>
    public int coins { get; private set; }

    public List<BaseMarketItem> items { get; private set; }

    public PlayerInventory() {
        coins = 0;
        items = new List<BaseMarketItem>();
    }

    public bool HasCoins(int amount) {
        return coins >= amount;
    }

    public void AddCoins(int amount) {
        if (DEBUG_ENABLED) Debug.LogFormat("[PlayerInventory] AddCoins({0})", amount);
        // Nothing is checked here, so a negative amount lowers the balance without the check that
        // RemoveCoins makes.
        coins += amount;
    }

    public bool RemoveCoins(int amount) {
        if (DEBUG_ENABLED) Debug.LogFormat("[PlayerInventory] RemoveCoins({0})", amount);

        // When there are too few coins nothing is taken and the call returns false.
        if (HasCoins(amount) == false) {
            Debug.LogErrorFormat("[PlayerInventory] RemoveCoins({0}) - Cannot remove coins because not enough in inventory", amount);
            return false;
        }

        coins -= amount;
        return true;
    }

    public T FindFirstItem<T>() where T : BaseMarketItem {
        // The is check also matches subclasses, while HasItem(Type) only matches the exact type.
        return items.FirstOrDefault(i => i is T) as T;
    }

    public List<BaseMarketItem> FindAllItems<T>() where T : BaseMarketItem {
        return items.FindAll(i => i is T);
    }

    public int CountItems<T>() where T : BaseMarketItem {
        return items.Count(i => i is T);
    }

    public bool HasItem<T>() where T : BaseMarketItem {
        return items.Any(i => i is T);
    }

    public bool HasItem(Type type) {
        return items.Any(i => i.GetType() == type);
    }

    public void AddItem(BaseMarketItem item) {
        if (DEBUG_ENABLED) Debug.LogFormat("[PlayerInventory] AddItem({0})", item);

        if (item == null) {
            Debug.LogErrorFormat("[PlayerInventory] AddItem({0} - Item cannot be null!", item);
            return;
        }

        // A non-stackable item is refused if an item of exactly the same runtime type is already
        // held.
        if (item.allowMultiple == false && HasItem(item.GetType())) {
            Debug.LogErrorFormat("[PlayerInventory] AddItem({0} - Item cannot have multiple, and one already exists in the inventory!", item);
            return;
        }

        items.Add(item);
    }

    /// <summary>
    /// Adds multiple items of the same type to the inventory
    /// </summary>
    /// <param name="item">The item to add.</param>
    /// <param name="amount">The amount of the same item to add.</param>
    public void AddItem(BaseMarketItem item, int amount) {
        if (DEBUG_ENABLED) Debug.LogFormat("[PlayerInventory] AddItem({0}, {1})", item, amount);

        // The same instance is added each time, so all copies are one object; an amount of 0 or
        // less adds nothing.
        for (int i = 0; i < amount; i++) {
            AddItem(item);
        }
    }

    /// <summary>
    /// Removes a single item of a given type from the inventory.
    /// </summary>
    /// <typeparam name="T">Type of item to remove.</typeparam>
    /// <returns>True if item found and then removed successfully. False otherwise.</returns>
    public bool RemoveItem<T>() where T : BaseMarketItem {
        if (HasItem<T>() == false) {
            Debug.LogErrorFormat("[PlayerInventory] RemoveItem<{0}>() - Cannot remove item as inventory does not contain it", typeof(T));
            return false;
        }

        // Removes the first match, subclasses included.
        items.Remove(FindFirstItem<T>());
        return true;
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(string.Format("[PlayerInventory] Coins: {0}", coins));
        sb.AppendLine(string.Format("Items:"));
        foreach (BaseMarketItem item in items) {
            sb.AppendLine(item.ToString());
        }
        return sb.ToString();
    }
}
