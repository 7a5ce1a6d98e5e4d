/*
 * A chat user as the chat server describes them: login name, display name, chat colour and
 * whether they moderate, own or subscribe to the channel. Highscores stores it as JSON.
 */
using Newtonsoft.Json;

public class User
{
    public int id;
    public string username;
    public string displayName;
    public string color = "#000000";
    public bool isMod;
    public bool isOwner;
    public bool isSub;

    [JsonConstructor]
    public User(int id, string username, string displayName, string color, bool isMod, bool isOwner, bool isSub)
    {
        this.id = id;
        this.username = username;
        this.displayName = displayName;
        this.color = color;
        this.isMod = isMod;
        this.isOwner = isOwner;
        this.isSub = isSub;
    }

    public User(string username)
    {
        this.username = username;
        displayName = username;
    }

    public override string ToString()
    {
        return username;
    }
}
