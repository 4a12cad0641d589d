/*
 * The core of a multi-stage boss. It starts its stages in order, hands each frame to the active
 * stage, and lets that stage filter incoming damage before it lands. A stage calls EndBossStage to
 * advance to the next one. When killed, the cockpit sinks slowly while a scheduled 22-second
 * explosion sequence plays, after which it returns to the pool.
 */
using System;
using Smooth.Slinq;
using UnityEngine;

public class Cockpit : TargetObject
{
    public BossStage[] BossStages;
    public GameObject Mesh;
    public ParticleSystem BigGlow;

    public GameObject SmallExplosion;
    public GameObject MediumExplosion;
    public GameObject LargeExplosion;
    public AudioClip ExplosionSound;
    public AudioClip BigExplosionSound;

    private int _currentBossStageIndex;
    private BossStage _currentBossStage;

    public override bool IsBoss
    {
        get { return true; }
    }

    /// <summary>
    /// Every stage gets this cockpit and the root transform before any stage starts.
    /// </summary>
    protected override void DoPoolInit()
    {
        foreach (var stage in BossStages)
        {
            stage.DoInit(this, _rootTransform);
        }

        _currentBossStage = BossStages[_currentBossStageIndex];
    }

    protected override void DoPoolResetAndStart()
    {
        _currentBossStage.DoStart();
        GameManager.instance.GameplayGUI.ShowBossHealth(health, health);
    }

    protected override void DoUpdate()
    {
        if (_destroyed)
        {
            // The wreck sinks 0.25 units per second, about 5.5 units over the 22-second death
            // sequence.
            _rootTransform.position += Vector3.down * Time.deltaTime * 0.25f;
        }
        else if (_currentBossStage != null)
        {
            _currentBossStage.DoUpdate();
        }

        // The same sine drives x and y, so the mesh sways along a diagonal while facing toward the
        // camera side.
        var lookPos = new Vector3(Mathf.Sin(Time.time) * 3f, Mathf.Sin(Time.time) * 3f, -50f);
        Mesh.transform.LookAt(lookPos);
    }

    public void EndBossStage()
    {
        _currentBossStage.enabled = false;
        // After the last stage, the index stays put and the disabled last stage remains current.
        if (_currentBossStageIndex < BossStages.Length - 1)
        {
            _currentBossStageIndex += 1;
            _currentBossStage = BossStages[_currentBossStageIndex];
            _currentBossStage.DoStart();
        }
    }

    protected override void BeforeTakeDamage(ref float damage, Vector3 point)
    {
        // The active stage can zero the damage, for example while its shield is up.
        _currentBossStage.BeforeTakeDamage(ref damage, point);
    }

    protected override void OnTakeDamage(float damage, Vector3 point)
    {
        GameManager.instance.GameplayGUI.UpdateBossHealth(health);
    }

    public override void OnKill(bool playerKill)
    {
        // Clearing the stage stops DoUpdate from delegating during the death sequence.
        _currentBossStage = null;
        Invoke("DoSmallExplosion", 0.1f);
        Invoke("DoSmallExplosion", 0.4f);

        Invoke("DoMediumExplosion", 1f);
        Invoke("DoMediumExplosion", 1.4f);
        Invoke("DoMediumExplosion", 2f);

        Invoke("DoSmallExplosion", 5.1f);
        Invoke("DoSmallExplosion", 5.4f);

        Invoke("DoMediumExplosion", 7f);
        Invoke("DoMediumExplosion", 8.4f);
        Invoke("DoMediumExplosion", 10f);
        Invoke("DoMediumExplosion", 12f);
        Invoke("DoMediumExplosion", 14f);
        Invoke("DoMediumExplosion", 15f);
        Invoke("DoSmallExplosion", 16f);
        Invoke("DoSmallExplosion", 17f);

        Invoke("DoMediumExplosion", 17.5f);
        Invoke("DoLargeExplosion1", 19f);
        Invoke("DoLargeExplosion2", 19.5f);
        Invoke("DoFinalExplosion", 22f);
    }

    public Launcher GetLauncher()
    {
        return _launcher;
    }

    private void DoSmallExplosion()
    {
        var pos = transform.position  + new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-3f, 3f), -7f);
        AudioUtil.PlayClipAtPoint(ExplosionSound, Camera.main.transform.position, 1f);

        ObjectPool.NewObject(SmallExplosion, pos, Quaternion.identity);
    }

    private void DoMediumExplosion()
    {
        var pos =  transform.position + new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(-3f, 3f), -7f);
        AudioUtil.PlayClipAtPoint(ExplosionSound, Camera.main.transform.position, 1f);

        ObjectPool.NewObject(MediumExplosion, pos, Quaternion.identity);
    }

    private void DoLargeExplosion1()
    {
        var pos = transform.position + new Vector3(-2f, -2f, -7f);
        AudioUtil.PlayClipAtPoint(BigExplosionSound, Camera.main.transform.position, 1f);

        ObjectPool.NewObject(LargeExplosion, pos, Quaternion.identity);
    }

    private void DoLargeExplosion2()
    {
        var pos = transform.position + new Vector3(2f, 1f, -7f);
        AudioUtil.PlayClipAtPoint(BigExplosionSound, Camera.main.transform.position, 1f);

        ObjectPool.NewObject(LargeExplosion, pos, Quaternion.identity);
    }

    /// <summary>
    /// Runs at 22 seconds, after both large explosions.
    /// </summary>
    private void DoFinalExplosion()
    {
        SendBackToPool();
    }
}
