/*
 * Spawns one obstacle at the PlayerSpawnPosition marker that is a direct child of this object and
 * parents it there. Executing refreshes the configuration's candidate list, takes its Obstacle and
 * instantiates it, destroying the previous obstacle first when asked.
 */
using System.Linq;
using UnityEngine;

public class ObstacleSpawner : ActionBase
{
    public ObstaclesConfiguration ObstaclesConfiguration;
    public GameObject CurrentObstacle;

    protected override bool Execute()
    {
        Execute(true);

        return true;
    }

    public void Execute(bool destroyObstacle)
    {
        if (destroyObstacle)
        {
            DestroyCurrentObstacle();
        }

        IntantiateObstacle();
    }

    public void IntantiateObstacle()
    {
        // ExecuteAction must run first, since it rebuilds the candidate list Obstacle picks from
        // when no ObstaclePath is set.
        ObstaclesConfiguration.ExecuteAction();
        var obstacle = ObstaclesConfiguration.Obstacle;

        // With no obstacle chosen nothing is spawned.
        if (obstacle  == null)
        {
            return;
        }

        var obstacleGameObject = obstacle.Instantiate();
        SetPosition(obstacleGameObject);
    }

    public void SetPosition(GameObject obstacle)
    {
        var position = GameObject.FindGameObjectsWithTag("PlayerSpawnPosition").FirstOrDefault(
            x =>
                ReferenceEquals(x.transform.parent.gameObject, this.gameObject))
                              .transform.position;

        obstacle.transform.position = position;
        obstacle.SetParent(this.gameObject);

        this.CurrentObstacle = obstacle;
    }

    public void DestroyCurrentObstacle()
    {
        if (this.CurrentObstacle != null)
        {
            this.CurrentObstacle.DestroyEverywhere();
        }
    }
}
