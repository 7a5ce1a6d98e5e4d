/*
 * Colours a fighter's shirt material from the config's HTML colour string and loads a logo image
 * for the user and channel from a web service into the logo material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMaterialChanger : MonoBehaviour {
    public Renderer _metalHeadRenderer;

    private Material _shirtMaterial;
    private Material _logoMaterial;
    public int shirtMat;
    public int logoMat;

    public void Init(PlayerConfig playerConfig, string channel) {
        _shirtMaterial = _metalHeadRenderer.materials[shirtMat];
        _logoMaterial = _metalHeadRenderer.materials[logoMat];

        Color col = Color.gray;
        // A string that doesn't parse, such as an empty one, leaves the shirt gray; "#FF69B4"
        // gives pink.
        if (!ColorUtility.TryParseHtmlString(playerConfig.colorRaw, out col))
            col = Color.gray;
        _shirtMaterial.color = col;

        StartCoroutine(LoadTexture(playerConfig.Name, channel));
    }

    private IEnumerator LoadTexture(string username, string channel) {
        // A small starting texture; LoadImageIntoTexture replaces its size and contents with the
        // downloaded image.
        Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
        WWW www = new WWW("http://images.example/tools/app/kingOfThePit/imageFetch.php?userName=" + username + "&channel=" + channel);
        // The coroutine waits here until the download finishes.
        yield return www;
        www.LoadImageIntoTexture(tex);
        _logoMaterial.mainTexture = tex;
        www.Dispose();
    }
}
