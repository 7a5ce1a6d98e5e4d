/*
 * The host's part: the scenes "Test", "_Start" and "_Game" built in code as the engine's scene
 * files would hold them (which objects, which components, which references and inspector values),
 * and the prefabs and assets they share.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Every scene builder reads these statics, so Register has to run before any scene is loaded. Each
/// build of _Game then hands the same mixer and prefab objects to its new components.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One mixer instance goes both to SettingsMusic on the start screen and to Game in every _Game
    /// build, so both hold a reference to the same object.
    /// </summary>
    static AudioMixer mixer;
    static GameObject playerPrefab, bottlePrefab;

    /// <summary>Registers the scenes; the _Start scene's config holds this login and mode.</summary>
    public static void Register(string user, string token, string channel, GameMode mode)
    {
        // Both exposed group volumes are set to 0 here, before any scene is built.
        mixer = new AudioMixer { name = "MainMixer" };
        mixer.SetFloat(Constants.SfxGroupVolumeParameter, 0);
        mixer.SetFloat(Constants.MusicGroupVolumeParameter, 0);
        // The prefabs are made once, during registration, not once per scene build; every _Game
        // load spawns from these same objects.
        playerPrefab = PlayerPrefab();
        bottlePrefab = Engine.Prefab("Bottle");
        bottlePrefab.layer = LayerMask.NameToLayer("Bottle");
        bottlePrefab.AddComponent<Rigidbody>();
        // The bottle's collider radius is 0.3, half the player's damage collider radius of 0.6.
        bottlePrefab.AddComponent<SphereCollider>().radius = 0.3f;

        // The Test scene holds no config or login; its input field is built on the same object as
        // TestInput, with a child label named "TestInputText".
        Engine.RegisterScene("Test", () =>
        {
            new GameObject("Dispatcher").AddComponent<UnityMainThreadDispatcher>();
            new GameObject("Test").AddComponent<Test>();
            var input = new GameObject("TestInput");
            input.AddComponent<TestInput>()._inputField = Field(input);
        });
        // The lambda captures the login and mode given to Register, so every load of _Start builds
        // a config with these same values.
        Engine.RegisterScene(Constants.SCENE_MENU, () => BuildStart(user, token, channel, mode));
        // _Game takes no arguments; its objects get their config and login later, through
        // GameManager and the persisted ConfigHolder.
        Engine.RegisterScene(Constants.SCENE_GAME, BuildGame);
    }

    /// <summary>
    /// The object is parented with worldPositionStays false, so x, y and z are local to the parent.
    /// With no parent they are world coordinates; for example, Obj("Flamethrower0", flames, -6, 0,
    /// 6) sits at (-6, 0, 6) because flames sits at the origin.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent == null ? null : parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The label is a child at the parent's origin, named by the caller so it can be looked up by
    /// name.
    /// </summary>
    static Text Label(string name, GameObject parent)
    {
        return Obj(name, parent).AddComponent<Text>();
    }

    /// <summary>
    /// The InputField goes on the given object, and its text component on a new child named after
    /// it plus "Text"; for example, MaxPlayersInput gets MaxPlayersInputText.
    /// </summary>
    static InputField Field(GameObject go)
    {
        var field = go.AddComponent<InputField>();
        field.textComponent = Label(go.name + "Text", go);
        return field;
    }

    /// <summary>
    /// The object names matter here. Program.Set looks controls up by name with GameObject.Find,
    /// and Program.Start finds "StartCanvas" the same way. Every settings object is parented to the
    /// canvas, so the start handler's search of the canvas's children reaches it.
    /// </summary>
    static void BuildStart(string user, string token, string channel, GameMode mode)
    {
        new GameObject("Dispatcher").AddComponent<UnityMainThreadDispatcher>();
        var holderObject = Obj("ConfigHolder");
        // BuildGame makes no ConfigHolder, yet GameManager.Start looks one up with
        // FindObjectOfType after _Game loads. This holder therefore has to outlive the _Start
        // scene.
        holderObject.AddComponent<DontDestroyOnLoad>();
        var holder = holderObject.AddComponent<ConfigHolder>();
        // The mode is set in the initializer, and the three login values go in through the login
        // config's setters afterwards.
        holder.config = new Config { gameMode = mode };
        holder.config.botLoginConfig.SetUserName(user);
        holder.config.botLoginConfig.SetOAuthToken(token);
        holder.config.botLoginConfig.SetChannelName(channel);

        var canvasObject = Obj("StartCanvas");
        var canvas = canvasObject.AddComponent<StartCanvas>();
        canvas.configHolder = holder;

        // The slider and label are children of the settings object; Program.Set reaches the slider
        // as "BottleCoolDownSlider" and parses the value with the invariant culture.
        var bottle = Obj("SettingsBottleCoolDown", canvasObject).AddComponent<SettingsBottleCoolDown>();
        bottle.startCanvas = canvas;
        bottle._sliderBottleCoolDown = Obj("BottleCoolDownSlider", bottle.gameObject).AddComponent<Slider>();
        bottle._text = Label("BottleCoolDownLabel", bottle.gameObject);

        var whisper = Obj("SettingsBulkWhisperMessages", canvasObject).AddComponent<SettingsBulkWhisperMessages>();
        whisper._startCanvas = canvas;
        // Program.Set fills this field's text, turning each literal \n in the argument into a line
        // break.
        whisper._inputField = Field(Obj("WhisperMessagesInput", whisper.gameObject));
        whisper._text = Label("WhisperMessagesLabel", whisper.gameObject);

        var command = Obj("SettingsCommand", canvasObject).AddComponent<SettingsCommand>();
        command.startCanvas = canvas;
        command._inputFieldCustomCommand = Field(Obj("CustomCommandInput", command.gameObject));

        var health = Obj("SettingsHealth", canvasObject).AddComponent<SettingsHealth>();
        health.startCanvas = canvas;
        // Program.Set picks a dropdown entry by its integer index.
        health._healthDropDown = Obj("HealthDropdown", health.gameObject).AddComponent<Dropdown>();

        var maxPlayers = Obj("SettingsMaxPlayers", canvasObject).AddComponent<SettingsMaxPlayers>();
        maxPlayers._startCanvas = canvas;
        maxPlayers._inputField = Field(Obj("MaxPlayersInput", maxPlayers.gameObject));

        var music = Obj("SettingsMusic", canvasObject).AddComponent<SettingsMusic>();
        music._mainMixer = mixer;
        music._musicToggle = Obj("MusicSlider", music.gameObject).AddComponent<Slider>();

        var registration = Obj("SettingsRegistrationTime", canvasObject).AddComponent<SettingsRegistrationTime>();
        registration._startCanvas = canvas;
        registration._slider = Obj("RegistrationTimeSlider", registration.gameObject).AddComponent<Slider>();
        registration._text = Label("RegistrationTimeLabel", registration.gameObject);

        // Version gets no references set.
        Obj("Version", canvasObject).AddComponent<Version>();
    }

    /// <summary>
    /// This runs on every load of _Game, including the reloads that GameManager.RestartRound
    /// starts, so every object here is made new each time. Only the GameManager from the first load
    /// survives; see its Awake.
    /// </summary>
    static void BuildGame()
    {
        var ui = Obj("GameUI").AddComponent<GameUI>();
        ui._midText = Label("MidText", ui.gameObject);

        // Stage puts spawned players at y = height (1) on its fixed ring of radius 4, which lies
        // inside this outerRadius of 10.
        var stage = Obj("Stage").AddComponent<Stage>();
        stage.playerPrefab = playerPrefab;
        stage.outerRadius = 10;
        stage.height = 1;

        var game = Obj("Game").AddComponent<Game>();
        game._audioMixer = mixer;
        game.stage = stage;
        game.bottlePrefab = bottlePrefab;
        game._gameUI = ui;

        // ChatBotControll gets no references here; GameManager finds it with FindObjectOfType
        // after each load and hands itself over as the command callback.
        Obj("ChatBotControll").AddComponent<ChatBotControll>();
        // After the first _Game load, this new GameManager finds one already running and destroys
        // its own object.
        Obj("GameManager").AddComponent<GameManager>();
        Obj("AdvirtisementFetcher").AddComponent<AdvirtisementFetcher>();

        var panel = Obj("LoadingPanel").AddComponent<LoadingPanel>();
        // The CanvasGroup sits on the panel's own object; GameManager.LoadWhenPanelShown polls its
        // alpha until it reaches 1.
        panel.canvasGroup = panel.gameObject.AddComponent<CanvasGroup>();
        panel.textGroup = Label("GroupText", panel.gameObject);

        var music = Obj("Music").AddComponent<MusicManager>();
        // SoundAnalyzer carries RequireComponent(AudioSource), so adding it makes Unity add an
        // AudioSource as well. That is why the next line's GetComponent finds one; without this
        // step it would return null.
        music.gameObject.AddComponent<SoundAnalyzer>();
        music._audioSource = music.GetComponent<AudioSource>();
        music._playMusic = true;
        music._textField = Label("MusicTitle", music.gameObject);

        var silentMovie = Obj("SilentMovie").AddComponent<SilentMovie>();
        silentMovie._text = Label("Exclamation", silentMovie.gameObject);

        var flames = Obj("Flamethrowers");
        // There are two flamethrowers at x = i * 12 - 6, that is -6 and 6, both at z = 6. Each has
        // its light switched off.
        for (int i = 0; i < 2; i++)
        {
            var flame = Obj("Flamethrower" + i, flames, i * 12 - 6, 0, 6);
            flame.AddComponent<ParticleSystem>();
            flame.AddComponent<Light>().enabled = false;
        }
        // The Flamethrowers component is added to the parent only after both children exist.
        flames.AddComponent<Flamethrowers>();

        var viewers = Obj("MetalViewers");
        // There are three viewers at x = i * 3 - 3, that is -3, 0 and 3, all at z = -9 in front of
        // the pit.
        for (int i = 0; i < 3; i++)
        {
            var viewer = Obj("Viewer" + i, viewers, i * 3 - 3, 0, -9);
            viewer.AddComponent<Animator>();
            viewer.AddComponent<Renderer>();
        }
        viewers.AddComponent<MetalViewers>().materials = new[] { new Material("ViewerRed"), new Material("ViewerBlack") };

        var dino = Obj("MetalDino", null, 0, 0, 12);
        // The dino's Animation gets an empty clip registered under the name "Stomp".
        dino.AddComponent<Animation>().AddClip(new AnimationClip(), "Stomp");
        dino.AddComponent<MetalDino>();

        var sign = Obj("PitSign", null, 0, 6, 10);
        sign.AddComponent<TextMesh>().text = "MOSH PIT";
        sign.AddComponent<RotateToCam>();

        // The camera sits at (0, 8, -14), above and behind the viewers.
        Obj("Main Camera", null, 0, 8, -14).AddComponent<Camera>();
    }

    /// <summary>
    /// Stage.Update pushes each player with a force of speed times body.mass. With this mass of 3
    /// the push is 3 * speed, so the acceleration still equals speed, while the drag of 2 slows the
    /// body down.
    /// </summary>
    static GameObject PlayerPrefab()
    {
        var root = Engine.Prefab("Player");
        root.layer = LayerMask.NameToLayer("Player");
        var body = root.AddComponent<Rigidbody>();
        body.mass = 3;
        body.drag = 2;
        // The same collider is the root's physics collider and the player's damageCollider.
        var damage = root.AddComponent<SphereCollider>();
        damage.radius = 0.6f;
        root.AddComponent<AudioSource>();
        var player = root.AddComponent<Player>();
        player.damageCollider = damage;
        player.deathSoundList = new List<AudioClip> { new AudioClip { name = "Scream" }, new AudioClip { name = "Groan" } };
        player.bloodParticle = Obj("Blood", root).AddComponent<ParticleSystem>();
        player._punchAudioSource = Obj("Punch", root).AddComponent<AudioSource>();
        // The name tag floats 1.5 above the root, and the winner camera's hinge sits at (0, 1, -4)
        // from a pivot placed at the root's origin.
        player.textMesh = Obj("NameTag", root, 0, 1.5f).AddComponent<TextMesh>();
        var pivot = Obj("WinnerCamPivot", root);
        player._winnerCamPivot = pivot.transform;
        player._winnerCamHinge = Obj("WinnerCamHinge", pivot, 0, 1, -4).transform;

        // The models sit one unit below the root, and the RigidbodyDisabler on them is set to act
        // on start.
        var models = Obj("Models", root, 0, -1);
        player.rigidBodyDisabler = models.AddComponent<RigidbodyDisabler>();
        player.rigidBodyDisabler.disableOnStart = true;
        // Both looks get the same structure: an animator, a renderer, spine and head bodies, and
        // three hairstyles with three hair colours.
        foreach (var look in new[] { "Metalhead", "Metalgirl" })
        {
            var model = Obj(look, models);
            model.AddComponent<Animator>();
            var renderer = model.AddComponent<Renderer>();
            // The changer's shirtMat 0 and logoMat 1 match the order of this material array.
            renderer.sharedMaterials = new[] { new Material("Shirt"), new Material("Logo") };
            var changer = model.AddComponent<PlayerMaterialChanger>();
            changer._metalHeadRenderer = renderer;
            changer.shirtMat = 0;
            changer.logoMat = 1;
            Obj("Spine", model).AddComponent<Rigidbody>();
            Obj("Head", model, 0, 1.6f).AddComponent<Rigidbody>();
            var hair = Obj("Hair", model, 0, 1.8f);
            var styles = new List<GameObject>();
            foreach (var style in new[] { "Mohawk", "LongHair", "Bald" })
            {
                styles.Add(Obj(style, hair));
                styles[styles.Count - 1].AddComponent<Renderer>().sharedMaterials = new[] { new Material("Hair") };
            }
            var hairstyle = hair.AddComponent<Hairstyle>();
            hairstyle.hairstyles = styles.ToArray();
            hairstyle.hairColors = new[] { new Color(0.1f, 0.1f, 0.1f), new Color(0.9f, 0.8f, 0.4f), new Color(0.6f, 0.1f, 0.1f) };
        }
        // AnimationRandomizer goes on Models after both looks have been added under it.
        models.AddComponent<AnimationRandomizer>();
        return root;
    }
}
