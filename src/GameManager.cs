/*
 * Starts the game in the _Game scene and answers its state machine, the chat's commands and the
 * round's events. It takes the config from the ConfigHolder, hands itself to ChatBotControll and
 * runs GameStateMachine in the normal mode or TournamentStateMachine in the tournament. It and the
 * machine's timers survive the _Game scene loads; after each load it works with the new scene's
 * objects, and the new scene's own GameManager removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour, IStateMachineCallbacks, ITorunamentStateMachineCallbacks, IChatCommands, IGameCallbacks
{
    /// <summary>
    /// This holds the first GameManager, the only one that acts; later instances see it and remove
    /// themselves.
    /// </summary>
    private static GameManager running;

    private Config config;
    private GameStateMachine machine;
    private TournamentStateMachine tournament;
    private Highscores highscores = new Highscores();

    private Game game;
    private GameUI gameUI;
    private ChatBotControll chatBotControll;
    private LoadingPanel loadingPanel;
    private Flamethrowers flamethrowers;
    private AdvirtisementFetcher advertisementFetcher;

    private bool gameRunning;
    /// <summary>
    /// Starting at float.MinValue means the first bottle always passes the cooldown check.
    /// </summary>
    private float lastBottleTime = float.MinValue;
    private bool restartAfterLoad;

    /// <summary>
    /// These groups, winners and the game index describe the tournament in progress and survive
    /// scene reloads together with this object.
    /// </summary>
    private List<List<PlayerConfig>> groups = new List<List<PlayerConfig>>();
    private List<PlayerConfig> groupWinners = new List<PlayerConfig>();
    private int currentGame;
    private bool showGroup;
    private PlayerConfig gameWinner;

    void Awake()
    {
        // The duplicate's Destroy also calls OnDestroy, which returns early because running is not
        // this duplicate, so the first instance's sceneLoaded handler stays subscribed.
        if (running != null)
        {
            Destroy(gameObject);
            return;
        }
        running = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (running != this)
            return;
        running = null;
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void Start()
    {
        if (running != this)
            return;
        // The config comes from the ConfigHolder that was built in _Start and kept across the
        // load.
        config = FindObjectOfType<ConfigHolder>().config;
        FindSceneObjects();
        // The first load's objects were already found by the call above, so the handler only
        // serves later loads.
        SceneManager.sceneLoaded += OnSceneLoaded;
        if (config.gameMode == GameMode.Tournament)
        {
            tournament = new TournamentStateMachine(this, this);
            tournament.StartTournament(config);
        }
        else
        {
            machine = new GameStateMachine(config, this, this);
            machine.Start();
        }
    }

    private void FindSceneObjects()
    {
        game = FindObjectOfType<Game>();
        gameUI = FindObjectOfType<GameUI>();
        chatBotControll = FindObjectOfType<ChatBotControll>();
        loadingPanel = FindObjectOfType<LoadingPanel>();
        flamethrowers = FindObjectOfType<Flamethrowers>();
        advertisementFetcher = FindObjectOfType<AdvirtisementFetcher>();
        // Each scene's ChatBotControll is new, so the callback has to be handed over again after
        // every load.
        chatBotControll.SetChatCommandsCallback(this);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        FindSceneObjects();
        // The old scene's controller left the bot; the new one takes the chat's commands.
        chatBotControll.SetBotReady(config, () => { });
        if (tournament != null)
            loadingPanel.SetGroup(showGroup, currentGame, groups.Count);
        // Only RestartRound sets this flag. The restart waits until the new scene's objects have
        // been found, because the machine's callbacks use them.
        if (restartAfterLoad)
        {
            restartAfterLoad = false;
            machine.RestartGame();
        }
    }

    public void OnConnectBot()
    {
        if (tournament != null)
            chatBotControll.SetBotReady(config, tournament.OnBotConnected);
        else
            chatBotControll.SetBotReady(config, machine.OnBotConnected);
        advertisementFetcher.StartFetchingAdvertisement(config.botLoginConfig.GetChannelName());
    }

    /// <summary>
    /// In the tournament the config is not reset here; OnRegistrationOpen resets it once, when
    /// registration opens.
    /// </summary>
    public void OnGenerateNewGame()
    {
        game.OnGenerateNewGame();
        if (tournament != null)
            return;
        config.Reset();
        flamethrowers.StopThrowingFlames();
        machine.StartRegistration();
    }

    public void ChatCommandAddPlayer(PlayerConfig player)
    {
        // A player who is already in the list is ignored, whichever mode is running.
        if (config.PlayerList.Contains(player))
            return;
        if (tournament != null)
            tournament.RegisterPlayerToTournament(player);
        else
            machine.AddPlayer(player);
    }

    public void OnAddPlayer(PlayerConfig playerConfig)
    {
        config.PlayerList.Add(playerConfig);
        highscores.IncrPlays(playerConfig.ircUser);
    }

    public void OnAddPlayerToTournament(PlayerConfig playerConfig)
    {
        OnAddPlayer(playerConfig);
    }

    public void TimeForRegistrationChanged(int timeLeft)
    {
        gameUI.SetMidText(timeLeft.ToString());
    }

    public void TimeForTournamentRegistrationChanged(int timeLeft)
    {
        TimeForRegistrationChanged(timeLeft);
    }

    public void OnStartGame()
    {
        if (tournament != null)
        {
            // In the tournament, the players were put in by OnAddPlayersToGame before the start,
            // so this only clears the last game's winner.
            gameWinner = null;
            StartRound();
            return;
        }
        // A copy of the list is passed, so later changes to config.PlayerList do not reach the
        // players being spawned; the round starts in the callback.
        game.AddPlayers(ChannelName(), new List<PlayerConfig>(config.PlayerList), StartRound);
    }

    private void StartRound()
    {
        game.StartGame(config, this);
        gameRunning = true;
    }

    private string ChannelName()
    {
        return config.botLoginConfig.GetChannelName().TrimStart('#');
    }

    public void ChatCommandThrowBottle()
    {
        // The time is compared in milliseconds. With a cooldown of 5000, a bottle at 10 s allows
        // the next one from 15 s on; one asked for at 13 s gives 3000 < 5000 and is ignored.
        float now = Time.time * 1000;
        if (!gameRunning || now - lastBottleTime < config.BottleCoolDown)
            return;
        lastBottleTime = now;
        game.ThrowBottle();
    }

    public void ChatCommandCloseRegistration()
    {
        if (tournament != null)
            tournament.ChatCommandCloseRegistration();
        else
            machine.CloseRegistration();
    }

    public void ChatCommandDisplayTopTen()
    {
        // The entries are numbered from 1, each one written as, for example, "1. name (3 wins)".
        var lines = highscores.GetTop10().Select((entry, i) => (i + 1) + ". " + entry.user.username + " (" + entry.wins + " wins)");
        chatBotControll.SendChatMessage("Top 10: " + string.Join(", ", lines.ToArray()));
    }

    public void OnLastManStanding(PlayerConfig winner)
    {
        // A group game's winner is only remembered here; rewards and flames are kept for the
        // normal round and the tournament's end.
        if (tournament != null)
        {
            gameWinner = winner;
            tournament.OnLastManStanding(winner);
            return;
        }
        RewardWinner(winner);
        flamethrowers.ThrowFlames();
        machine.OnLastManStanding();
    }

    /// <summary>
    /// The wins are saved at once. The custom command goes out 2 seconds later with the winner's
    /// name in place of the placeholder. The first whisper message is used up and the shortened
    /// list saved, so each message goes to exactly one winner.
    /// </summary>
    private void RewardWinner(PlayerConfig winner)
    {
        highscores.IncrWins(winner.ircUser);
        highscores.Save();
        if (!string.IsNullOrEmpty(config.CustomCommand))
            chatBotControll.SendChatRawMessageDelayed(config.CustomCommand.Replace(Constants.CustomCommandWinnerPlaceHolder, winner.Name), 2);
        if (config.WhisperList != null && config.WhisperList.Count > 0)
        {
            chatBotControll.SendWhisper(winner.Name, config.WhisperList[0]);
            config.WhisperList.RemoveAt(0);
            config.SaveWhisperList();
        }
    }

    public void OnGameOver()
    {
        gameRunning = false;
        if (tournament != null)
        {
            // Only group games add a winner. The final is game number groups.Count, and it adds
            // none before currentGame moves on.
            if (currentGame < groups.Count && gameWinner != null)
                groupWinners.Add(gameWinner);
            currentGame++;
            return;
        }
        advertisementFetcher.ShowAdvertisement(chatBotControll);
        StartCoroutine(RestartRound());
    }

    /// <summary>
    /// After the restart delay, Game.OnRestartScene runs as a nested coroutine; its callback marks
    /// the restart and reloads _Game, and OnSceneLoaded finishes the restart there.
    /// </summary>
    private IEnumerator RestartRound()
    {
        yield return new WaitForSeconds(Constants.GAME_RESTART_DELAY);
        yield return StartCoroutine(game.OnRestartScene(() =>
        {
            restartAfterLoad = true;
            SceneManager.LoadScene(Constants.SCENE_GAME);
        }));
    }

    public void OnSendMessage(string message)
    {
        chatBotControll.SendChatMessage(message);
    }

    public void OnRegistrationOpen()
    {
        config.Reset();
    }

    public void OnRegisterPlayerToTournament(PlayerConfig playerConfig)
    {
        OnAddPlayer(playerConfig);
    }

    /// <summary>Splits the players as evenly as possible into groups of at most MAX_GROUP_SIZE.</summary>
    public void OnPrepareTournament()
    {
        var players = config.PlayerList;
        // This is the number of groups, rounded up. If MAX_GROUP_SIZE were 8 with 19 players: (19
        // + 7) / 8 = 3 groups, and the bounds 19 * g / 3 give 0, 6, 12 and 19, so the groups hold
        // 6, 6 and 7 players. With no players, no groups are made.
        int count = (players.Count + Constants.MAX_GROUP_SIZE - 1) / Constants.MAX_GROUP_SIZE;
        groups = Enumerable.Range(0, count)
            .Select(g => players.Skip(players.Count * g / count).Take(players.Count * (g + 1) / count - players.Count * g / count).ToList())
            .ToList();
        groupWinners.Clear();
        currentGame = 0;
        tournament.OnTournamentPrepared();
    }

    public void OnAddPlayersToGame()
    {
        // Games 0 to groups.Count - 1 play the groups; the game after them is the final among the
        // group winners.
        var players = currentGame < groups.Count ? groups[currentGame] : groupWinners;
        game.AddPlayers(ChannelName(), new List<PlayerConfig>(players), tournament.OnPlayersAddedToGame);
    }

    public bool IsTheTournamentOver()
    {
        // A single group's winner ends the tournament after one game. With three groups, games 0
        // to 2 are group games, game 3 is the final, and only currentGame = 4 returns true.
        return groups.Count == 1 ? currentGame >= 1 : currentGame > groups.Count;
    }

    public void OnLoadingNewScene(bool showGroup)
    {
        // The flag is stored so that OnSceneLoaded can apply it to the next scene's new panel.
        this.showGroup = showGroup;
        loadingPanel.SetGroup(showGroup, currentGame, groups.Count);
        loadingPanel.MakePanelVisible(true);
        StartCoroutine(LoadWhenPanelShown());
    }

    private IEnumerator LoadWhenPanelShown()
    {
        // The wait lasts one frame at a time until the panel is fully shown; only then does the
        // tournament load the scene.
        while (loadingPanel.canvasGroup.alpha < 1)
            yield return null;
        tournament.OnReadyToLoadScene();
    }

    public void OnTournamentOver(PlayerConfig winner)
    {
        gameUI.SetMidText(winner.Name + " WINS THE TOURNAMENT!");
        RewardWinner(winner);
    }

    public void OnResetTournament()
    {
        // The tournament state is cleared before the machine is told the reset is done.
        groups.Clear();
        groupWinners.Clear();
        currentGame = 0;
        tournament.OnResetDone();
    }
}
