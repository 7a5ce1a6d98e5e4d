/*
 * Drives a tournament through the TournamentFSMContext state machine. Event methods here forward
 * to _fsm, and state Entry actions call back into this class, which passes the work on to the
 * ITorunamentStateMachineCallbacks. The cycle runs: connect bot, open registration, prepare,
 * generate and run a game, game over, then either reload the scene for the next game or end the
 * tournament and reconnect. Every timer is a coroutine run on _parent, and some Coroutine handles
 * are kept so a timer can be stopped early.
 */
using UnityEngine;
using System.Collections;
using System.Threading;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class TournamentStateMachine
{

    public int Players;
    public Config config;
    /// <summary>
    /// Held in seconds; StartTournament overwrites it from the config's minutes.
    /// </summary>
    private int _registrationTime = Constants.REGISTRATION_TIME;
    private TournamentFSMContext _fsm;

    private ITorunamentStateMachineCallbacks _callbacks;
    private MonoBehaviour _parent;
    private Coroutine _closeRegistration;
    private PlayerConfig _lastWinner;

    /// <summary>
    /// Counts players accepted in the current registration; it is reset to 0 each time the bot
    /// connects.
    /// </summary>
    public int RegisteredPlayers = 0;
    private Coroutine _notifyMin2PlayerRoutine;
    private Coroutine _gameWatchdogTimer;

    public TournamentStateMachine(MonoBehaviour parent, ITorunamentStateMachineCallbacks callbacks)
    {
        _callbacks = callbacks;
        _fsm = new TournamentFSMContext(this);
        // The start state has no Entry action, so this runs before _parent is set without needing
        // it.
        _fsm.EnterStartState();
        _parent = parent;
    }

    public void StartTournament(Config config)
    {
        this.config = config;
        // Converts minutes to seconds, truncating: 1.5 gives 90 and 0.75 gives 45.
        _registrationTime = (int)(config.RegistrationTime * 60);
        _fsm.OnEverythingSetup();
    }

    public bool IsMaxPlayers()
    {
        bool maxPlayersReached = false;
        // A maximum below 2, the default 0 included, means there is no limit.
        if (config.MaxPlayers >= 2)
        {
            // Asked before the joining player is counted, so that player counts too.
            maxPlayersReached = RegisteredPlayers + 1 >= config.MaxPlayers;
        }
        return maxPlayersReached;
    }

    public bool IsTheTournamentOver()
    {
        return _callbacks.IsTheTournamentOver();
    }

    public void OnPrepareTournament()
    {
        _callbacks.OnPrepareTournament();
    }

    public void ConnectBot()
    {
        _callbacks.OnConnectBot();
    }

    public void OnBotConnected()
    {
        RegisteredPlayers = 0;
        _fsm.OnBotConnected();
    }

    public void OnRegistrationOpen()
    {
        // Started each time registration opens, and stopped once a second player registers.
        _notifyMin2PlayerRoutine = _parent.StartCoroutine(this.WaitingForMinTwoPlayers());
        _callbacks.OnRegistrationOpen();
    }

    IEnumerator WaitingForMinTwoPlayers()
    {
        yield return new WaitForSeconds(10);
        if (RegisteredPlayers < 2)
        {
            SendChatMessage("Round starts when there are two or more Players");
        }
    }

    public void OnRegisterPlayerToTournament(PlayerConfig config)
    {
        _callbacks.OnRegisterPlayerToTournament(config);
        RegisteredPlayers++;
        // The countdown starts only when the count reaches exactly 2, so later registrations don't
        // restart it.
        if (RegisteredPlayers == 2)
        {
            StartTournamentEntryCountDown();
            if (_notifyMin2PlayerRoutine != null)
            {
                _parent.StopCoroutine(_notifyMin2PlayerRoutine);
            }

        }
    }

    public void GenerateNewGame()
    {
        Players = 0;
        _callbacks.OnGenerateNewGame();
    }

    public void AddPlayersToGame()
    {
        _callbacks.OnAddPlayersToGame();
    }

    public void OnPlayersAddedToGame() {
        _fsm.OnPlayersAddedToGame();
    }

    public void RegisterPlayerToTournament(PlayerConfig playerConfig)
    {
        _fsm.RegisterPlayerToTournament(playerConfig);
    }

    public void SendChatMessage(string message)
    {
        _callbacks.OnSendMessage(message);
    }

    public void StartTournamentEntryCountDown()
    {
        // The handle lets PrepareTournament's Entry cancel the countdown when registration closes
        // early.
        _closeRegistration = _parent.StartCoroutine(TournamentEntryTimer(_registrationTime));
    }

    IEnumerator TournamentEntryTimer(int time)
    {
        int timeLeft = time;
        while (timeLeft > 0)
        {
            // The time left is reported before each wait, from time down to 1; 0 is never
            // reported.
            _callbacks.TimeForTournamentRegistrationChanged(timeLeft);
            yield return new WaitForSeconds(1);
            timeLeft--;
        }
        CloseTournamentRegistration();
    }

    public void StartRestartGameTimer()
    {
        // No handle is kept for this timer, so it isn't stopped elsewhere.
        _parent.StartCoroutine(Timer(Constants.GAME_RESTART_DELAY, () =>
        {
            _fsm.RestartGame(); // TournamentOver or Scene reload
            
        }, (int timeLeft) =>
        {
        }));
    }
    
    public void CheckIfTournamentOver()
    {
        // When the tournament is already over, GameOver moves straight to TournamentOver. The
        // restart timer started just before still fires, but RestartGame there falls to the
        // default handler, which does nothing.
        if (IsTheTournamentOver())
        {
            _fsm.OnTournamentEnd();
        }
    }

    /// <summary>
    /// Calls OnTick once per second with the remaining count, then OnDone; a time of 0 or less
    /// calls OnDone at once. OnTick may be null, OnDone may not.
    /// </summary>
    IEnumerator Timer(int time, Action OnDone, Action<int> OnTick)
    {
        int timeLeft = time;
        while (timeLeft > 0)
        {
            if (OnTick != null)
            {
                OnTick(timeLeft);
            }
            yield return new WaitForSeconds(1);
            timeLeft--;
        }
        OnDone();
    }

    public void StopRegistrationTimer()
    {
        if (_closeRegistration != null)
        {
            _parent.StopCoroutine(_closeRegistration);
        }
    }

    private void CloseTournamentRegistration()
    {
        if (_closeRegistration != null)
        {
            _parent.StopCoroutine(_closeRegistration);
        }
        // Moves RegistrationOpen to PrepareTournament, whose Entry stops the registration timer.
        _fsm.CloseRegistration();
    }

    public void OnLastManStanding(PlayerConfig winner)
    {
        // Kept so that OnTournamentOver can report the most recent winner.
        _lastWinner = winner;
        _fsm.OnLastManStanding();
    }

    public void OnGameTimeOver()
    {
        _fsm.OnGameTimeOver();
    }

    public void StartGameWatchDogTimer()
    {
        if (_gameWatchdogTimer != null)
        {
            _parent.StopCoroutine(_gameWatchdogTimer);
        }
        // Ends the game after 280 seconds unless a last man standing comes first; GameOver stops
        // this timer.
        _gameWatchdogTimer = _parent.StartCoroutine(Timer(280, () =>
        {
            _fsm.OnGameTimeOver();

        }, (time) =>
        {
        }));
    }


    public void StartGame()
    {
        _callbacks.OnStartGame();
    }

    public void LoadGameScene(bool showGroup)
    {
        Debug.Log("Loading Game Scene");
        _callbacks.OnLoadingNewScene(showGroup);
    }

    internal void OnReadyToLoadScene()
    {
        // The handler removes itself, so each load triggers it only once.
        SceneManager.sceneLoaded += OnGameSceneLoaded;
        SceneManager.LoadSceneAsync(Constants.SCENE_GAME);
    }

    private void OnGameSceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        SceneManager.sceneLoaded -= OnGameSceneLoaded;
        // Waits two more seconds before notifying the FSM: ReloadingScene goes on to a new game,
        // RestartTournament to reconnecting the bot.
        _parent.StartCoroutine(Timer(2, () => { _fsm.OnSceneLoaded(); }, null));
    }

    internal void OnTournamentPrepared()
    {
        _fsm.OnTournamentPrepared();
    }

    public void GameOver()
    {
        if (_gameWatchdogTimer != null)
        {
            _parent.StopCoroutine(_gameWatchdogTimer);
        }
        _callbacks.OnGameOver();
    }

    public void OnTournamentOver()
    {
        _callbacks.OnTournamentOver(_lastWinner);
    }

    public void StartRestartTournamentTimer()
    {
        _parent.StartCoroutine(Timer(Constants.GAME_RESTART_DELAY, () =>
        {
            // The FSM leaves TournamentOver only when OnResetDone is called later.
            _callbacks.OnResetTournament();
        }, null));
    }

    internal void OnResetDone()
    {
        _fsm.OnTournamentResetDone();
    }

    internal void ChatCommandCloseRegistration()
    {
        // In RegistrationOpen this is refused with fewer than 3 players; in other states the
        // default handler ignores it.
        _fsm.OnChatCommandCloseRegistration();
    }
}
