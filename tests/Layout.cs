/*
 * Builds, from code, the scene objects the tests need: a patrolling enemy with its waypoints,
 * canvases, the market canvas and trigger objects. Each builder takes a root from
 * ExampleScene.Inactive and adds components. It wires their fields, private ones through
 * reflection with Get and ExampleScene.Set, and only then activates the root and returns the main
 * component. Activation comes last because Unity holds back Awake and OnEnable of components on an
 * inactive object until it becomes active, so the scripts first run with their fields already set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene parts that the example's level lacks, laid out as a scene would hold them.
/// </summary>
public static class Layout
{
    /// <summary>
    /// Reads a field by reflection and casts it to T; a field holding another type makes the cast
    /// throw InvalidCastException.
    /// </summary>
    public static T Get<T>(object target, string field) { return (T)ExampleScene.Field(target, field).GetValue(target); }

    public static GameObject Child(GameObject parent, string name) { return ExampleScene.Child(parent, name); }

    /// <summary>An enemy germ of the given size, patrolling the given waypoints.</summary>
    public static Enemy Enemy(Vector3 position, int size, params Vector3[] waypoints)
    {
        GameObject root = ExampleScene.Inactive("EnemyRoot");
        GameObject group = Child(root, "Waypoints");
        var waypointGroup = group.AddComponent<PatrolWaypointGroup>();
        // The list object is read out of the group and filled in place, so each waypoint added
        // below lands in the list the group itself holds.
        var list = Get<System.Collections.Generic.List<PatrolWaypoint>>(waypointGroup, "waypoints");
        foreach (Vector3 point in waypoints)
        {
            GameObject waypoint = Child(group, "Waypoint");
            waypoint.transform.position = point;
            list.Add(waypoint.AddComponent<PatrolWaypoint>());
        }
        // Needs at least one waypoint; with none, list[0] throws ArgumentOutOfRangeException.
        list[0].waitTime = 0.5f;

        GameObject go = Child(root, "FemaleGerm");
        go.transform.position = position;
        var rb = go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>();
        Enemy enemy = go.AddComponent<Enemy>();
        enemy.rb = rb;
        // CharacterMotor2D here, PatrolAIBehavior below and the CircleCollider2D on the sight are
        // fetched, not added, so these lines count on the components added before them having
        // brought them along; a null from GetComponent would make the assignment throw.
        go.GetComponent<CharacterMotor2D>().rb = rb;
        go.AddComponent<EnemyMoodHandler>().mouthRenderer = Child(go, "Mouth").AddComponent<MeshRenderer>();
        go.AddComponent<EnemyAnimationHandler>().anim = go.AddComponent<Animator>();
        enemy.auraRenderer = Child(go, "Aura").AddComponent<MeshRenderer>();
        GameObject hearts = Child(go, "Hearts");
        enemy.smallHeartsEffect = hearts.AddComponent<SmallHeartsEffect>();
        ExampleScene.Set(enemy.smallHeartsEffect, "hearts", hearts.AddComponent<ParticleSystem>());
        GameObject sight = Child(go, "Sight");
        sight.AddComponent<Sight>();
        sight.GetComponent<CircleCollider2D>().isTrigger = true;
        go.GetComponent<PatrolAIBehavior>().waypointGroup = waypointGroup;
        // size is set before root.SetActive(true), so it is already in place when the enemy is
        // activated.
        ExampleScene.Set(enemy, "size", size);
        root.SetActive(true);
        return enemy;
    }

    public static Collider2D Sight(Enemy enemy) { return enemy.GetComponentInChildren<Sight>().GetComponent<Collider2D>(); }

    public static T Canvas<T>(string name) where T : BaseCanvas
    {
        GameObject go = ExampleScene.Inactive(name);
        T canvas = go.AddComponent<T>();
        go.SetActive(true);
        return canvas;
    }

    public static MarketCanvas Market()
    {
        GameObject root = ExampleScene.Inactive("MarketCanvas");
        MarketCanvas market = root.AddComponent<MarketCanvas>();
        market.marketCanvas = root.GetComponent<Canvas>();
        market.customizationCanvas = Child(root, "Customization").AddComponent<Canvas>();
        market.customization3DGroup = Child(root, "Customization3D");
        market.earnShellsCanvas = Child(root, "EarnShells").AddComponent<Canvas>();
        market.powerUpsCanvas = Child(root, "PowerUps").AddComponent<Canvas>();
        market.storeCanvas = Child(root, "Store").AddComponent<Canvas>();
        market.parentCanvas = Canvas<BaseCanvas>("MainMenu");
        market.coinsIndicator = Child(root, "Coins").AddComponent<Text>();
        market.colorIndexField = Child(root, "ColorIndex").AddComponent<Text>();
        market.colorButtonsPanel = Child(root, "ColorButtons");
        market.colorButtonsPanel.AddComponent<Image>();
        for (int i = 0; i < 7; i++)
            Child(market.colorButtonsPanel, "Color" + i).AddComponent<Image>().color = new Color(i / 7f, 0.5f, 1f);
        // Resources.Load yields null when no asset named Player exists under a Resources folder.
        market.playerPrefab = Resources.Load<GameObject>("Player");
        GameObject youOwn = Child(root, "YouOwn");
        market.powerUpsYouOwnLabel = youOwn.AddComponent<Text>();
        youOwn.AddComponent<LocalizableUIText>().stringID = "market_you_own";
        root.SetActive(true);
        return market;
    }

    /// <summary>An object with a trigger collider and the given script.</summary>
    public static T Trigger<T>(Vector3 position) where T : Component
    {
        // The object takes the script's type name; for example, Trigger<Hazard> yields an object
        // called Hazard.
        GameObject go = ExampleScene.Inactive(typeof(T).Name);
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        T script = go.AddComponent<T>();
        go.SetActive(true);
        return script;
    }
}
