/*
 * The start screen. Its start handler, the Start button's, saves and applies every setting under
 * it to the ConfigHolder's config and opens the game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartCanvas : MonoBehaviour
{
    public ConfigHolder configHolder;

    public void OnStartPressed()
    {
        foreach (var setting in GetComponentsInChildren<AbstractSettings>())
        {
            setting.Save();
            setting.Operate();
        }
        SceneManager.LoadScene(Constants.SCENE_GAME);
    }
}
