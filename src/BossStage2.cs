/*
 * Second boss stage. It drifts side to side, fires missile volleys at nearby buildings and lowers
 * its shield on a timer. Incoming damage is zeroed unless the shield is in its down window. While
 * the shield is down the stage neither moves nor fires. When the window ends, the shield returns
 * and the interval before the next drop starts over.
 */
using System.Collections;
using System.Collections.Generic;
using Smooth.Slinq;
using UnityEngine;

public class BossStage2 : BossStage
{
    public float ForceFieldDownInterval;
    public float ForceFieldDowntime;
    public float MoveSpeed;
    public float MissileInterval;
    public int MissileVolleySize;
    public GameObject Missile;
    public AudioClip DisableSound;
    public ParticleSystem DamageElectro;
    public AudioClip ShutDownSound;
    public GameObject ForceField;

    private float _missileInterval;
    private List<GameObject> _missilesFired;
    private float _forcefieldTime;
    private Color _forcefieldColor = Color.white;
    private float _forceFieldDownInterval;
    private float _forceFieldDowntime;
    private Vector3 _moveTarget;
    private Vector3 _refVelocity;

    public override void DoStart()
    {
        _missilesFired = new List<GameObject>();

        _forceFieldDownInterval = ForceFieldDownInterval;
        _missileInterval = MissileInterval;

        _moveTarget = _rootTransform.position;
        _moveTarget.x = -15f;
        _moveTarget.y = 26.5f;
    }

    public override void DoUpdate()
    {
        // Once the cockpit is destroyed the stage freezes completely.
        if (!_cockpit.Destroyed)
        {
            if (_forcefieldTime > 0f)
            {
                ForceField.renderer.material.SetColor("_TintColor",
                    Color.Lerp(Color.black, _forcefieldColor, _forcefieldTime * 2));
                _forcefieldTime -= Time.deltaTime;

                if (_forcefieldTime <= 0f)
                    ForceField.SetActive(false);
            }

            if (_forceFieldDowntime > 0f)
            {
                _forceFieldDowntime -= Time.deltaTime;
                if (_forceFieldDowntime <= 0f)
                {
                    ForceField.SetActive(true);
                    _forcefieldTime = 1f;
                    _forcefieldColor = Color.white;
                    _forceFieldDownInterval = ForceFieldDownInterval;
                }

                // Returning here skips movement and missiles for the whole downtime.
                return;
            }

            if (_forceFieldDownInterval > 0f)
            {
                _forceFieldDownInterval -= Time.deltaTime;
                if (_forceFieldDownInterval <= 0f)
                {
                    ForceFieldDown();
                }
            }

            // Moves with SmoothDamp at a smoothing time of 4 seconds until within 1 unit (squared
            // distance 1) of the target. It then mirrors the target's x, so the boss swings
            // between x = -15 and x = 15.
            if ((_moveTarget - _rootTransform.position).sqrMagnitude > 1f)
            {
                var pos = Vector3.SmoothDamp(_rootTransform.position, _moveTarget, ref _refVelocity,
                    4f, float.PositiveInfinity, Time.deltaTime);

                _rootTransform.position = pos;
            }
            else
            {
                _moveTarget.x *= -1f;
                // Clearing the velocity keeps the leftover speed from carrying into the next leg.
                _refVelocity = Vector3.zero;
            }

            if (_missileInterval > 0f)
            {
                ForceField.renderer.material.SetColor("_TintColor",
                    Color.Lerp(Color.black, _forcefieldColor, _forcefieldTime * 2));
                _missileInterval -= Time.deltaTime;
                if (_missileInterval <= 0f)
                {
                    StartCoroutine(FireMissiles().GetEnumerator());
                    // Each volley runs as its own coroutine, so a slow volley never delays the
                    // timer.
                    _missileInterval = MissileInterval;
                }
            }
        }
    }

    public override void BeforeTakeDamage(ref float damage, Vector3 point)
    {
        // Damage gets through only while the downtime countdown is running.
        if (_forceFieldDowntime <= 0f)
        {
            ForceField.SetActive(true);
            _forcefieldTime = 0.5f;
            _forcefieldColor = Color.white;
            damage = 0f;
        }
    }

    private void ForceFieldDown()
    {
        ForceField.SetActive(true);
        _forcefieldTime = 0.5f;
        _forcefieldColor = Color.red;
        // Setting the downtime makes DoUpdate return early until it runs out.
        _forceFieldDowntime = ForceFieldDowntime;
        DamageElectro.Play();
        StartCoroutine(DoDisableExplosion().GetEnumerator());
    }

    private IEnumerable DoDisableExplosion()
    {
        AudioUtil.PlayClipAtPoint(ShutDownSound, Camera.main.transform.position, 1f);
        yield return new WaitForSeconds(0.4f);
        ForceField.SetActive(true);
        _forcefieldTime = 0.5f;
    }

    private IEnumerable FireMissiles()
    {
        // Takes up to five buildings, nearest to the boss first.
        var possible = GameManager.instance.LevelManager.buildings.Slinq()
            .OrderBy(b => (b.transform.position - transform.position).sqrMagnitude)
            .Take(5).ToList();

        if (possible.Count > 0)
        {
            SpawnRocket(possible[0].transform.position);
            yield return new WaitForSeconds(0.2f);

            // The second and third rockets target the last and second-to-last entries. With five
            // buildings that is indices 0, 4 and 3. With one building all three rockets hit index
            // 0, because Max clamps the index at 0.
            SpawnRocket(possible[Mathf.Max(possible.Count - 1, 0)].transform.position);
            yield return new WaitForSeconds(0.2f);

            SpawnRocket(possible[Mathf.Max(possible.Count - 2, 0)].transform.position);
        }
    }

    private void SpawnRocket(Vector3 targetPosition)
    {
        var rocketObj = ObjectPool.NewObject(Missile, transform.position, transform.rotation);
        var rocket = rocketObj.GetComponent<BasicMissile>();
        rocket.SetTarget(targetPosition);
        // The pool hands out the same missiles again, so each is listed once.
        if (!_missilesFired.Contains(rocketObj))
            _missilesFired.Add(rocketObj);
    }
}
