/*
 * What the chat's commands ask of the game, forwarded by ChatBotControll.
 */
public interface IChatCommands
{
    void ChatCommandAddPlayer(PlayerConfig player);
    void ChatCommandThrowBottle();
    void ChatCommandDisplayTopTen();
    void ChatCommandCloseRegistration();
}
