/*
 * Holds the OAuth token, user name and channel name as serializable fields and exposes them
 * through the getters and setters of ChatBot.AbstractLoginConfig.
 */
using System;
using UnityEngine;

[Serializable]
public class LoginData : ChatBot.AbstractLoginConfig {

    public string oAuth;
    public string userName;
    public string channelName;    

    public override string GetOAuthToken() {
        return oAuth;
    }

    public override string GetUserName() {
        return userName;
    }

    public override string GetChannelName() {
        return channelName;
    }

    public override void SetUserName(string userName) {
        this.userName = userName;
    }

    public override void SetChannelName(string channelName) {
        this.channelName = channelName;
    }

    public override void SetOAuthToken(string oAuth) {
        this.oAuth = oAuth;
    }

}
