/*
 * Tests the combat components (health, damage, death and collision triggers, bullet pools,
 * shooting patterns, spawners) inside an engine host that every test resets before building its
 * scene. The helpers create GameObjects, add components and set their fields through init
 * callbacks, and register prefabs by path so that code loading by path can find them. Each test
 * wires components together, then steps the host by frames or by seconds and reads the outcome
 * from component state, recorded event values or a Witness flag. Many tests end by asserting that
 * EngineHost.Errors is empty, so any error logged along the way fails them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Actions;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>
    /// The init callback runs right after AddComponent and before the component is returned;
    /// objects that need fields set before they wake are created inactive and activated afterwards,
    /// as Life, Prefab and the tests do.
    /// </summary>
    private static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        var c = go.AddComponent<T>();
        init?.Invoke(c);
        return c;
    }

    private static List<ActionBase> Acts(params ActionBase[] actions) => actions.ToList();

    /// <summary>
    /// The object starts at (x, y, 0); passing active false keeps its components from enabling
    /// until the caller has finished wiring them.
    /// </summary>
    private static GameObject At(string name, float x, float y, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The template is built while inactive, so its components do not enable during build, and is
    /// registered under path; the final SetActive chooses whether copies start active (Drone) or
    /// inactive (pooled bullets).
    /// </summary>
    private static void Prefab(string path, bool active, Action<GameObject> build)
    {
        var go = At(path, 0, 0, false);
        build(go);
        EngineHost.RegisterPrefab(path, go);
        go.SetActive(active);
    }

    /// <summary>A bullet: a body and an "OnActivate" child that pushes it by (1, 0) and disables it after 5 s.</summary>
    private static void Bullet(GameObject go)
    {
        var body = Add<Rigidbody2D>(go, b => b.gravityScale = 0);
        var child = new GameObject("OnActivate");
        child.transform.SetParent(go.transform);
        var force = Add<AddForce>(child, f => { f.Rigidbody2D = body; f.Force = new Vector2(1, 0); f.ForceMode2D = ForceMode2D.Impulse; });
        var disable = Add<DisableGameObject>(child, d => d.GameObjectToDisable = go);
        var invoke = Add<InvokeActionsBase>(child, i => { i.InSeconds = 5; i.ActionsToInvoke = Acts(disable); });
        Add<OnEnabled>(child, t => t.ActionsToExecute = Acts(force, invoke));
    }

    /// <summary>
    /// A gravity-free dynamic body with a circle collider on the given layer at (x, 0); moving it
    /// into another collider and stepping the host produces the physics contacts the collision
    /// tests rely on.
    /// </summary>
    private static GameObject Body(string name, int layer, float x)
    {
        var go = At(name, x, 0);
        go.layer = layer;
        Add<Rigidbody2D>(go, b => b.gravityScale = 0);
        Add<CircleCollider2D>(go);
        return go;
    }

    /// <summary>An action whose effect a test can see: it sets a PlayerDetected flag (Stop clears it).</summary>
    private static SetPlayerDetected Witness(GameObject go) => Add<SetPlayerDetected>(go, s => { s.PlayerDetected = Add<PlayerDetected>(go); s.Value = true; });

    private static bool Seen(SetPlayerDetected witness) => witness.PlayerDetected.Detected;

    /// <summary>
    /// Health is added while the object is inactive, so MaxLife is already set when it enables;
    /// tests then treat CurrentLife as starting at max, for example 3 becoming 2 after one hit of
    /// 1.
    /// </summary>
    private static Health Life(GameObject go, float max)
    {
        go.SetActive(false);
        var health = Add<Health>(go, h => h.MaxLife = max);
        go.SetActive(true);
        return health;
    }

    [Fact]
    public void DamageLowersHealthWithEventsUnlessInvincible()
    {
        EngineHost.Reset();
        var body = At("Body", 0, 0, false);
        // The Player-tagged parent is how DealDamageToPlayer, which gets no Health reference,
        // reaches this body's Health.
        body.transform.SetParent(new GameObject("Player") { tag = "Player" }.transform);
        var health = Add<Health>(body, h => h.MaxLife = 10);
        var heard = new List<float>();
        // The listener is attached before activation, so the first value heard is the initial 10
        // raised on enable.
        health.HealthChanged += heard.Add;
        body.SetActive(true);
        var damage = Add<DealDamage>(body, d => { d.Health = health; d.Amount = 3; });
        var toPlayer = Add<DealDamageToPlayer>(new GameObject("Hazard"), d => d.Amount = 2);

        damage.ExecuteAction();
        toPlayer.ExecuteAction();
        health.Invincible = true;
        damage.ExecuteAction();
        toPlayer.ExecuteAction();

        // 10 on enable, 7 after 3 damage, 5 after 2 damage to the player; the two calls made while
        // invincible add no entry.
        Assert.Equal(new[] { 10f, 7f, 5f }, heard);
    }

    [Fact]
    public void DyingRunsItsActionsAtZeroAfterRaisingPlayerDied()
    {
        EngineHost.Reset();
        var player = new GameObject("Player");
        var health = Life(player, 2);
        var witness = Witness(player);
        // Healt is the field name as declared on Dying. IsPlayerTrigger set to true is what the
        // test ties to PlayerDied being raised.
        Add<Dying>(player, d => { d.Healt = health; d.IsPlayerTrigger = true; d.ActionsToExecute = Acts(witness); });
        // One step lets Dying start and subscribe before the health changes.
        EngineHost.Step();
        bool? seenWhenDied = null;
        // This captures the witness flag at the moment PlayerDied is raised; false there together
        // with true afterwards shows the actions run after the event.
        Action died = () => seenWhenDied = Seen(witness);
        GameEvents.Instance.PlayerDied += died;

        health.CurrentLife = 1;
        Assert.False(Seen(witness));
        health.CurrentLife = 0;
        GameEvents.Instance.PlayerDied -= died;

        Assert.False(seenWhenDied);
        Assert.True(Seen(witness));
    }

    [Fact]
    public void AreAllDeadTriggerFiresOnceWhenEveryHealthIsDown()
    {
        EngineHost.Reset();
        var first = Life(new GameObject("A"), 3);
        var second = Life(new GameObject("B"), 3);
        var gate = At("Gate", 0, 0, false);
        var witness = Witness(gate);
        Add<AreAllDeadTrigger>(gate, t => { t.Healths = new List<Health> { first, second }; t.ActionsToExecute = Acts(witness); });
        gate.SetActive(true);

        first.CurrentLife = 0;
        Assert.False(Seen(witness));
        // A negative value counts as down just like zero, so this second health completes the set.
        second.CurrentLife = -1;
        Assert.True(Seen(witness));
        // The flag is cleared by hand so that a second firing would show; dropping the first
        // health further must not fire again.
        witness.PlayerDetected.Detected = false;
        first.CurrentLife = -2;

        Assert.False(Seen(witness));
    }

    [Fact]
    public void KillWhenInDistanceKillsOnlyTheLivePlayerInside()
    {
        EngineHost.Reset();
        var health = Life(new GameObject("Player") { tag = "Player" }, 3);
        var changes = 0;
        health.HealthChanged += _ => changes++;
        var hole = At("Hole", 5, 0);
        var kill = Add<KillWhenInDistance>(hole, k => { k.Distance = 3; k.TransformToKeepDistance = hole.transform; });

        // The hole at x 5 is 5 units from the player at the origin, beyond Distance 3, so nothing
        // happens; at x 2 the player is within range.
        kill.ExecuteAction();
        Assert.Equal(0, changes);
        hole.transform.position = new Vector3(2, 0, 0);
        kill.ExecuteAction();
        // The second call finds the player already at 0 and raises no further change, which keeps
        // the count at 1.
        kill.ExecuteAction();

        Assert.Equal(0, health.CurrentLife);
        Assert.Equal(1, changes);
    }

    [Fact]
    public void SetInvincibleShieldsTheTaggedParentsHealthForItsTime()
    {
        EngineHost.Reset();
        var body = new GameObject("Body");
        body.transform.SetParent(new GameObject("Player") { tag = "Player" }.transform);
        var health = Life(body, 3);
        var timed = Add<SetInvincible>(new GameObject("Shield"), s => { s.ParentGameObjectTag = "Player"; s.StopInSeconds = 1; });
        // One step lets the components start before the timed action runs.
        EngineHost.Step();

        timed.ExecuteAction();
        // While invincible, the set is ignored and life stays at 3; once 1.05 s has passed, just
        // over StopInSeconds, the same set takes effect.
        health.CurrentLife = 1;
        Assert.Equal(3, health.CurrentLife);
        EngineHost.StepSeconds(1.05f);
        health.CurrentLife = 1;

        Assert.Equal(1, health.CurrentLife);
    }

    [Fact]
    public void GameEventsReachTheirTriggers()
    {
        EngineHost.Reset();
        var go = At("Counter", 0, 0, false);
        var witness = Witness(go);
        Add<OnEnemyKilled>(go, t => t.ActionsToExecute = Acts(witness));
        // With StopActions, the level-finished trigger stops the witness, which clears the flag
        // the enemy-killed trigger set.
        Add<LevelFinishedTrigger>(go, t => { t.TriggerExecutionType = TriggerExecutionType.StopActions; t.ActionsToExecute = Acts(witness); });
        var invoker = Add<KillEnemyEventInvoker>(go);
        go.SetActive(true);
        EngineHost.Step();

        invoker.ExecuteAction();
        Assert.True(Seen(witness));
        GameEvents.Instance.InvokeLevelFinished();
        Assert.False(Seen(witness));
        // After the object is destroyed, raising the enemy-killed event again must log no error,
        // so the triggers must no longer react to it.
        UnityEngine.Object.DestroyImmediate(go);
        GameEvents.Instance.InvokeEnemyKilled();

        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CollisionTriggersReactToTheMaskedLayerOnTriggerAndSolidContacts()
    {
        EngineHost.Reset();
        // The player on layer 8 starts at x 9, clear of the zone at the origin and of the spikes
        // at x 20.
        var player = Body("Player", 8, 9);
        player.tag = "Player";
        var health = Life(player, 3);
        var zone = At("Zone", 0, 0, false);
        Add<BoxCollider2D>(zone, c => c.isTrigger = true);
        var inZone = Witness(zone);
        Add<OnCollision>(zone, t => { t.LayerMask = 1 << 8; t.ActionsToExecute = Acts(inZone); });
        Add<OnCollisionExit>(zone, t => { t.LayerMask = 1 << 8; t.TriggerExecutionType = TriggerExecutionType.StopActions; t.ActionsToExecute = Acts(inZone); });
        zone.SetActive(true);
        var spikes = At("Spikes", 20, 0, false);
        Add<BoxCollider2D>(spikes);
        var hurt = Add<DealDamageToPlayer>(spikes, d => d.Amount = 1);
        var left = Witness(spikes);
        Add<OnCollision>(spikes, t => { t.LayerMask = 1 << 8; t.ActionsToExecute = Acts(hurt); });
        Add<OnCollisionExit>(spikes, t => { t.LayerMask = 1 << 8; t.ActionsToExecute = Acts(left); });
        spikes.SetActive(true);

        // The enemy on layer 9 overlaps the zone, but the mask 1 << 8 excludes it, so the zone
        // witness stays unset.
        Body("Enemy", 9, 0);
        // Each move is followed by two steps so the physics contact is registered before the
        // assertions.
        EngineHost.Step(2);
        Assert.False(Seen(inZone));
        player.transform.position = Vector3.zero;
        EngineHost.Step(2);
        Assert.True(Seen(inZone));
        player.transform.position = new Vector3(20, 0, 0);
        // Moving to x 20 leaves the trigger zone, so the StopActions exit clears its flag, and
        // lands on the solid spikes, so one damage takes life from 3 to 2; the spikes' exit
        // witness stays unset while they are still touching.
        EngineHost.Step(2);
        Assert.False(Seen(inZone));
        Assert.Equal(2, health.CurrentLife);
        Assert.False(Seen(left));
        player.transform.position = Vector3.zero;
        EngineHost.Step(2);

        Assert.True(Seen(left));
    }

    [Fact]
    public void ProjectileHitShowsAnEffectFollowingItUntilItsTimeButIgnoresOwnBullets()
    {
        EngineHost.Reset();
        // The shield is a trigger for layer 10; its child Gun pools ownBullet, so a hit from that
        // bullet must not show the effect.
        var shield = At("Shield", 0, 0, false);
        Add<BoxCollider2D>(shield, c => c.isTrigger = true);
        var effect = At("Effect", 0, 0, false);
        Add<FollowTarget>(effect);
        var ownBullet = Body("OwnBullet", 10, 5);
        var gun = new GameObject("Gun");
        gun.transform.SetParent(shield.transform);
        Add<BulletPooler>(gun, p => p.PooledObjects = new List<GameObject> { ownBullet });
        Add<EnableProjectileOnCollision>(shield, h => { h.LayerMask = 1 << 10; h.Effects = new List<GameObject> { effect }; h.TimeUntilDisable = 1; h.Root = shield; });
        shield.SetActive(true);

        ownBullet.transform.position = Vector3.zero;
        EngineHost.Step(2);
        Assert.False(effect.activeSelf);
        // A foreign bullet on layer 10 moving at (1, 0) inside the shield turns the effect on
        // within the twelve steps.
        var bullet = Body("Bullet", 10, 0);
        bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(1, 0);
        EngineHost.Step(12);
        Assert.True(effect.activeSelf);
        // A second hit while the effect is shown must not retarget it: the effect stays on the
        // first bullet, which has moved past x 0.1.
        Body("Second", 10, 0);
        EngineHost.Step(2);
        Assert.Equal(bullet.transform.position, effect.transform.position);
        Assert.True(bullet.transform.position.x > 0.1f);
        // After TimeUntilDisable of 1 s, the effect is switched off.
        EngineHost.StepSeconds(1);

        Assert.False(effect.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BulletPoolerPrebuildsWithOverridesFiresWithSoundAndGrows()
    {
        EngineHost.Reset();
        // The bullet prefab is registered inactive, so pooled copies wait disabled until fired.
        Prefab("Bullet", false, Bullet);
        var gun = At("Gun", 2, 3, false);
        var sound = Add<PlayAudioClip>(gun, a => { a.AudioSource = Add<AudioSource>(gun); a.PlayAudioSource = true; });
        var pooler = Add<BulletPooler>(gun, p =>
        {
            p.PrefabPath = "Bullet";
            p.AmountOfPrefabs = 2;
            p.PooledObjects = new List<GameObject>();
            p.BulletLifetime = 0.5f;
            p.ForceMultiplier = 2;
            p.SetPosition = p.OverwriteScale = true;
            p.Scale = new Vector3(2, 2, 1);
            p.Sound = sound;
        });
        gun.SetActive(true);
        EngineHost.Step();
        // One step after activation, the pool holds AmountOfPrefabs (2) copies, all inactive.
        Assert.Equal(2, pooler.PooledObjects.Count(b => !b.activeSelf));

        pooler.ExecuteAction();
        var bullet = pooler.PooledObjects[0];
        // SetPosition and OverwriteScale place the fired bullet at the gun and give it the
        // pooler's Scale.
        Assert.True(bullet.activeSelf && bullet.transform.position == gun.transform.position && bullet.transform.localScale == pooler.Scale);
        Assert.True(sound.AudioSource.isPlaying);
        pooler.ExecuteAction();
        pooler.ExecuteAction();
        // The third shot, with both copies out, grows the pool to 3.
        Assert.Equal(3, pooler.PooledObjects.Count);
        // The expected (2, 0) is the prefab's impulse of (1, 0) scaled by ForceMultiplier 2 on a
        // body with the default mass of 1.
        Assert.Equal(new Vector2(2, 0), pooler.PooledObjects[2].GetComponent<Rigidbody2D>().velocity);
        // After 0.6 s, longer than BulletLifetime 0.5, every bullet is disabled, well before the
        // prefab's own 5 s disable.
        EngineHost.StepSeconds(0.6f);

        Assert.All(pooler.PooledObjects, b => Assert.False(b.activeSelf));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>A started ShootAll over guns whose bullets are blank prefabs; Shots tells how many each gun has out.</summary>
    private static List<BulletPooler> Turret(int guns, Action<ShootAll> setup)
    {
        var turret = At("Turret", 0, 0, false);
        var poolers = Enumerable.Range(0, guns).Select(i =>
        {
            var gun = new GameObject("Gun" + i);
            gun.transform.SetParent(turret.transform);
            return Add<BulletPooler>(gun, p => { p.PrefabPath = "Bullet"; p.PooledObjects = new List<GameObject>(); });
        }).ToList();
        Add<ShootAll>(turret, s => { s.Patterns = new List<ShootAllPatternChanger>(); setup(s); });
        turret.SetActive(true);
        EngineHost.Step();
        return poolers;
    }

    /// <summary>
    /// Active bullets per gun in child order, for example "2,1,2" for three guns.
    /// </summary>
    private static string Shots(List<BulletPooler> poolers) => string.Join(",", poolers.Select(p => p.PooledObjects.Count(b => b.activeSelf)));

    [Fact]
    public void ShootAllFiresAllAtOnceUntilAPatternSwitchesToRepeatedPairsFromBothSides()
    {
        EngineHost.Reset();
        ShootAll shoot = null;
        var poolers = Turret(3, s =>
        {
            shoot = s;
            s.Patterns.Add(new ShootAllPatternChanger { OnExecutionCount = 1, Delay = 0.1f, BothSides = true, Repeating = true });
        });
        // The first firing shoots every gun at once.
        Assert.Equal("1,1,1", Shots(poolers));

        // The pattern with OnExecutionCount 1 takes over at this trigger: the two outer guns fire
        // together first, the middle one 0.1 s later, and with Repeating set the outer pair fires
        // again after another 0.1 s.
        shoot.ExecuteAction();
        EngineHost.Step();
        Assert.Equal("2,1,2", Shots(poolers));
        EngineHost.StepSeconds(0.1f);
        Assert.Equal("2,2,2", Shots(poolers));
        EngineHost.StepSeconds(0.1f);

        Assert.Equal("3,2,3", Shots(poolers));
    }

    [Fact]
    public void ShootAllWithDelayFiresInTurnAndATriggerDuringARunQueuesOneMorePass()
    {
        EngineHost.Reset();
        ShootAll shoot = null;
        var poolers = Turret(2, s => { shoot = s; s.Delay = 0.1f; });
        // With Delay 0.1, the first firing has only reached gun 0.
        Assert.Equal("1,0", Shots(poolers));

        // The trigger arrives during the run; the counts that follow show one extra pass, adding
        // one shot per gun in order, and after 0.5 s nothing beyond "2,2".
        shoot.ExecuteAction();
        EngineHost.Step();
        Assert.Equal("1,1", Shots(poolers));
        EngineHost.StepSeconds(0.1f);
        Assert.Equal("2,1", Shots(poolers));
        EngineHost.StepSeconds(0.5f);

        Assert.Equal("2,2", Shots(poolers));
    }

    [Fact]
    public void ShootActionBaseBoostsAPooledProjectileFromItsPositionAndReusesIt()
    {
        EngineHost.Reset();
        Prefab("Projectile", false, go =>
        {
            var body = Add<Rigidbody2D>(go, b => b.gravityScale = 0);
            var axis = Add<Axis>(go, a => { a.XAxisName = "Horizontal"; a.YAxisName = "Vertical"; });
            Add<Boost>(go, b => { b.Rigidbody2D = body; b.Axis = axis; b.ForceMultiplicator = 1; b.DragSpeedCurve = AnimationCurve.Linear(0, 0, 1, 1); });
        });
        // The shooter stands at (1, 2); its projectile is taken from a pool of Projectile prefabs.
        var shoot = Add<ShootActionBase>(At("Enemy", 1, 2), s => { s.PrefabName = "Projectile"; s.Direction = Vector3.right; });

        shoot.ExecuteAction();
        var projectile = UnityEngine.Object.FindObjectsOfType<Boost>().Single().gameObject;
        Assert.Equal(shoot.transform.position, projectile.transform.position);
        EngineHost.Step();
        Assert.True(projectile.GetComponent<Rigidbody2D>().velocity.x > 0);
        // Disabling the projectile frees it, so the next shot reuses it and no second Boost
        // appears.
        projectile.SetActive(false);
        shoot.ExecuteAction();

        Assert.Same(projectile, UnityEngine.Object.FindObjectsOfType<Boost>().Single().gameObject);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ShooterSpawnerSpawnsAShooterWithItsOverridesAndSpawnsBullets()
    {
        EngineHost.Reset();
        Prefab("Bullet", false, Bullet);
        // The prefab's own values (path Other, 1 copy, a shot every 5 s) are what the spawner's
        // fields must override.
        Prefab("Prefabs/Shooter/Shooter", true, go =>
        {
            var gun = Add<BulletPooler>(go, p => { p.PrefabPath = "Other"; p.AmountOfPrefabs = 1; p.PooledObjects = new List<GameObject>(); });
            Add<InvokeActionBase>(go, i => { i.ActionBaseToInvoke = gun; i.AdditionalActionsToInvoke = Acts(); i.Repeating = true; i.InSeconds = i.RepeatRate = 5; });
        });
        var spawner = Add<ShooterSpawner>(At("Enemy", 3, 4), s =>
        {
            s.FireRate = 0.5f;
            s.StartShootDelay = 0.2f;
            s.ForceMultiplier = s.AmountOfPrefabs = 2;
            s.ProjectilePath = "Bullet";
        });

        spawner.ExecuteAction();
        // The spawned shooter becomes the spawner's first child, placed at the spawner's position.
        var shooter = spawner.transform.GetChild(0).gameObject;
        var pooler = shooter.GetComponent<BulletPooler>();
        Func<int> shots = () => pooler.PooledObjects.Count(b => b.activeSelf);
        Assert.Equal(spawner.transform.position, shooter.transform.position);
        EngineHost.Step();
        // After one step, the pool holds the overriding AmountOfPrefabs of 2.
        Assert.Equal(2, pooler.PooledObjects.Count);
        spawner.SpawnBullet();
        Assert.Equal(new Vector2(2, 0), pooler.PooledObjects[0].GetComponent<Rigidbody2D>().velocity);
        ((ActionBase)shooter.GetComponent<InvokeActionBase>()).ExecuteAction();
        // 0.25 s is past StartShootDelay 0.2, so a second bullet is out; another 0.5 s, the
        // FireRate, brings a third.
        EngineHost.StepSeconds(0.25f);
        Assert.Equal(2, shots());
        EngineHost.StepSeconds(0.5f);

        Assert.Equal(3, shots());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SetPooledObjectToActivePlacesFreeInstancesAndFailsWhenAllAreOut()
    {
        EngineHost.Reset();
        var spawner = At("Spawner", 1, 1, false);
        var set = Add<SetPooledObjectToActive>(spawner, s => { s.PrefabPath = "Coin"; s.AmountOfPrefabs = 2; s.PooledObjects = new List<GameObject>(); s.SetPosition = true; });
        spawner.SetActive(true);
        Assert.Equal(2, set.PooledObjects.Count(o => !o.activeSelf));

        // Two free copies give two successes; the third call finds all out, returns false and, as
        // the next assertion shows, adds no new copy.
        Assert.Equal(new[] { true, true, false }, new[] { set.ExecuteAction(), set.ExecuteAction(), set.ExecuteAction() });
        Assert.Equal(2, set.PooledObjects.Count);
        Assert.All(set.PooledObjects, o => Assert.True(o.activeSelf && o.transform.position == spawner.transform.position));
    }

    [Fact]
    public void ArcadeModeSpawnsRandomPrefabsInTheBoxAwayFromThePlayerAndRepeats()
    {
        EngineHost.Reset();
        // The prefab is registered active with the Enemy tag, so spawned copies can be counted by
        // tag.
        Prefab("Enemies/Drone", true, go => go.tag = "Enemy");
        new GameObject("Player") { tag = "Player" };
        var arcade = At("Arcade", 0, 0, false);
        Add<ArcadeMode>(arcade, m =>
        {
            m.PrefabPaths = new List<string> { "Enemies/Drone" };
            m.SpawnOnStart = 3;
            m.RepeatRate = 1;
            // Spawns must fall inside the box from (-4, -4) to (4, 4) and at least 3 units from
            // the Player-tagged object at the origin.
            m.MinDistance = 3;
            m.Left = m.Bottom = At("LowerLeft", -4, -4).transform;
            m.Right = m.Top = At("UpperRight", 4, 4).transform;
        });
        arcade.SetActive(true);

        EngineHost.Step();
        var enemies = GameObject.FindGameObjectsWithTag("Enemy");
        Assert.Equal(3, enemies.Length);
        Assert.All(enemies.Select(e => e.transform.position), p => Assert.True(Math.Abs(p.x) <= 4 && Math.Abs(p.y) <= 4 && p.magnitude >= 3));
        // After RepeatRate 1 s, one more enemy is spawned: 3 becomes 4.
        EngineHost.StepSeconds(1);

        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Enemy").Length);
    }
}
