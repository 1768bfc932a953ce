/*
 * Builds, from code, the scene objects and screen hierarchies that gameplay looks up by name and
 * by field, so that a level can run without scene or prefab assets. BuildScene must run first:
 * Build and ShowObjectivePopup parent their screens under the canvas it gives to StackManager, and
 * Build reads the UI camera it sets on GameUIController. Build makes the GamePlay screen,
 * registers it as prespawned, and registers the special-candy looks, the rainbow blast and the
 * fairy with Resources. The Set*Prefab methods register the rescue, level complete and level fail
 * screens. StartLevel then spawns GamePlay and adds the gameplay components to its board root,
 * after which ShowObjectivePopup can read GamePlayUI.instance.
 */
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;

// Builds the objects that the scene and the "GamePlay" prefab hold (prefabs are blank placeholders here),
// and starts a level the way the game does (BoostScreen.StartGame).
public static class GamePlayScreen
{
    /// <summary>
    /// Adds a RectTransform before parenting so the object becomes a UI element; passing false to
    /// SetParent keeps its local position, rotation and scale as set rather than adjusting them to
    /// hold the world pose.
    /// </summary>
    static GameObject Ui(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Plain scene object with an ordinary Transform, parented the same way as Ui.
    /// </summary>
    static GameObject Obj(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Template objects start inactive, so their components get no Awake or OnEnable, and they do
    /// not appear in the hierarchy as live objects.
    /// </summary>
    static GameObject Prefab(string name, Transform parent)
    {
        var go = Obj(name, parent);
        go.SetActive(false);
        return go;
    }

    // The objects of the main scene that gameplay reaches.
    public static void BuildScene()
    {
        new GameObject("UserProfile").AddComponent<UserProfile>();
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 0f, -10f);
        // The canvas is shared by GameUIController and StackManager; Build later gives the
        // gameplay canvas this UICamera as its world camera.
        GameUIController.Instance.UICamera = new GameObject("UICamera").AddComponent<Camera>();
        var canvas = Ui("Canvas", null).AddComponent<Canvas>();
        GameUIController.Instance.UICanvas = canvas;
        StackManager.Instance.UICanvas = canvas;
        // The four sync panels are created inactive under the canvas.
        foreach (var n in new[] { "CommonSync", "Facebook-Sync", "Facebook-Sync-Successful", "Facebook-Sync-Unsuccessful" })
            Ui(n, canvas.transform).SetActive(false);
        new GameObject("ParticleSpawner").AddComponent<ParticleSpawner>();
        var difficulties = ScriptableObject.CreateInstance<LevelDifficulties>();
        // A single difficulty entry is enough for LevelDifficultiesGetter to have data to hand
        // out.
        difficulties.levelDifficultiesData = new List<LevelDifficultiesData> { new LevelDifficultiesData("2,3,4", LevelDifficulty.Medium) };
        new GameObject("LevelDifficultiesGetter").AddComponent<LevelDifficultiesGetter>().levelDifficultiesInfo = difficulties;
        var audio = new GameObject("UIAudioController");
        // The object stays inactive while its components are added, so UIAudioController wakes
        // only when it is set active below, after UIBGSound has been assigned.
        audio.SetActive(false);
        audio.AddComponent<AudioSource>();
        audio.AddComponent<UIAudioController>().UIBGSound = Obj("UIBGSound", audio.transform).AddComponent<AudioSource>();
        audio.SetActive(true);
    }

    // The "GamePlay" screen, as its prefab holds it, registered as a prespawned screen.
    public static GameObject Build()
    {
        // Needs BuildScene first, because StackManager.Instance.UICanvas would otherwise have no
        // canvas to parent the screen under.
        var screen = Ui("GamePlay", StackManager.Instance.UICanvas.transform);
        // The screen stays inactive while its fields are wired, so GamePlayUI and the other screen
        // scripts wake only once StackManager activates it.
        screen.SetActive(false);
        screen.AddComponent<AudioSource>();
        var ui = screen.AddComponent<GamePlayUI>();
        var canvas = Ui("Canvas", screen.transform);
        canvas.AddComponent<Canvas>().worldCamera = GameUIController.Instance.UICamera;
        ui.GamePlayUICanvas = canvas;
        Ui("cloudsContainer", canvas.transform);
        Ui("Background", canvas.transform).AddComponent<Canvas>();
        ui.GamePlayRootPanel = Obj("GamePlay", screen.transform);
        // The engine stand-in takes each collider as a unit square: at this scale one cell's square does not reach
        // into the next cell, as the blocks' own polygon colliders fit their cells.
        ui.GamePlayRootPanel.transform.localScale = new Vector3(2f, 2f, 1f);
        Obj("MaskObject", ui.GamePlayRootPanel.transform);
        var board = Obj("Board", ui.GamePlayRootPanel.transform);
        // The board holds the five named roots directly under "Board", where gameplay finds them
        // by name.
        foreach (var n in new[] { "_BlockRoot", "_Temp", "_CandyRoot", "_GarbaseRoot", "candyPathContainer" }) Obj(n, board.transform);
        var prefabs = Obj("PrefabControllers", screen.transform).transform;

        ui.TopPanel = Ui("TopPanel", canvas.transform);
        Ui("txt-LevelNo", ui.TopPanel.transform).AddComponent<Text>();
        foreach (var n in new[] { "cloudFront", "cloudBack" }) Ui(n, ui.TopPanel.transform).AddComponent<UIRectPosition>();
        foreach (var n in new[] { "BossContainer", "RabbitContainer", "fairy_clouds" }) Ui(n, ui.TopPanel.transform);

        var pause = Ui("btnPause", canvas.transform);
        pause.AddComponent<Animator>();
        var pb = pause.AddComponent<PauseButton>();
        pb.btnPause = pause.AddComponent<Button>();
        pb.thisRect = pause.GetComponent<RectTransform>();
        ui.btnPause = pause;

        ui.ScoreContainer = Ui("ScoreContainer", canvas.transform).transform;
        ui.ScoreContainer.gameObject.AddComponent<Canvas>();
        Ui("txt-score", ui.ScoreContainer).AddComponent<Text>();
        var starBar = Ui("Star-Bar", ui.ScoreContainer).transform;
        Ui("barfill", starBar).AddComponent<Image>();
        // Builds three "star-panel-N" objects for N = 1, 2, 3, each holding its own "star-enable"
        // child.
        for (int i = 1; i <= 3; i++) Ui("star-enable", Ui("star-panel-" + i, starBar).transform);
        Ui("Moves-Panel", ui.ScoreContainer);
        // Find only works here because "Moves-Panel" was created directly under ScoreContainer on
        // the line above.
        ui.txtMoves = Ui("txt-Moves", ui.ScoreContainer.Find("Moves-Panel")).AddComponent<Text>();
        ui.txtMoves.gameObject.AddComponent<Animator>();

        ui.onFireContainer = Ui("onFireContainer", canvas.transform).transform;
        Ui("img-OnfireLock", ui.onFireContainer);
        var scoreBack = Ui("img-score-back", ui.onFireContainer);
        scoreBack.AddComponent<Animator>();
        scoreBack.AddComponent<Button>();
        Ui("barfill", Ui("Onfire-Bar", scoreBack.transform).transform).AddComponent<Image>();
        foreach (var n in new[] { "boss_onfire0", "boss_onfire1", "img-icon", "img-bear" }) Ui(n, scoreBack.transform);

        var objectives = Ui("ObjectivePanel", canvas.transform).transform;
        objectives.gameObject.AddComponent<Canvas>();
        ui.ObjectiveRoot = Ui("ObjectiveRoot", objectives).transform;
        // Four objective slots, "objective-0" to "objective-3", each with an image (whose status
        // marker starts hidden) and a count text; every slot starts inactive.
        for (int i = 0; i < 4; i++)
        {
            var slot = Ui("objective-" + i, ui.ObjectiveRoot);
            Ui("img-status", Ui("img-objective", slot.transform).AddComponent<Image>().transform).SetActive(false);
            Ui("txt-Count", slot.transform).AddComponent<Text>();
            slot.SetActive(false);
        }
        ui.StickBarContainer = Ui("StickBar-Container", canvas.transform).transform;
        ui.StarPanel = Ui("StarPanel", canvas.transform).transform;

        ui.Power_Active_Sky = Ui("Power_Active_Sky", canvas.transform);
        ui.Power_Active_Sky.SetActive(false);
        ui.gameplayBG = Obj("GameplayBGSound", screen.transform).AddComponent<AudioSource>();
        ui.PowerPanel = Ui("PowerPanel", canvas.transform);
        // Four power buttons, "Power-1" to "Power-4", each with its own Canvas, a hidden rays
        // image, a count text and lock and plus markers.
        for (int i = 1; i <= 4; i++)
        {
            var power = Ui("Power-" + i, ui.PowerPanel.transform).transform;
            power.gameObject.AddComponent<Canvas>();
            Ui("Image-rays", power).SetActive(false);
            Ui("count", Ui("power-count-bg", power).transform).AddComponent<Text>();
            Ui("power-count-plus", power);
            Ui("power-img", power);
            Ui("btn-power", power).AddComponent<Image>();
            Ui("power-lock", power);
        }

        ui.PrefabBlock = Prefab("Block", prefabs);
        ui.PrefabBlock.AddComponent<PolygonCollider2D>();
        ui.PrefabBlock.AddComponent<tk2dSprite>();
        Obj("root", ui.PrefabBlock.transform);
        ui.PrefabBgBox = Prefab("BgBox", prefabs);
        ui.PrefabBgBox.AddComponent<tk2dSprite>();
        ui.PrefabCandy = new List<GameObject>();
        // Seven candy templates, Candy_1 to Candy_7, each set to the tk2d sprite of the same name;
        // they are added to PrefabCandy in order, so list index i holds Candy_(i+1).
        for (int i = 1; i <= 7; i++)
        {
            var candy = Prefab("Candy_" + i, prefabs);
            candy.AddComponent<MeshRenderer>();
            candy.AddComponent<tk2dSprite>().SetSprite("Candy_" + i);
            candy.AddComponent<Animator>();
            candy.AddComponent<CandyEffect>();
            Obj("main", candy.transform);
            ui.PrefabCandy.Add(candy);
        }
        ui.PrefabCandyStripe_joint = Prefab("CandyStripe_joint", prefabs);
        Obj("link_rainbow", ui.PrefabCandyStripe_joint.transform).AddComponent<ParticleSystemRenderer>();
        var joint = Obj("stripe_test_joint", ui.PrefabCandyStripe_joint.transform);
        joint.AddComponent<SpriteRenderer>();
        Obj("Particle System", joint.transform).AddComponent<ParticleSystemRenderer>();
        ui.DragSprite = new List<Sprite>();
        // Loads drag_1 to drag_8, in that order, into DragSprite.
        for (int i = 1; i <= 8; i++) ui.DragSprite.Add(Resources.Load<Sprite>("drag_" + i));
        ui.PrefabJellyTime = Prefab("jelly_time", prefabs);
        ui.PrefabhandParent = Prefab("handParent", prefabs);
        ui.PrefabBlackBgBlock = Prefab("BlackBgBlock", prefabs);
        ui.PrefabBlackBgBlock.AddComponent<SpriteRenderer>();
        // Made with no parent, and so outside the screen, so it can be registered as a Resources
        // prefab below.
        ui.PrefabBlackBgHelp = Ui("BlackBgHelp", null);
        ui.PrefabBlackBgHelp.SetActive(false);
        var blackBgHelp = ui.PrefabBlackBgHelp.AddComponent<BlackBgHelp>();
        blackBgHelp.hand = Obj("hand", ui.PrefabBlackBgHelp.transform);
        var handImage = Obj("handImage", blackBgHelp.hand.transform);
        handImage.AddComponent<SpriteRenderer>();
        var trail = Obj("trail", handImage.transform);
        trail.AddComponent<ParticleSystem>();
        Obj("stars", trail.transform).AddComponent<ParticleSystem>();
        Obj("BlackBg", ui.PrefabBlackBgHelp.transform).AddComponent<SpriteRenderer>();
        // A prefab with a script that runs in each copy: an asset, out of the scene.
        Resources.TestSetPrefab("Prefabs/GamePlay/BlackBgHelp", ui.PrefabBlackBgHelp);
        ui.PrefabHelpBox1 = Ui("HelpBox1", prefabs);
        ui.PrefabHelpBox1.SetActive(false);
        Ui("HelpText", ui.PrefabHelpBox1.transform).AddComponent<Text>();
        Ui("tag", ui.PrefabHelpBox1.transform);
        ui.PrefablevelCompleteLoop = Prefab("levelCompleteLoop", prefabs);
        ui.PrefablevelCompleteLoop.AddComponent<AudioSource>();
        ui.BlackBG = Obj("BlackBG", screen.transform);
        ui.BlackBG.AddComponent<SpriteRenderer>();
        ui.BlackBG.SetActive(false);
        ui.Prefablevel_complete = Prefab("level_complete", prefabs);
        Obj("level_complete_anim", ui.Prefablevel_complete.transform).AddComponent<Animator>();

        var sounds = screen.AddComponent<GamePlaySounds>();
        // Every public AudioClip field of GamePlaySounds is filled from "Sounds/" plus the field's
        // own name, so a new clip field gets its sound only if a resource of that exact name
        // exists.
        foreach (var f in typeof(GamePlaySounds).GetFields())
            if (f.FieldType == typeof(AudioClip)) f.SetValue(sounds, Resources.Load<AudioClip>("Sounds/" + f.Name));
        sounds.CandyCountSounds = new List<AudioClip>();
        // Eleven count sounds, candy_count_0 to candy_count_10, so the list indexes run from 0 to
        // 10.
        for (int i = 0; i < 11; i++) sounds.CandyCountSounds.Add(Resources.Load<AudioClip>("Sounds/candy_count_" + i));
        var input = screen.AddComponent<GamePlayInput>();
        input.CandySelectText = Obj("CandySelectText", screen.transform).transform;
        input.ParticleContainer = Obj("ParticleContainer", screen.transform).transform;
        input.Rainbow = Prefab("Rainbow", prefabs).transform;
        input.stripeParticle = Prefab("stripeParticle", prefabs).transform;
        input.stripeParticle1 = Prefab("stripeParticle1", prefabs).transform;
        input.stripeParticle2 = Prefab("stripeParticle2", prefabs).transform;
        input.stripeParticle37 = Prefab("stripeParticle37", prefabs).transform;
        input.stripeParticle38 = Prefab("stripeParticle38", prefabs).transform;
        // Seven indicator templates, bomb_indicate_1 to bomb_indicate_7, are appended to
        // PowerIndicate in order.
        for (int i = 1; i <= 7; i++) input.PowerIndicate.Add(Prefab("bomb_indicate_" + i, prefabs).transform);
        var noText = Obj("noText", input.CandySelectText);
        noText.AddComponent<TextMesh>();
        noText.AddComponent<MeshRenderer>();
        // Registered while still inactive; the spawn in StartLevel is what activates it.
        StackManager.Instance.prespawedScreens.Add(new PrespawedScreen(screen, true));

        // The looks of the special candies, prefabs that the game loads from Resources.
        var specials = new List<string> { "GamePlay/rainbow_power" };
        // With the rainbow path, the four stripe tags and the seven soda looks, the list holds 1 +
        // 4 + 7 = 12 paths.
        foreach (var tag in new[] { 1, 2, 37, 38 }) specials.Add("GamePlay/stripe_idle_" + tag);
        for (int i = 1; i <= 7; i++) specials.Add("GamePlay/soda idle_" + i);
        foreach (var path in specials)
        {
            // The object takes the last path segment as its name, e.g. "GamePlay/stripe_idle_37"
            // gives "stripe_idle_37".
            var look = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            var sprite = Obj("sprite", look.transform);
            sprite.AddComponent<SpriteRenderer>();
            sprite.AddComponent<Animator>();
            Obj("glow", sprite.transform);
            Resources.TestSetPrefab(path, look);
        }
        // The rainbow candy's blast, a particle of the "ParticleSpawn" pool.
        var blast = new GameObject("rainbow_single_blast");
        // Both star sprites sit under "rainbow_ani_testing", one level below the blast root.
        var stars = Obj("rainbow_ani_testing", blast.transform).transform;
        foreach (var n in new[] { "rainbow star-ani", "blue rainbow star" }) Obj(n, stars).AddComponent<SpriteRenderer>();
        Resources.TestSetPrefab("rainbow_single_blast", blast);

        // The fairy, the character of the regular levels (a Resources prefab with a Spine skeleton).
        var fairy = Ui("Fairy", null);
        // Kept inactive so FairyAnimationController does not wake on this registered copy.
        fairy.SetActive(false);
        fairy.AddComponent<Spine.Unity.SkeletonAnimation>();
        fairy.AddComponent<MeshRenderer>();
        var fairyController = fairy.AddComponent<FairyAnimationController>();
        fairyController.FairyStick = Ui("FairyStick", fairy.transform);
        fairyController.FairyStickFlash = Ui("FairyStickFlash", fairy.transform);
        fairyController.fairylevelCompleteParticle = Ui("fairylevelCompleteParticle", fairy.transform).transform;
        fairyController.fairyRescueParticle = Ui("fairyRescueParticle", fairy.transform).transform;
        // The butterfly list holds a single sprite.
        fairyController.butterflySprite = new List<Sprite> { Resources.Load<Sprite>("butterfly") };
        Resources.TestSetPrefab("Fairy", fairy);
        return screen;
    }

    // The level objective popup ("Level-Objective-NN"): the game spawns it from a ScriptableObject list of prefabs
    // (Scriptables/LevelObjectivePrefabContainer) that is not in the repository, so it is put up here as it would be.
    public static LevelObjective ShowObjectivePopup()
    {
        // The name carries the objective as a two-digit number, e.g. objective value 3 gives
        // "Level-Objective-03"; this reads GamePlayUI.instance, so it can only run after
        // StartLevel.
        var popup = Ui("Level-Objective-" + ((int)GamePlayUI.instance.thisLevelObjective).ToString("00"), StackManager.Instance.UICanvas.transform);
        popup.SetActive(false);
        var content = Ui("Content", popup.transform);
        // The tween id "Exits" is set on the Content child, not on the popup root.
        content.AddComponent<DG.Tweening.DOTweenAnimation>().id = "Exits";
        var objective = popup.AddComponent<LevelObjective>();
        objective.MsgText = Ui("txt-msg", content.transform);
        objective.MsgText.AddComponent<Text>();
        objective.ObjectiveTemplate = Ui("Objective_Template", Ui("Objectives", content.transform).transform).transform;
        Ui("Text", objective.ObjectiveTemplate).AddComponent<Text>();
        Ui("Image", objective.ObjectiveTemplate).AddComponent<Image>();
        // The template object is left inactive.
        objective.ObjectiveTemplate.gameObject.SetActive(false);
        // Activated only once every field is set, so LevelObjective wakes with MsgText and
        // ObjectiveTemplate already assigned, and only then pushed on the stack.
        popup.SetActive(true);
        StackManager.Instance.PushScreen(popup);
        return objective;
    }

    // The rescue popup of a level objective ("Rescue/Rescue-Objective-NN", a Resources prefab).
    public static void SetRescuePrefab(ObjectiveMode objective)
    {
        var rescue = Ui("Rescue-Objective", null);
        rescue.SetActive(false);
        rescue.AddComponent<AudioSource>();
        var screen = rescue.AddComponent<RescueScreen>();
        var panel = Ui("Objective", rescue.transform).transform;
        var header = Ui("Image-Header", panel);
        var background = Ui("background", panel).transform;
        Ui("SoCloseObjBack", background);
        Ui("Objectives-Content", background);
        screen.RegularCharacterObject = Ui("RegularCharacter", header.transform);
        screen.SoCloseCharacterObject = Ui("SoCloseCharacter", header.transform);
        screen.RegularTextObject = Ui("RegularText", background);
        screen.SoCloseTextObject = Ui("SoCloseText", background);
        Ui("Text-title", screen.SoCloseTextObject.transform).AddComponent<Canvas>();
        screen.txtCoinValue = Ui("txt-coins", rescue.transform).AddComponent<Text>();
        screen.EnableSound = Resources.Load<AudioClip>("Sounds/rescue");
        Ui("BlackBG", rescue.transform).AddComponent<DG.Tweening.DOTweenAnimation>();
        // Registered under the two-digit objective number, e.g. objective 4 gives
        // "Rescue/Rescue-Objective-04"; each call registers one path, so every objective a test
        // uses needs its own call.
        Resources.TestSetPrefab("Rescue/Rescue-Objective-" + ((int)objective).ToString("00"), rescue);

        var plusMoves = Ui("plus_3_5", null);
        plusMoves.AddComponent<DG.Tweening.DOTweenAnimation>().id = "movePlus";
        // Of the two move-bonus children, plus_3 starts hidden and plus_5 stays active.
        Ui("plus_3", plusMoves.transform).SetActive(false);
        Ui("plus_5", plusMoves.transform);
        Resources.TestSetPrefab("plus_3_5", plusMoves);
    }

    // The level complete screen ("LevelComplete", a Resources prefab).
    public static void SetLevelCompletePrefab()
    {
        var root = Ui("LevelComplete", null);
        root.SetActive(false);
        root.AddComponent<Canvas>();
        var screen = root.AddComponent<LevelComplete>();
        var main = Ui("MainContent", Ui("LevelComplete-Content", root.transform).transform).transform;
        foreach (var n in new[] { "btn-close", "img-blastpowers", "Text-Content" }) Ui(n, main);
        var bottom = Ui("Bottom-Panel", main).transform;
        foreach (var n in new[] { "btn-next", "btn-rate", "btn-share" }) Ui(n, bottom);
        screen.levelTitle = Ui("txt-title", main).AddComponent<Text>();
        screen.StarAnimations = Ui("Stars", main).AddComponent<Animator>();
        var stars = new Transform[3];
        // Three stars, star-1 to star-3, each with a BezierCurve and a "star-active" child; index
        // i of the array is assigned to star(i+1).
        for (int i = 0; i < 3; i++)
        {
            stars[i] = Ui("star-" + (i + 1), screen.StarAnimations.transform).transform;
            stars[i].gameObject.AddComponent<BezierCurve>();
            Ui("star-active", stars[i]);
        }
        screen.star1 = stars[0]; screen.star2 = stars[1]; screen.star3 = stars[2];
        screen.displayGameplayMode = Ui("GameplayMode", main).transform;
        // One child per ObjectiveMode value, named by the value's integer, e.g. a value of 2 gives
        // "objective-2".
        foreach (ObjectiveMode mode in System.Enum.GetValues(typeof(ObjectiveMode))) Ui("objective-" + (int)mode, screen.displayGameplayMode);
        var score = Ui("Score", main).transform;
        screen.ScoreTitleText = Ui("Text-ScoreTitle", score).AddComponent<Text>();
        screen.ScoreText = Ui("Text-Score", score).AddComponent<Text>();
        Ui("Text-Reward", score).AddComponent<Text>();
        Ui("Text-RewardTitle", score);
        Ui("Image", score);
        screen.starSound = Resources.Load<AudioClip>("Sounds/star");
        Resources.TestSetPrefab("LevelComplete", root);
    }

    // The level fail screen ("LevelFail", a Resources prefab).
    public static void SetLevelFailPrefab()
    {
        var root = Ui("LevelFail", null);
        root.SetActive(false);
        root.AddComponent<AudioSource>();
        var screen = root.AddComponent<LevelFail>();
        var content = Ui("LevelFailed-Content", root.transform).transform;
        // Builds the chain MainContent/Top-Panel/Image-Header/Text from the inside out; each Ui
        // call returns the new object, which parents the next one.
        Ui("Text", Ui("Image-Header", Ui("Top-Panel", Ui("MainContent", content).transform).transform).transform).AddComponent<Text>();
        // All three objective panels get the same set of "objective-N" children, one for each
        // ObjectiveMode value.
        foreach (var n in new[] { "ObjectiveContent", "ObjectiveContent-Over", "Objectives-Content" })
        {
            var panel = Ui(n, content).transform;
            foreach (ObjectiveMode mode in System.Enum.GetValues(typeof(ObjectiveMode))) Ui("objective-" + (int)mode, panel);
        }
        screen.ObjectiveTemplate = Ui("Objective_Template", Ui("Objectives", content).transform).transform;
        screen.heartRoot = Ui("Hearts", content).transform;
        // Five heart images, heart-0 to heart-4, under heartRoot.
        for (int i = 0; i < 5; i++) Ui("heart-" + i, screen.heartRoot).AddComponent<Image>();
        screen.infHeartRoot = Ui("InfiniteHearts", content).transform;
        screen.HeartAnimation = Ui("HeartAnimation", content).transform;
        screen.EnableSound = Resources.Load<AudioClip>("Sounds/level_fail");
        screen.HeartBreakSound = Resources.Load<AudioClip>("Sounds/heart_break");
        Resources.TestSetPrefab("LevelFail", root);
    }

    // What BoostScreen.StartGame does once the boost screen is closed.
    public static void StartLevel(int level)
    {
        // The current level is set before the GamePlay screen is spawned.
        UserProfile.SetCurrentLevel(level);
        StackManager.Instance.SpawnUIScreen("GamePlay", true, 1.5f, true);
        // GamePlayUI.instance is read after the spawn, so this root is the one belonging to the
        // screen Build registered; the four gameplay components are added to it in this order.
        GameObject root = GamePlayUI.instance.GamePlayRootPanel;
        root.AddComponent<GameProcess>();
        root.AddComponent<GamePlay>();
        root.AddComponent<LevelReader>();
        root.AddComponent<MatchIndicator>();
    }
}
