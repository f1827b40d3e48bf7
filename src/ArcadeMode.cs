/*
 * Keeps spawning random prefabs loaded from Resources at random points inside the rectangle marked
 * by four transforms. It spawns SpawnOnStart of them in Start, then one every RepeatRate seconds.
 * Each spawn aims to land at least MinDistance from the object tagged Player.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLibrary;
using System;

public class ArcadeMode : MonoBehaviour
{
    public List<string> PrefabPaths;
    public int RepeatRate;
    public int SpawnOnStart;

    public Transform Left;
    public Transform Right;
    public Transform Bottom;
    public Transform Top;

    public float MinDistance;

    GameObject player;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        for (int i = 0; i < SpawnOnStart; i++)
        {
            Spawn();
        }

        InvokeRepeating("Spawn", RepeatRate, RepeatRate);
    }

    void Spawn()
    {
        var prefab = (GameObject)Instantiate(Resources.Load(PrefabPaths.GetRandom()));

        var pos = prefab.transform.position;

        float x, y;

        x = UnityEngine.Random.Range(Left.position.x, Right.position.x);

        y = UnityEngine.Random.Range(Bottom.position.y, Top.position.y);

        // Converting from Vector2 sets z to 0, so the prefab's own z is dropped.
        pos = new Vector2(x, y);

        // Rolls again up to 100 times; if no point is far enough away, the last roll is used
        // anyway.
        for (int i = 0; Vector3.Distance(pos, player.transform.position) < MinDistance && i < 100; i++)
        {
            x = UnityEngine.Random.Range(Left.position.x, Right.position.x);

            y = UnityEngine.Random.Range(Bottom.position.y, Top.position.y);

            pos = new Vector2(x, y);
        }

        prefab.transform.position = pos;
    }

}
