/*
 * The shared chat bot behind every scene's ChatBotControll: one component on its own object, kept
 * across scene loads and made on first use. SetBotReady connects a TwitchBot with the config's
 * login unless one is already connected to that channel, and calls the action once the bot is
 * ready. Chat commands go to the current controller; without one they are dropped. When the
 * connection drops the bot connects again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ChatBot
{
    public class ChatBot : MonoBehaviour
    {
        /// <summary>
        /// The instance is created on first access of Instance and kept for the whole run.
        /// </summary>
        private static ChatBot instance;

        private TwitchBot bot;
        private string channel;
        private bool ready;
        private Config config;
        private ChatBotControll controller;
        /// <summary>
        /// This list holds the actions waiting for the current connection to become ready.
        /// </summary>
        private List<UnityAction> onReady = new List<UnityAction>();

        public static ChatBot Instance
        {
            get
            {
                // The holder is marked DontDestroyOnLoad, so the bot and its connection survive
                // every scene load.
                if (instance == null)
                {
                    var holder = new GameObject("ChatBot");
                    DontDestroyOnLoad(holder);
                    instance = holder.AddComponent<ChatBot>();
                }
                return instance;
            }
        }

        /// <summary>
        /// The config and controller are replaced on every call, even when the connection is
        /// reused. The last caller therefore receives the chat commands and supplies the join
        /// rules.
        /// </summary>
        public void SetBotReady(Config config, ChatBotControll controller, UnityAction action)
        {
            this.config = config;
            this.controller = controller;
            string wanted = config.botLoginConfig.GetChannelName();
            // The connection is reused when the channel is the same and the bot is not
            // DISCONNECTED. For example, after a _Game reload, GameManager calls again with the
            // same config: the action runs at once if the bot is ready and is queued if not.
            if (bot != null && channel == wanted && bot.ConnectionState != IRCClient.ConnectionState.DISCONNECTED)
            {
                if (ready)
                    action();
                else
                    onReady.Add(action);
                return;
            }
            // For another channel, the old bot is disconnected. Its pending actions are dropped,
            // because the list is replaced with one holding only the new action.
            if (bot != null)
                bot.Disconnect();
            ready = false;
            onReady = new List<UnityAction> { action };
            channel = wanted;
            bot = CreateBot(config.botLoginConfig);
            bot.Connect();
        }

        private TwitchBot CreateBot(AbstractLoginConfig login)
        {
            var twitchBot = new TwitchBot(login.GetUserName(), login.GetOAuthToken(), login.GetChannelName());
            twitchBot.OnReady.AddListener(() =>
            {
                ready = true;
                // The list is swapped out before the actions run, so an action that calls
                // SetBotReady again adds to a fresh list instead of changing the one being
                // iterated.
                var actions = onReady;
                onReady = new List<UnityAction>();
                foreach (var action in actions)
                    action();
            });
            // Clearing ready means that SetBotReady calls made during the reconnect are queued
            // until OnReady fires again.
            twitchBot.OnDisconnected.AddListener(() =>
            {
                ready = false;
                Debug.Log("chat connection lost, connecting again");
                twitchBot.Connect();
            });
            twitchBot.OnAuthenticationFailed.AddListener(() =>
            {
                Debug.LogError("chat login failed");
                twitchBot.Disconnect();
            });
            // The argument list is ignored; a player joins with 0 as the second argument to
            // AddPlayer.
            twitchBot.commands["dance"] = (user, args) =>
            {
                if (controller != null && MayJoin(user))
                    controller.AddPlayer(user, 0);
            };
            twitchBot.commands["bottle"] = (user, args) =>
            {
                if (controller != null)
                    controller.ThrowBottle();
            };
            twitchBot.commands["top10"] = (user, args) =>
            {
                if (controller != null)
                    controller.OnGetTopTen();
            };
            twitchBot.commands["close"] = (user, args) =>
            {
                // Only moderators and the channel owner can close registration.
                if (controller != null && (user.isMod || user.isOwner))
                    controller.CloseRegistration();
            };
            return twitchBot;
        }

        /// <summary>
        /// Owner-only mode overrides every other flag. Otherwise any matching flag admits the user:
        /// with isViewer false and isSub true, a subscriber joins but a moderator who is not
        /// subscribed does not, unless isMod is also set.
        /// </summary>
        private bool MayJoin(User user)
        {
            if (config.isChannelOwnerOnly)
                return user.isOwner;
            return config.isViewer || (config.isMod && user.isMod) || (config.isSub && user.isSub);
        }

        public void RemoveController()
        {
            controller = null;
        }

        /// <summary>
        /// A message is dropped when no bot has been created yet.
        /// </summary>
        public void SendChatMessage(string message)
        {
            if (bot != null)
                bot.Say(message);
        }

        public void SendChatMessageDelayed(string message, int delay)
        {
            StartCoroutine(SayDelayed(message, delay));
        }

        /// <summary>
        /// The raw variant takes the same path as SendChatMessageDelayed.
        /// </summary>
        public void SendChatRawMessageDelayed(string message, int delay)
        {
            StartCoroutine(SayDelayed(message, delay));
        }

        /// <summary>
        /// A whisper is sent as an ordinary chat message that starts with "/w &lt;user&gt; ".
        /// </summary>
        public void SendWhisper(string userName, string message)
        {
            SendChatMessage("/w " + userName + " " + message);
        }

        private IEnumerator SayDelayed(string message, int delay)
        {
            // The delay is in seconds, as WaitForSeconds takes it.
            yield return new WaitForSeconds(delay);
            SendChatMessage(message);
        }
    }
}
