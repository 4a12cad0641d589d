/*
 * First boss stage, built around a shield powered by reactors and a sweeping death ray. On a
 * randomised timer it picks a live reactor and tells it to charge. FireDeathRay then sweeps a beam
 * from left to right and hits each building once as the beam crosses it. The force field zeroes
 * incoming damage unless a reactor loss has opened a downtime window. The stage ends two seconds
 * after the last reactor is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Smooth.Slinq;
using UnityEngine;

public class BossStage1 : BossStage
{
    public float ChargeInterval;
    public float ChargeTime;
    public float ReactorDowntime;
    public float ForceFieldDowntime;

    public float DeathRayDamage;
    public GameObject DeathRayExplosion;
    public AudioClip DeathRayExplosionSound;
    public LineRenderer DeathRay;
    public ParticleSystem DeathRayGlow;
    public AudioClip DisableSound;
    public ParticleSystem DamageElectro;
    public AudioClip ShutDownSound;

    public GameObject ForceField;

    /// <summary>
    /// Filled only through RegisterReactor, so it stays null until a reactor registers.
    /// </summary>
    private List<Reactor> _reactors;
    private bool _reactorsAlive = true;
    private bool _chargePossible;
    private Targetable[] _buildings;
    private int _currentBldIndex;
    private float _timeToNextCharge;

    private bool _firing;
    private Vector3 _fireRayPosition;
    private Reactor _fireReactor;
    private float _forcefieldTime;
    private Color _forcefieldColor = Color.white;
    private float _forceFieldDowntimeLeft;
    /// <summary>
    /// Hover point the boss glides to at 2 units per second. Its y is scaled once in DoStart by the
    /// camera height ratio.
    /// </summary>
    private Vector3 _moveToHere = new Vector3(0, 24f, 0);

    public override void DoStart()
    {
        DeathRay.renderer.enabled = false;
        _moveToHere.y *= CameraResizer.HeightRatio;
        // Buildings sorted by x. This lets the sweeping ray advance one index at a time instead of
        // searching every frame.
        _buildings = GameManager.instance.LevelManager.buildings.Slinq()
            .OrderBy(b => b.transform.position.x)
            .ToList().ToArray();

        _timeToNextCharge = ChargeInterval;
        ForceField.SetActive(false);
    }

    public override void DoUpdate()
    {
        // Stops moving once within 0.1 units (squared distance 0.01) of the hover point.
        if ((_moveToHere - _rootTransform.position).sqrMagnitude > 0.01f)
        {
            _rootTransform.position = Vector3.MoveTowards(_rootTransform.position, _moveToHere, 2f * Time.deltaTime);
        }

        _timeToNextCharge -= Time.deltaTime;
        if (_timeToNextCharge <= 0f)
        {
            var reactors = _reactors.Slinq().Where(r => !r.Destroyed).ToList();

            if (reactors.Count > 0)
            {
                reactors[UnityEngine.Random.Range(0, reactors.Count)].StartCharging(ChargeTime);
                _chargePossible = true;
                // The glow appears one second later, but only if no reactor was destroyed in
                // between, because that clears _chargePossible.
                Invoke("StartDeathRayGlow", 1f);
            }

            // The next charge comes after a random 50% to 150% of ChargeInterval. For example, an
            // interval of 10 gives 5 to 15 seconds.
            _timeToNextCharge = ChargeInterval * UnityEngine.Random.Range(0.5f, 1.5f);
        }

        if (_forcefieldTime > 0f)
        {
            // The tint fades from full colour to black as _forcefieldTime runs out. Lerp clamps
            // its input, so a value of 1 holds full colour for the first half second and 0.5
            // starts the fade at once.
            ForceField.renderer.material.SetColor("_TintColor",
                Color.Lerp(Color.black, _forcefieldColor, _forcefieldTime * 2));
            _forcefieldTime -= Time.deltaTime;
            if (_forcefieldTime <= 0f)
                ForceField.SetActive(false);
        }

        // Downtime only counts down while a reactor survives. Once all are gone, any downtime left
        // stays frozen and the shield does not return by itself.
        if (_forceFieldDowntimeLeft > 0f && _reactorsAlive)
        {
            _forceFieldDowntimeLeft -= Time.deltaTime;
            if (_forceFieldDowntimeLeft <= 0f)
            {
                ForceField.SetActive(true);
                _forcefieldTime = 1f;
                _forcefieldColor = Color.white;
            }
        }

        if (_firing)
        {
            // The ray runs from x = -30 to just past 30 at 70 units per second, which takes about
            // 0.86 seconds.
            if (_fireRayPosition.x <= 30f)
            {
                _fireRayPosition += new Vector3(70f, 0f, 0f) * Time.deltaTime;
                DeathRay.SetPosition(1, _fireRayPosition);

                // Skips buildings that were destroyed after the sort, since Unity objects compare
                // equal to null once destroyed.
                while (_currentBldIndex < _buildings.Length && _buildings[_currentBldIndex] == null)
                    _currentBldIndex += 1;

                if (_currentBldIndex < _buildings.Length)
                {
                    // Each building is hit once, when the ray's x first reaches the building's x.
                    if (_fireRayPosition.x >= _buildings[_currentBldIndex].transform.position.x)
                    {
                        var pos = _buildings[_currentBldIndex].transform.position;
                        pos.y = -1;
                        pos.z = UnityEngine.Random.Range(-3, -1);

                        AudioUtil.PlayClipAtPoint(DeathRayExplosionSound, Camera.main.transform.position, 1f);
                        ObjectPool.NewObject(DeathRayExplosion, pos, Quaternion.identity);

                        _buildings[_currentBldIndex].takeDamage(DeathRayDamage);
                        _currentBldIndex += 1;
                    }
                }
            }
            else
            {
                _firing = false;
                DeathRay.renderer.enabled = false;
                _fireReactor.StopCharging();
            }
        }
    }

    public override void BeforeTakeDamage(ref float damage, Vector3 point)
    {
        // Below half cockpit health, any hit during downtime ends that downtime, so the shield
        // blocks this hit too.
        if (_forceFieldDowntimeLeft > 0f && _cockpit.health < (_cockpit.HealthOriginal / 2f))
        {
            _forceFieldDowntimeLeft = 0f;
        }

        if (_forceFieldDowntimeLeft <= 0f)
        {
            ForceField.SetActive(true);
            _forcefieldTime = 0.5f;
            _forcefieldColor = Color.white;
            damage = 0f;
        }
    }

    private void StartDeathRayGlow()
    {
        if (_chargePossible)
        {
            DeathRayGlow.Play();
        }
    }

    /// <summary>
    /// Starts a sweep from x = -30. The given reactor is told to stop charging when the sweep ends.
    /// </summary>
    public void FireDeathRay(Reactor reactor)
    {
        _firing = true;
        _fireReactor = reactor;
        _currentBldIndex = 0;

        _fireRayPosition = new Vector3(-30f, -4f, 0f);

        DeathRay.SetPosition(0, DeathRayGlow.transform.position);
        DeathRay.SetPosition(1, _fireRayPosition);
        DeathRay.renderer.enabled = true;

        DeathRayGlow.Stop();
    }

    public void ReactorDestroyed()
    {
        _chargePossible = false;
        DeathRayGlow.Stop();

        // A reactor loss opens a vulnerable window only while the cockpit is above half health.
        // The red flash marks that window.
        if (_cockpit.health > (_cockpit.HealthOriginal / 2f))
        {
            ForceField.SetActive(true);
            _forcefieldTime = 0.5f;
            _forcefieldColor = Color.red;
            _forceFieldDowntimeLeft = ForceFieldDowntime;
        }

        _reactorsAlive = _reactors.Slinq().Where(r => !r.Destroyed).Count() > 0;

        if (_reactorsAlive)
        {
            DamageElectro.Play();
            // The coroutine waits 0.4 seconds and then re-flashes the shield. The colour is not
            // reset, so after a red flash it shows red again.
            StartCoroutine(DoDisableExplosion().GetEnumerator());
        }
        else
        {
            KillReactors();
            Invoke("EndThisStage", 2f);
        }
    }

    public void KillReactors()
    {
        // Reactors die in registration order at 1, 1.3, 1.6 seconds and so on.
        var killDelay = 1f;
        AudioUtil.PlayClipAtPoint(ShutDownSound, Camera.main.transform.position, 1f);

        foreach (var reactor in _reactors)
        {
            reactor.DoKill(killDelay);
            killDelay += 0.3f;
        }
    }

    private IEnumerable DoDisableExplosion()
    {
        AudioUtil.PlayClipAtPoint(ShutDownSound, Camera.main.transform.position, 1f);
        yield return new WaitForSeconds(0.4f);
        ForceField.SetActive(true);
        _forcefieldTime = 0.5f;
    }

    public void RegisterReactor(Reactor reactor)
    {
        if (_reactors == null)
            _reactors = new List<Reactor>();

        _reactors.Add(reactor);
    }

    public void EndThisStage()
    {
        _cockpit.BigGlow.Stop();
        _cockpit.EndBossStage();
    }
}
