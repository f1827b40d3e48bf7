/*
 * Checks that an OnAwake trigger runs its damage action when its object is activated.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BuildTests
{
    [Fact]
    public void OnAwakeTriggerDealsDamageWhenTheSceneObjectIsActivated()
    {
        EngineHost.Reset();
        var enemy = new GameObject("Enemy");
        enemy.SetActive(false);
        var health = enemy.AddComponent<Health>();
        health.MaxLife = 10;
        var damage = enemy.AddComponent<DealDamage>();
        damage.Amount = 3;
        damage.Health = health;
        var trigger = enemy.AddComponent<OnAwake>();
        trigger.ActionsToExecute = new List<ActionBase> { damage };

        enemy.SetActive(true);

        // 10 life minus the single 3-point hit.
        Assert.Equal(7, health.CurrentLife);
    }
}
