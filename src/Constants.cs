/*
 * Shared scene names and path, audio mixer parameter names, the winner placeholder for custom
 * commands, and restart delay, registration time, test participant count and the most players
 * in one tournament group.
 */
using UnityEngine;

public class Constants : MonoBehaviour
{
	public const string SCENE_PATH = "Assets/_Game/Scenes/";
	public const string SCENE_MENU = "_Start";
	public const string SCENE_GAME = "_Game";
	
	public const string SfxGroupVolumeParameter = "SfxVolume";
	public const string MusicGroupVolumeParameter= "MusicVolume";
	public const string CustomCommandWinnerPlaceHolder = "{winner}";
	
	public const int GAME_RESTART_DELAY = 10;
	public const int REGISTRATION_TIME = 30;
	public const int TEST_PARTICIPANTS_NUMBER = 25;
	public const int MAX_GROUP_SIZE = 10;

}
