/*
 * Checks UI and effect scripts: tutorial hints that fade on trigger and a pop-up that pauses the
 * game until hidden. It also covers the edge indicator for a blob out of view, localized texts,
 * effects that remove themselves, and the material values set by the Twirl and Vortex image
 * effects. Objects are built in code and placed with Layout helpers, and triggers are simulated
 * through the engine host.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class InterfaceTests : GameTest
{
    /// <summary>
    /// An opaque white sprite, so each hint's fade shows directly in its alpha.
    /// </summary>
    static SpriteRenderer Sprite(string name)
    {
        var sprite = new GameObject(name).AddComponent<SpriteRenderer>();
        sprite.color = new Color(1, 1, 1, 1);
        return sprite;
    }

    [Fact]
    public void TutorialHintsFadeInAndOut()
    {
        Start();
        Collider2D body = ExampleScene.Body(scene.players[0]);
        FadeIn fadeIn = Layout.Trigger<FadeIn>(Vector3.zero);
        fadeIn.TimeFadeIn = 1f;
        fadeIn.arrow = Sprite("InArrow").gameObject;
        FadeInHandler inHandler = Layout.Trigger<FadeInHandler>(Vector3.zero);
        inHandler.TimeFadeIn = 1f;
        inHandler.canvas = new GameObject("HintCanvas").AddComponent<Canvas>();
        inHandler.canvas.gameObject.AddComponent<CanvasGroup>();
        FadeOutHandler outHandler = Layout.Trigger<FadeOutHandler>(Vector3.zero);
        outHandler.TimeFadeOut = 1f;
        outHandler.spriteRenderes = new[] { Sprite("OutSprite").gameObject };
        SplitHandler split = Layout.Trigger<SplitHandler>(Vector3.zero);
        split.TimeFadeOut = 1f;
        split.arrow = Sprite("SplitArrow").gameObject;
        // After one frame the fade-in arrow has been made invisible, ready to fade in.
        scene.Run(1);
        Assert.Equal(0f, fadeIn.arrow.GetComponent<SpriteRenderer>().color.a);

        // FadeIn and SplitHandler react to the blob entering, the two handlers to it leaving.
        EngineHost.Trigger(fadeIn.GetComponent<Collider2D>(), body);
        EngineHost.Trigger(inHandler.GetComponent<Collider2D>(), body, false);
        EngineHost.Trigger(outHandler.GetComponent<Collider2D>(), body, false);
        EngineHost.Trigger(split.GetComponent<Collider2D>(), body);
        // With every fade set to one second, 25 frames bring each alpha to about half. After 30
        // more, the fade-out and split hints have destroyed themselves.
        scene.Run(25);

        Assert.InRange(fadeIn.arrow.GetComponent<SpriteRenderer>().color.a, 0.4f, 0.6f);
        Assert.InRange(inHandler.canvas.GetComponent<CanvasGroup>().alpha, 0.4f, 0.6f);
        Assert.InRange(outHandler.spriteRenderes[0].GetComponent<SpriteRenderer>().color.a, 0.4f, 0.6f);
        Assert.InRange(split.arrow.GetComponent<SpriteRenderer>().color.a, 0.4f, 0.6f);
        scene.Run(30);
        Assert.False(outHandler);
        Assert.False(split);
    }

    [Fact]
    public void TheSplitHintWaitsWhileTheBlobIsInACluster()
    {
        Start();
        // The blob is merged first. Entering the split trigger while it is in a cluster leaves the
        // arrow fully opaque.
        EngineHost.Collide(ExampleScene.Body(scene.players[0]), ExampleScene.Body(scene.players[1]));
        SplitHandler split = Layout.Trigger<SplitHandler>(Vector3.zero);
        split.TimeFadeOut = 1f;
        split.arrow = Sprite("SplitArrow").gameObject;
        scene.Run(1);

        EngineHost.Trigger(split.GetComponent<Collider2D>(), ExampleScene.Body(scene.players[0]));
        scene.Run(10);

        Assert.Equal(1f, split.arrow.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void APopUpMessagePausesAndHidePanelUndoesIt()
    {
        Start();
        PauseMenuCanvas2 pause = Layout.Canvas<PauseMenuCanvas2>("PauseMenu");
        // Makes the pause menu visible at start, so the test can see the pop-up hide it and
        // hidePanel bring it back.
        ExampleScene.Set(pause, "visibleInitially", true);
        PopUpMesgCollider popUp = Layout.Trigger<PopUpMesgCollider>(Vector3.zero);
        popUp.targetCanvas = new GameObject("Message").AddComponent<Canvas>();
        scene.Run(1);
        InputController input = Toolbox.FindComponent<InputController>();

        // Entering the pop-up trigger stops time, shows the message canvas and deactivates input
        // and the pause menu. hidePanel restores all three and removes the pop-up.
        EngineHost.Trigger(popUp.GetComponent<Collider2D>(), ExampleScene.Body(scene.players[0]));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(popUp.targetCanvas.enabled);
        Assert.False(input.gameObject.activeSelf);
        Assert.False(pause.gameObject.activeSelf);

        popUp.hidePanel();
        scene.Run(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(input.gameObject.activeSelf);
        Assert.True(pause.visible);
        Assert.False(popUp);
    }

    [Fact]
    public void ABlobOutsideTheViewHasAnIndicatorOnTheScreenEdge()
    {
        Start();
        Player blob = FirstBlobBelowTheView(-40);

        EngineHost.Step(2);

        BlobTrackingUI tracking = Toolbox.FindComponent<BlobTrackingUI>();
        // Every child Image except the template is a live indicator. The blob below the view gets
        // exactly one, edgePadding above the bottom, and its death removes it.
        Image[] shown = tracking.GetComponentsInChildren<Image>().Where(i => i != tracking.indicatorTemplate).ToArray();
        Assert.Single(shown);
        Assert.Equal(tracking.edgePadding, shown[0].rectTransform.anchoredPosition.y, 1);

        blob.Die();
        scene.Run(1);
        Assert.DoesNotContain(tracking.GetComponentsInChildren<Image>(), i => i != tracking.indicatorTemplate);
    }

    [Fact]
    public void TextsAreLocalizedAndRefreshedWhenACanvasShows()
    {
        Start();
        LanguageManager language = Core<LanguageManager>();
        // Known keys return their text, and an unknown key is returned as it was given.
        Assert.Equal("Slow motion", language.GetString("item_aggressive_slowmotion"));
        Assert.Equal("no_such_text", language.GetString("no_such_text"));
        Assert.Contains("Slow motion", new AggressiveSlowdownItem().ToString());

        GameObject label = new GameObject("Label");
        label.AddComponent<LocalizableUIText>().stringID = "market_store";
        label.GetComponent<LocalizableUIText>().suffix = "!";
        GameObject price = new GameObject("Price");
        price.AddComponent<LocalizableUICurrency>().amount = 4.99f;
        // Showing a canvas refreshes localizable texts: the label gets its string plus the suffix,
        // and the price is formatted as currency.
        Layout.Canvas<BaseCanvas>("Menu").Show();

        Assert.Equal("Store!", label.GetComponent<Text>().text);
        Assert.Equal("$4.99", price.GetComponent<Text>().text);
    }

    [Fact]
    public void EffectsSpawnTrackFadeAndRemoveThemselves()
    {
        Start();
        Player blob = scene.players[0];
        // The landing effect plays and is gone after about a second. The skull bubble tracks the
        // blob's screen point, starts just under full alpha and removes itself after about 2.2
        // seconds.
        BubbleLandingEffect landing = BubbleLandingEffect.Spawn(Vector3.zero, Quaternion.identity);

        SkullBubbleEffect skull = SkullBubbleEffect.Spawn();
        skull.Track(blob.gameObject);
        var image = skull.GetComponent<Image>();
        scene.Run(2);
        Assert.True(landing.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Vector2.Distance(Camera.main.WorldToScreenPoint(blob.transform.position), skull.GetComponent<RectTransform>().anchoredPosition) < 1f);
        Assert.InRange(image.color.a, 0.97f, 0.995f);

        EngineHost.StepSeconds(1f);
        Assert.False(landing);
        Assert.True(skull);
        EngineHost.StepSeconds(1.2f);
        Assert.False(skull);

        // Starting the hearts sets maxParticles to 1000, and stopping them sets it to 0.
        blob.smallHeartsEffect.StartParticleSystem();
        Assert.Equal(1000, blob.GetComponentInChildren<SmallHeartsEffect>().GetComponent<ParticleSystem>().maxParticles);
        blob.smallHeartsEffect.StopParticleSystem();
        Assert.Equal(0, blob.GetComponentInChildren<SmallHeartsEffect>().GetComponent<ParticleSystem>().maxParticles);

        var bubbles = blob.GetComponent<BubblePlayerMoveEffect>();
        // The move bubbles' emission rate follows the blob's velocity; a speed of 3.7 is expected
        // to give a rate of 6.
        blob.rb.velocity = new Vector2(3.7f, 0);
        EngineHost.Step();
        Assert.Equal(6f, bubbles.particleSystem.emissionRate);
    }

    [Fact]
    public void TwirlAndVortexSetTheirMaterialFromAngleCentreAndRadius()
    {
        Start();
        Camera cam = Camera.main;
        var twirl = cam.gameObject.AddComponent<Twirl>();
        twirl.angle = 90;
        var vortex = cam.gameObject.AddComponent<Vortex>();
        scene.Run(1);

        // Rendering one frame lets each effect build its material from its settings.
        EngineHost.RenderImage(cam, new RenderTexture(64, 64, 0), new RenderTexture(64, 64, 0));

        Material twirlMaterial = Layout.Get<Material>(twirl, "effectMaterial");
        // The twirl's 90° angle is stored in radians as π/2. The default centre is (0.5, 0.5) with
        // a radius of 0.3 on both axes, and the vortex radius is 0.4.
        Assert.Equal((float)System.Math.PI / 2, twirlMaterial.GetFloat("_Angle"), 3);
        Vector4 centerRadius = twirlMaterial.GetVector("_CenterRadius");
        Assert.Equal(new[] { 0.5f, 0.5f, 0.3f, 0.3f }, new[] { centerRadius.x, centerRadius.y, centerRadius.z, centerRadius.w });
        Assert.Equal(0.4f, Layout.Get<Material>(vortex, "effectMaterial").GetVector("_CenterRadius").z, 3);
    }
}
