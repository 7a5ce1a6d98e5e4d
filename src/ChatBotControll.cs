/*
 * Scene-side bridge between the shared ChatBot singleton and the game. Outgoing messages and
 * whispers go straight to the bot, while chat events such as sign-ups, bottle throws, top-ten
 * requests and closing registration are forwarded to the IChatCommands callback.
 * SetChatCommandsCallback has to run before any chat event arrives, since chatCommands is used
 * directly. On destroy the controller detaches itself from the bot.
 */
using UnityEngine;
using UnityEngine.Events;

public class ChatBotControll : MonoBehaviour
{
	/*Class refernces*/
	public IChatCommands chatCommands;
	
	private ChatBot.ChatBot chatBot;
	
	// Use this for initialization
	void Awake ()
	{
		chatBot = ChatBot.ChatBot.Instance;
	}

	public void SetChatCommandsCallback(IChatCommands commandsCallback)
	{
		chatCommands = commandsCallback;
	}

	public void SendChatMessage (string message)
	{
		chatBot.SendChatMessage (message);
	}

	public void SendChatMessageDelayed(string message, int delay)
	{
		chatBot.SendChatMessageDelayed(message,delay);
	}

	public void AddPlayer (User user, int beers)
	{
		// Wraps the chat user and beer count in a PlayerConfig, which copies name, color and
		// mod/owner flags from the user.
		chatCommands.ChatCommandAddPlayer (new PlayerConfig(user, beers));
	}

	public void SetBotReady(Config config, UnityAction action)
	{
		chatBot.SetBotReady(config, this, action);
	}

	void OnDestroy()
	{
		chatBot.RemoveController ();
	}

	public void SendWhisper(string userName, string message)
	{
		chatBot.SendWhisper (userName, message);
	}

	internal void OnGetTopTen ()
	{
		chatCommands.ChatCommandDisplayTopTen();
	}

	internal void ThrowBottle ()
	{
		chatCommands.ChatCommandThrowBottle ();
	}

	internal void CloseRegistration()
	{
		chatCommands.ChatCommandCloseRegistration ();
	}

	internal void SendChatRawMessageDelayed (string message, int delay)
	{
		chatBot.SendChatRawMessageDelayed (message, delay);
	}
}
