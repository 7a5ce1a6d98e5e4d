/*
 * What TournamentStateMachine asks of the game as a tournament goes through its states.
 */
public interface ITorunamentStateMachineCallbacks
{
    void OnConnectBot();
    void OnRegistrationOpen();
    void OnRegisterPlayerToTournament(PlayerConfig playerConfig);
    void TimeForTournamentRegistrationChanged(int timeLeft);
    void OnPrepareTournament();
    void OnGenerateNewGame();
    void OnAddPlayersToGame();
    void OnStartGame();
    void OnGameOver();
    bool IsTheTournamentOver();
    void OnLoadingNewScene(bool showGroup);
    void OnTournamentOver(PlayerConfig winner);
    void OnResetTournament();
    void OnSendMessage(string message);
}
