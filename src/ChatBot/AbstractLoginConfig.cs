/*
 * The bot's login for the chat: OAuth token, user name and channel name. LoginData holds them.
 */
using System;

namespace ChatBot
{
    [Serializable]
    public abstract class AbstractLoginConfig
    {
        public abstract string GetOAuthToken();
        public abstract string GetUserName();
        public abstract string GetChannelName();
        public abstract void SetOAuthToken(string oAuth);
        public abstract void SetUserName(string userName);
        public abstract void SetChannelName(string channelName);
    }
}
