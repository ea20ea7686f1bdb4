/*
 * Builds the game's two scenes in code and starts the run. Boot sets the screen size, registers
 * Loader as scene 0 and Game as scene 1, then hands over to the engine, which loads scene 0 and
 * runs one frame. Loader only puts a LevelLoader on a camera. Game creates every scene object,
 * adds the scripts and fills their reference fields directly, before any Awake runs. Each
 * stone_type gets one stone prefab kept out of the scene, with a separate model prefab that its
 * Stone points at, and small helpers share the work of adding cameras, renderers, child transforms
 * and animation clips.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's two scenes, made in code out of the scripts of src/ and wired as the Unity scenes
/// held them: scene 0 the loader, scene 1 the game.
/// </summary>
public static class Scenes
{
    /// <summary>Sets the screen, registers both scenes and starts a fresh run on scene 0.</summary>
    public static void Boot(int width, int height)
    {
        // The screen size is set before anything else because camera conversions divide by
        // Screen.height and a frame runs inside Engine.Boot.
        Screen.width = width;
        Screen.height = height;
        Engine.AddScene(0, Loader);
        Engine.AddScene(1, Game);
        // Both scene builders must be registered first, because Engine.Boot loads scene 0 and runs
        // a frame at once. GameManager's assembly names the code whose statics are reset.
        Engine.Boot(typeof(GameManager).Assembly);
    }

    static T Add<T>(GameObject g) where T : Component { return g.AddComponent<T>(); }

    static Camera MakeCamera(string name, string tag, Vector3 position, float size)
    {
        // The tag decides Camera.main. Each scene has exactly one camera tagged MainCamera, so
        // LearnCamera and LifeCamera, made Untagged below, never become main.
        GameObject g = new GameObject(name) { tag = tag };
        g.transform.position = position;
        Camera cam = Add<Camera>(g);
        cam.orthographicSize = size;
        return cam;
    }

    static Renderer MakeRenderer(GameObject g, params string[] materials)
    {
        Renderer r = Add<Renderer>(g);
        // Each call makes a new Material for each name, so the two tanks and the two portraits do
        // not share a material.
        r.materials = Array.ConvertAll(materials, m => new Material(m));
        return r;
    }

    static Transform Child(GameObject parent, string name)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent.transform;
        return g.transform;
    }

    /// <summary>Clips of the given length; a negative length makes a clip that holds its last frame.</summary>
    static Animation MakeAnimation(GameObject g, float length, params string[] clips)
    {
        // Reusing an existing Animation lets several calls add clips to one component. The stone
        // child ends up with stoneFall (0.5 s) and a clamped turnStone (0.5 s). The model gets
        // five 1 s clips and two clamped 0.5 s ones.
        Animation a = g.GetComponent<Animation>() ?? Add<Animation>(g);
        foreach (string c in clips)
        {
            a.AddClip(new AnimationClip { name = c, length = Math.Abs(length) }, c);
            // a[c] returns the first state of that name, so a clip name repeated on one object
            // would change the earlier state's wrap mode.
            if (length < 0) a[c].wrapMode = WrapMode.ClampForever;
        }
        return a;
    }

    static void Loader()
    {
        Add<LevelLoader>(MakeCamera("Main Camera", "MainCamera", new Vector3(0, 10, 0), 5).gameObject);
    }

    static void Game()
    {
        // Above the table, so that the 8 rows of 3 stones are on screen.
        Camera main = MakeCamera("Main Camera", "MainCamera", new Vector3(0.125f, 10, -0.65f), 4.5f);
        Add<WarCamera>(main.gameObject);

        // The four managers share one GameObject, so GetComponent from any of them finds the
        // others.
        GameObject manager = new GameObject("GameManager");
        GameManager gameManager = Add<GameManager>(manager);
        BattleManager battleManager = Add<BattleManager>(manager);
        MatchingManager matchingManager = Add<MatchingManager>(manager);
        LocalInputManager input = Add<LocalInputManager>(manager);

        GameObject tableObject = new GameObject("Table");
        Table table = Add<Table>(tableObject);
        AIManager ai = Add<AIManager>(tableObject);

        GameObject p1 = new GameObject("Player1");
        Player player1 = Add<Player>(p1);
        player1.pid = Players.P1;
        // Only Player1 gets a DataIO; Player2's data field is left as it is.
        player1.data = Add<DataIO>(p1);
        Player player2 = Add<Player>(new GameObject("Player2"));
        player2.pid = Players.P2;

        Transform scenario = new GameObject("Scenario").transform;
        // The strongholds go at x -6 and 6, one unit below the Scenario root, which stays at the
        // origin.
        StrongHold strongHold1 = MakeStrongHold("StrongHold1", player1, scenario, -6);
        StrongHold strongHold2 = MakeStrongHold("StrongHold2", player2, scenario, 6);

        GameObject plane = new GameObject("DeliveryPlane");
        MakeRenderer(plane, "plane");
        MakeAnimation(plane, 2, "delivery");
        Add<ColoredObject>(plane).color = Color.white;

        // Plain field wiring is enough for Awake to see these references. While a builder runs,
        // the engine defers every Awake and calls them all after the builder returns.
        gameManager.player1 = player1;
        gameManager.player2 = player2;
        gameManager.matchingManager = matchingManager;
        battleManager.gameManager = gameManager;
        battleManager.strongHold1 = strongHold1;
        battleManager.strongHold2 = strongHold2;
        battleManager.scenario = scenario;
        matchingManager.gameManager = gameManager;
        matchingManager.table = table;
        matchingManager.plane = plane.transform;
        input.table = table;
        input.ai_manager = ai;
        input.matchingManager = matchingManager;
        ai.table = table;
        table.matchingManager = matchingManager;
        table.ai_manager = ai;
        // Slot i holds the prefab for (stone_type)i, so the 12 entries follow the enum's numbering
        // from 0 to 11.
        table.stones = new GameObject[12];
        for (int i = 0; i < 12; i++)
            table.stones[i] = MakeStone((stone_type)i);

        GameObject learning = new GameObject("LearningCenter");
        LearningCenter learningCenter = Add<LearningCenter>(learning);
        // The learn and life cameras sit 100 units to either side of the table, away from what the
        // main camera covers.
        learningCenter.learnCamera = MakeCamera("LearnCamera", "Untagged", new Vector3(100, 10, 0), 5);
        learningCenter.videoObj = Child(learning, "Video");
        Add<AudioSource>(learningCenter.videoObj.gameObject);

        LifeChamber chamber = Add<LifeChamber>(new GameObject("LifeChamber"));
        chamber.lcamera = MakeCamera("LifeCamera", "Untagged", new Vector3(-100, 10, 0), 5);
        chamber.tankEsquerdo = Child(chamber.gameObject, "tankEsquerdo");
        chamber.tankDireito = Child(chamber.gameObject, "tankDireito");
        MakeRenderer(chamber.tankEsquerdo.gameObject, "tank");
        MakeRenderer(chamber.tankDireito.gameObject, "tank");

        GameObject gui = new GameObject("GUI");
        MainMenu menu = Add<MainMenu>(gui);
        menu.gameManager = gameManager;
        menu.learningCenter = learningCenter;
        BattleGUI battleGUI = Add<BattleGUI>(gui);
        battleGUI.battleManager = battleManager;
        battleGUI.matchingManager = matchingManager;
        battleGUI.portraitP1 = Child(gui, "portraitP1");
        battleGUI.portraitP2 = Child(gui, "portraitP2");
        MakeRenderer(battleGUI.portraitP1.gameObject, "portrait");
        MakeRenderer(battleGUI.portraitP2.gameObject, "portrait");
        Add<GameOver>(gui);
        Add<PauseGUI>(gui).gameManager = gameManager;
        Add<CreditsGUI>(gui);
        Add<OptionsGUI>(gui);
        Add<ExitGUI>(gui);
        Add<RanksGUI>(gui);
        Add<TutorialGUI>(gui);
        Add<PosterGUI>(gui);
    }

    static StrongHold MakeStrongHold(string name, Player player, Transform scenario, float x)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = scenario;
        // The parent is set first, so this position is relative to Scenario.
        g.transform.localPosition = new Vector3(x, -1, 0);
        StrongHold s = Add<StrongHold>(g);
        s.player = player;
        s.lifebar = Child(g, "lifebar");
        MakeRenderer(s.lifebar.gameObject, "lifebar");
        return s;
    }

    /// <summary>
    /// A stone prefab, outside the scene: the stone with its collider and destroy clip, its
    /// turning `stone` child, and the model prefab that appears when the pair is taken.
    /// </summary>
    static GameObject MakeStone(stone_type type)
    {
        // The stone's class type picks TroopStone or plain Stone here, and below it decides
        // whether the model gets a ModelFX.
        class_type kind = StoneManager.getStone(type).getClassType();
        GameObject g = new GameObject(type.ToString());
        Stone stone = kind == class_type.troop ? Add<TroopStone>(g) : Add<Stone>(g);
        stone.s_type = type;
        stone.c_type = kind;
        stone.attack_sound = "SFX/FX/attack_" + type;
        stone.animationName = "appear";
        stone.animationDefault = "stand";
        stone.actionAnimationName = "attack";
        BoxCollider box = Add<BoxCollider>(g);
        box.size = new Vector3(3.3f, 0.5f, 0.85f);
        // This is a 1 s clip with an event at time 1. Advance caps a finished clip's time at its
        // length and fires events with from < time <= to. So destroyStone is sent to every
        // component on the stone in the frame the clip ends.
        MakeAnimation(g, 1, "destroyStone")["destroyStone"].clip.AddEvent(new AnimationEvent { time = 1, functionName = "destroyStone" });

        stone.stone = Child(g, "stone");
        MakeRenderer(stone.stone.gameObject, "stone");
        MakeAnimation(stone.stone.gameObject, 0.5f, "stoneFall");
        MakeAnimation(stone.stone.gameObject, -0.5f, "turnStone");

        GameObject model = new GameObject(type + "_model");
        MakeRenderer(model, "uniform_light", "uniform_dark");
        MakeAnimation(model, 1, "appear", "stand", "attack", "troopReinforcement1", "troopReinforcement2");
        MakeAnimation(model, -0.5f, "turnAtackLeft", "turnAtackRight");
        if (kind == class_type.instant_damage)
        {
            ModelFX fx = Add<ModelFX>(model);
            // Grenade gets the explosion sound; every other instant_damage type gets the air
            // strike sound.
            fx.sound = type == stone_type.grenade ? "SFX/FX/grenade_explosion" : "SFX/FX/air_strike_bombs";
            fx.specialEffect = Engine.Prefab(new GameObject(type + "_effect")).transform;
            Add<Efects>(fx.specialEffect.gameObject);
        }
        // The model is a separate root, so it has to be made a prefab on its own. Prefab takes the
        // whole tree, so g's stone child leaves the scene together with g.
        stone.model = Engine.Prefab(model).transform;
        return Engine.Prefab(g);
    }
}
