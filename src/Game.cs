/*
 * Runs one round of the mosh pit. OnGenerateNewGame clears the alive list, AddPlayers spawns
 * players one per frame through the stage and then calls done, and StartGame starts the mosh and
 * begins periodic bottle throws. Each death callback removes that player, and once only one
 * registered player remains, the winner is shown and reported to the callbacks. OnRestartScene
 * restores the time scale and the saved SFX volume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Audio;

public class Game : MonoBehaviour 
{
	public AudioMixer _audioMixer;
	public List<PlayerConfig> _playerAlive;
    public static string advertisement = string.Empty;

	public Stage stage;
	public GameObject bottlePrefab;
	public GameUI _gameUI;

	bool gameStarted = false;
	float sfxVolume;

	int registeredPlayers;

	int deadPlayerCount;

	int thrownBottles = 0;

    IGameCallbacks _callbacks;

	Coroutine _notifyMin2PlayerRoutine;
	
	// Use this for initialization
	void Awake () 
	{
		// Saves the starting SFX mixer volume so OnRestartScene can restore it.
		_audioMixer.GetFloat(Constants.SfxGroupVolumeParameter, out sfxVolume);
	}

	// Update is called once per frame
	void Update ()
	{
		// Throws one bottle every 300 frames, about every five seconds at 60 frames per second, so
		// the rate follows the frame rate.
		if (gameStarted && Time.frameCount % 300 == 0)
			ThrowBottle ();
	}


	void NewGame()
	{
		_playerAlive = new List<PlayerConfig>();
		deadPlayerCount = 0;
	}

	internal void AddPlayers(string channelName, List<PlayerConfig> list, UnityAction done)
	{
		// Recorded up front, so the winner check in OnPlayerDied compares against the full roster
		// even while spawning is still running.
		registeredPlayers = list.Count;
		StartCoroutine( AddPlayersRoutine(channelName,list, done ) );
	}

	IEnumerator AddPlayersRoutine(string channelName, List<PlayerConfig> list, UnityAction done)
	{
		for( int i = 0; i < list.Count; i++ )
		{
			AddPlayer(i, channelName, list[i]);
			// Spreads spawning over frames, one player per frame.
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(0.1f);
		done.Invoke();
	}

	public void StartGame( Config config, IGameCallbacks callbacks )
	{
        _callbacks = callbacks;

        stage.StartMosh (config);
		gameStarted = true;
	}

	public void AddPlayer( int position, string channelName, PlayerConfig player)
	{
		stage.SpawnPlayer (position,player,channelName,OnPlayerDied);
		_playerAlive.Add (player);
	}

	public void ThrowBottle ()
	{
		// The check runs before the increment, so at most 501 bottles are thrown.
		if (thrownBottles > 500)
			return;
		// The start point is a random direction scaled to 5 units beyond the outer radius, then
		// set to stage height; with outerRadius 10 it lies up to 15 units out.
		Vector3 origin = Random.onUnitSphere;
		origin *= (stage.outerRadius + 5);
		origin.y = stage.height;

		// The target is a random point within 4 units of the centre in the horizontal plane, 2
		// units above stage height; the circle's y is moved to z first.
		Vector3 offset = Random.insideUnitCircle;
		offset *= 4;
		offset.z = offset.y;
		offset.y = stage.height + 2;

		Vector3 direction = offset - origin;

		GameObject bottle = Instantiate (bottlePrefab, origin, Quaternion.identity);
		// The force scales with the vector to the target, so farther throws get a stronger push.
		bottle.GetComponent<Rigidbody> ().AddForce (direction * 17);
		thrownBottles++;
	}

	public void OnGenerateNewGame()
	{
		Debug.Log("Generating new Game");
		NewGame();
	}

	void OnPlayerDied (Player player)
	{
		deadPlayerCount++;
		_playerAlive.Remove( player.config );
		// With 5 registered players, the winner is shown after the 4th death.
		if (registeredPlayers == deadPlayerCount + 1)
		{
			ShowWinner();
		}
	}

	void ShowWinner()
	{
		PlayerConfig winner = _playerAlive[0];
		
		if (_playerAlive.Count > 0)
		{
			_gameUI.SetMidText(winner.Name + " WINS!");
		}
		_callbacks.OnLastManStanding(winner);

		Player p = winner.playerGO.GetComponent<Player>();
		p.YouAreTheWinner();
	}

	public IEnumerator OnRestartScene(System.Action onDone)
	{
		yield return new WaitForSeconds(0.1f);
		
		yield return new WaitForSeconds(1);
		Time.timeScale = 1;
		
		_audioMixer.SetFloat(Constants.SfxGroupVolumeParameter,sfxVolume);

		if (onDone != null)
			onDone();
	}
}
