/*
 * The pit. SpawnPlayer puts a player from the prefab at a place on a ring inside the pit, and
 * StartMosh sets their health and from then on pushes every living player towards the centre
 * each frame, by its speed, so that they collide.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Stage : MonoBehaviour
{
    const int RingPlaces = 16;
    const float RingRadius = 4;

    public GameObject playerPrefab;
    public float outerRadius = 10;
    public float height = 1;

    private List<Player> players = new List<Player>();
    private bool moshing;

    public void SpawnPlayer(int position, PlayerConfig playerConfig, string channelName, Player.PlayerDiedDelegate onDied)
    {
        double angle = position * 2 * Math.PI / RingPlaces;
        var place = new Vector3(RingRadius * (float)Math.Cos(angle), height, RingRadius * (float)Math.Sin(angle));
        GameObject playerObject = Instantiate(playerPrefab, place, Quaternion.identity);
        playerConfig.playerGO = playerObject;
        Player player = playerObject.GetComponent<Player>();
        player.Init(playerConfig, channelName, onDied);
        players.Add(player);
    }

    public void StartMosh(Config config)
    {
        foreach (var player in players)
        {
            player.health = player.config.health * config.HealthMultiplier;
        }
        moshing = true;
    }

    void Update()
    {
        if (!moshing)
            return;
        var centre = new Vector3(0, height, 0);
        foreach (var player in players)
        {
            Rigidbody body = player.GetComponent<Rigidbody>();
            if (!player.isDead && body != null)
                body.AddForce((centre - player.transform.position).normalized * player.speed * body.mass);
        }
    }
}
