/*
 * What GameStateMachine asks of the game as a round goes through its states.
 */
public interface IStateMachineCallbacks
{
    void OnConnectBot();
    void OnGenerateNewGame();
    void OnAddPlayer(PlayerConfig playerConfig);
    void OnAddPlayerToTournament(PlayerConfig playerConfig);
    void TimeForRegistrationChanged(int timeLeft);
    void TimeForTournamentRegistrationChanged(int timeLeft);
    void OnStartGame();
    void OnGameOver();
    void OnSendMessage(string message);
}
