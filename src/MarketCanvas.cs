using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarketCanvas : BaseCanvas {

    const int COLOR_COUNT = 7;
    const int COLOR_COST = 500;

    private readonly bool DEBUG_ENABLED = false;

    public enum MarketState {
        Customization,
        EarnShells,
        PowerUps,
        Store,
    }

    [Header("Canvases")]
    public Canvas marketCanvas;
    public Canvas customizationCanvas;
    public GameObject customization3DGroup;
    public Canvas earnShellsCanvas;
    public Canvas powerUpsCanvas;
    public Canvas storeCanvas;
    public BaseCanvas parentCanvas;

    [Header("Specifics")]
    public Text coinsIndicator;
    public GameObject colorButtonsPanel;
    public GameObject playerPrefab;

    public Text colorIndexField;
    public Text powerUpsYouOwnLabel;

    private MarketState state;

    private DataManager dataManager;
    private GameProgress gameProgress;
    private PlayerInventory inventory;

    private int colorIndex;

    private bool[] hasColor = new bool[COLOR_COUNT];
    private Color[] colors = new Color[COLOR_COUNT];

    protected override void Start() {
        base.Start();
        // Setup variables.
        dataManager = Toolbox.FindRequiredComponent<DataManager>();
        gameProgress = dataManager.gameProgress;
        inventory = gameProgress.inventory;
        // Update text for already loaded language.
        foreach (LocalizableUIText localizeUI in GetComponentsInChildren<LocalizableUIText>()) {
            localizeUI.UpdateLocalization();
        }
        foreach (LocalizableUICurrency localizeUI in GetComponentsInChildren<LocalizableUICurrency>()) {
            localizeUI.UpdateLocalization();
        }
        UpdateCoinsLabel();
        UpdateYouOwnLabel();
        coinsIndicator.text = inventory.coins.ToString();
        for (int i = 0; i < COLOR_COUNT; i++) {
            // A colour counts as owned when its saved slot is non-null, so
            // gameProgress.colorsUnlocked must hold at least COLOR_COUNT entries.
            if (gameProgress.colorsUnlocked[i] != null) {
                hasColor[i] = true;
            } else {
                hasColor[i] = false;
            }
        }
    }

    public override void Show() {
        // Get player controller and disable player controller.
        base.Show();
        InputController inputController = Toolbox.FindComponent<InputController>();
        // The controller may be absent, so it is only disabled when found.
        if (inputController) {
            // Disables Player Control since we are opening up a Menu.
            inputController.enabled = false;
        }
    }

    public override void Hide() {
        // Get player controller and re-enable player controller.
        base.Hide();
        InputController inputController = Toolbox.FindComponent<InputController>();
        // Hide re-enables input even if Show found no controller, so both look it up again each
        // time.
        if (inputController) {
            // Re-enables Player Control since we are closing the Menu.
            inputController.enabled = true;
        }
    }

    protected override void UpdateVisibility() {
        marketCanvas.enabled = visible;
        // Exactly one tab canvas is on while visible; the 3D customisation group follows the
        // customisation tab so it never shows over other tabs.
        customizationCanvas.enabled = visible && state == MarketState.Customization;
        customization3DGroup.SetActive(visible && state == MarketState.Customization);
        earnShellsCanvas.enabled = visible && state == MarketState.EarnShells;
        powerUpsCanvas.enabled = visible && state == MarketState.PowerUps;
        storeCanvas.enabled = visible && state == MarketState.Store;
    }

    public void CloseMarket() {
        // The parent is shown before this canvas hides so the player returns to the previous menu.
        parentCanvas.Show();
        Hide();
    }

    public void SetState(int newMarketState) {
        // Bound from UI button events, which pass an int; the value must match the order of
        // MarketState (0 = Customization ... 3 = Store).
        SetState((MarketState) newMarketState);
    }

    public void SetState(MarketState newState) {
        if (DEBUG_ENABLED) {
            Debug.LogFormat("[MarketCanvas] Switching state from {0} to {1}", state, newState);
        }
        state = newState;
        UpdateVisibility();
    }

    public void AddCoins(int coins) {
        Toolbox.FindRequiredComponent<AudioManager>().TriggerMarketBuySuccess();
        inventory.AddCoins(coins);
        UpdateCoinsLabel();
        dataManager.SaveGameProgress();
    }

    // This will be our index that we will access our colors at.
    public void SetColorIndex(int colorIndex) {
        this.colorIndex = colorIndex;
    }

    // Changing the colors of each player. This also updates the Jump Indicator.
    // Basically, all the logic for the 'Customization' tab is here.
    public void ChangeColor() {
        // Check if our colors array is a default assignment, initialize here.
        if (colors[0] == colors[1]) {
            // Our array of all buttons gameobject.
            int j = 0;
            foreach (Image button in colorButtonsPanel.GetComponentsInChildren<Image>()) {
                // Only children 1..COLOR_COUNT are copied; with 10 images, child 0 (the panel) and
                // children 8 and 9 are skipped.
                if (j < COLOR_COUNT + 1 && j > 0) // Hard failsafe.
                    colors[j-1] = button.color; // Offsetting by 1 because the panel's own image comes first.
                j++;
            }
        }
        // If the player doesn't have the color, check their coins and update gameprogress if its bought.
        if (!hasColor[colorIndex]) {
            if (inventory.HasCoins(COLOR_COST)) {
                Toolbox.FindRequiredComponent<AudioManager>().TriggerMarketBuySuccess();
                // Coins are taken and saved before the colour is recorded; if a later step throws,
                // the coins stay spent without the colour being stored.
                inventory.RemoveCoins(COLOR_COST);
                coinsIndicator.text = inventory.coins.ToString();
                dataManager.SaveGameProgress();
            } else {
                Toolbox.FindRequiredComponent<AudioManager>().TriggerGenericUIFailure();
                return; // Return early if player doesn't have enough coins.
            }
        }
        // Update the player prefab to give us our new visual, and update any vital scripts.
        playerPrefab.GetComponent<PlayerJumpIndicator>().fullyCharged = colors[colorIndex];
        foreach (Player player in Toolbox.FindRequiredComponent<PlayerManager>().GetPlayers()) {
            player.GetComponent<PlayerJumpIndicator>().fullyCharged = colors[colorIndex];
        }
        // Just in case the player already has the color, will not save.
        if (hasColor[colorIndex]) {
            return;
        }
        hasColor[colorIndex] = true;
        UpdateColors(colorIndex, colors[colorIndex]);
    }

    /*
     * Power Upgrades
     */

    // Event Listener for the Market Buttons.
    public void BuyAggressiveSlowdown(int amount) {
        AggressiveSlowdownItem item = new AggressiveSlowdownItem();
        // Total price scales with quantity: an item cost of 100 with amount 3 needs 300 coins.
        int cost = item.cost * amount;
        if (inventory.HasCoins(cost)) {
            Toolbox.FindRequiredComponent<AudioManager>().TriggerMarketBuySuccess();
            // The item is added only after the coin check passes; on failure nothing changes
            // except the sound.
            inventory.AddItem(item, amount);
            inventory.RemoveCoins(cost);
        } else {
            Toolbox.FindRequiredComponent<AudioManager>().TriggerGenericUIFailure();
        }
        // Progress is saved and labels refreshed even when the purchase fails.
        dataManager.SaveGameProgress();
        UpdateYouOwnLabel();
        UpdateCoinsLabel();
    }

    /*
     * ============================================= Updating Labels ================================================
     */

    void UpdateColors(int index, Color newColor) {
        gameProgress.AddColor(index, newColor);
        dataManager.SaveGameProgress();
    }

    void UpdateCoinsLabel() {
        coinsIndicator.text = inventory.coins.ToString();
    }

    void UpdateYouOwnLabel() {
        LocalizableUIText localizeText = powerUpsYouOwnLabel.GetComponent<LocalizableUIText>();
        List<BaseMarketItem> items = inventory.FindAllItems<AggressiveSlowdownItem>();
        // The owned count is appended after the localised text, giving a suffix such as ": 4".
        localizeText.suffix = string.Format(": {0}", items.Count);
        localizeText.UpdateLocalization();
    }
}
