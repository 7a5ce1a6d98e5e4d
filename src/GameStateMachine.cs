/*
 * Runs one game round by feeding events into the generated GameFSMContext and performing the
 * actions its states call back, mostly by relaying them to IStateMachineCallbacks. After Start,
 * the bot connects, then either tournament registration opens or a new game is generated and
 * registration opens; a countdown closes registration, a one-second delay starts the game, and the
 * game ends in game over, from which RestartGame generates a new game. Countdowns run as
 * coroutines on the parent MonoBehaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameStateMachine
{  
    /// <summary>
    /// Reset to 0 by GenerateNewGame and incremented after each added player; RegistrationOpen
    /// reads it before the increment, so the close timer starts when the second player joins.
    /// </summary>
    public int Players;
    public Config config;

    private GameFSMContext _fsm;
    private IStateMachineCallbacks _callbacks;
    private MonoBehaviour _parent;

    private Coroutine _closeRegistration;

    public GameStateMachine(Config config, MonoBehaviour parent, IStateMachineCallbacks callbacks)
    {
        this.config = config;
        _callbacks = callbacks;
        // EnterStartState runs before _parent is set, which works only because the start state's
        // Entry does nothing.
        _fsm = new GameFSMContext(this);
        _fsm.EnterStartState();

        _parent = parent;
    }

    /// <summary>
    /// Must follow construction: it moves the machine into ConnectBot, whose Entry calls ConnectBot
    /// below.
    /// </summary>
    internal void Start()
    {
        _fsm.OnEverythingSetup();
    }

    public void ConnectBot()
    {
        _callbacks.OnConnectBot();
    }

    public void OnBotConnected()
    {
        _fsm.OnBotConnected();
    }

    public void GenerateNewGame()
    {
        Players = 0;
        _callbacks.OnGenerateNewGame();
    }

    public void StartRegistration()
    {
        _fsm.OnGameCreated();
    }

    public void AddPlayer(PlayerConfig playerConfig)
    {
        _fsm.AddPlayer(playerConfig);

    }

    public void OnAddPlayer(PlayerConfig playerConfig) {
        _callbacks.OnAddPlayer(playerConfig);
        
        
        Players++;
    }

    public void SendChatMessage(string message)
    {
        _callbacks.OnSendMessage(message);
    }

    public void StartTournamentEntryCountDown()
    {
        // The handle is kept so that closing registration can stop the countdown.
        _closeRegistration = _parent.StartCoroutine(TournamentEntryTimer(60));
    }

    private IEnumerator TournamentEntryTimer(int time) {
        var timeLeft = time;

        while (timeLeft > 0) {
            _callbacks.TimeForTournamentRegistrationChanged(timeLeft);
            yield return new WaitForSeconds(1f);
            timeLeft--;
        }
        CloseTournamentRegistration();
    }

    public void OnAddPlayerToTournament(PlayerConfig playerConf) {
        _callbacks.OnAddPlayerToTournament(playerConf);
    }

    private void CloseTournamentRegistration()
    {
        if (_closeRegistration != null)
        {
            _parent.StopCoroutine(_closeRegistration);
        }


        _fsm.CloseRegistration();
    }

    public void StartCloseRegistrationTimer()
    {
        // Reports 31, 30, … 1 once a second, then closes registration.
        _closeRegistration = _parent.StartCoroutine(RegistrationTime(31));
    }

    private IEnumerator RegistrationTime(int time)
    {
        var timeLeft = time;

        while (timeLeft > 0)
        {
            _callbacks.TimeForRegistrationChanged(timeLeft);
            yield return new WaitForSeconds(1f);
            timeLeft--;
        }
        CloseRegistration();
    }

    /// <summary>
    /// The pending countdown is stopped before the transition. Events a state does not handle are
    /// ignored, because Map_Default's Default returns without throwing.
    /// </summary>
    public void CloseRegistration()
    {
        if (_closeRegistration != null)
        {
            _parent.StopCoroutine(_closeRegistration);
        }
        

        _fsm.CloseRegistration();
    }

    public void StartGameTimer(int time)
    {
        _parent.StartCoroutine(StartGameTimerRoutine(time));
    }

    IEnumerator StartGameTimerRoutine(int time)
    {
        yield return new WaitForSeconds(time);
        OnStartGameTimerOver();
    }

    private void OnStartGameTimerOver()
    {
        // From RegistrationClosed this enters GameRunning, whose Entry calls StartGame below.
        _fsm.StartGame();
    }

    public void OnLastManStanding()
    {
        _fsm.OnLastManStanding();
    }

    public void OnGameTimeOver()
    {
        _fsm.OnGameTimeOver();
    }

    internal void RestartGame()
    {
        _fsm.RestartGame();
    }

    public void StartGame()
    {
        _callbacks.OnStartGame();
    }

    public void GameOver() {
        _callbacks.OnGameOver();
    }
}
