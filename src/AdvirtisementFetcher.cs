/*
 * Fetches a per-channel chat message over HTTP and later posts it to chat through the chat bot
 * controller. StartFetchingAdvertisement runs a coroutine that requests the message and stores the
 * "message" field of the JSON reply in a private field. ShowAdvertisement waits two seconds and
 * then sends whatever is stored at that moment, so the fetch has to finish within that delay to be
 * used; without a message nothing is sent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class AdvirtisementFetcher : MonoBehaviour
{
    private string advertisement;

    public void StartFetchingAdvertisement(string channelName)
    {
        StartCoroutine(FetchAdvertisement(channelName));
    }

    public void ShowAdvertisement(ChatBotControll chatBot)
    {
        StartCoroutine(DisplayAdvertisementDelayed(chatBot));
    }

    IEnumerator FetchAdvertisement(string channelName)
    {
        // The leading '#' of the channel name is stripped and the rest URL-escaped, so
        // "#mychannel" is sent as mychannel.
        var request = "http://ads.example/tools/app/kingOfThePit/messageFetch.php?channel=" + WWW.EscapeURL( channelName.TrimStart('#'));
        WWW www = new WWW(request);
        yield return www;
        // Starts as an empty dictionary, so if parsing throws, the key check below simply finds no
        // message.
        Dictionary<string, object> json = new Dictionary<string, object>();
        try
        {
            json = JsonConvert.DeserializeObject<Dictionary<string, object>>(www.text);
        }
        catch (JsonReaderException e)
        {
            Debug.LogError("invalid advertisement json " + e);
        }
        if (json != null && json.ContainsKey("message"))
        {
            try
            {
                // A failed cast, such as a non-string value, is logged and leaves the previously
                // stored message in place.
                advertisement = (string)json["message"];
            }
            catch (System.Exception e)
            {
                Debug.LogError("invalid advertisement message: " + e);
            }
        }
    }

    IEnumerator DisplayAdvertisementDelayed(ChatBotControll chatBot)
    {
        yield return new WaitForSeconds(2f);
        if (!string.IsNullOrEmpty(advertisement))
        {
            chatBot.SendChatMessage(advertisement);
        }
    }
}
