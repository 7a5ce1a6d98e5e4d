/*
 * What Game reports of a running round.
 */
public interface IGameCallbacks
{
    void OnLastManStanding(PlayerConfig winner);
}
