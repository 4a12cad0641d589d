/*
 * A boss that makes strafing passes across the screen. Each pass starts from the side opposite the
 * last one and curves down and back up. On the way it fires a rapid chain of shots at the
 * buildings on the half of the screen it is heading into. When killed it tumbles, drifts and
 * shrinks while timed explosions play. The last explosion returns it to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using Smooth.Slinq;
using UnityEngine;

public class BossStrafe : TargetObject
{
    public GameObject BossObject;
    public LineRenderer ShotRender;
    public float MoveSpeed;
    public float StrafePause;
    public float Damage;
    public AudioClip ShotSound;
    public GameObject explosion;
    public GameObject explosionSmall;
    public AudioClip explosionSound;
    public AudioClip explosionSoundSmall;
    public GameObject Thruster;

    /// <summary>
    /// Holds 1 or -1. StartStrafe flips it before first use, so the first pass begins on the left
    /// at x = -35.
    /// </summary>
    private int _strafeSide = 1;
    private Vector3 _look = Vector3.zero;
    private int _fallDirection = 1;
    private int _explosionAngleMod = 1;
    private bool _thrusterPlayed = false;
    private float _strafePause = 0f;
    private float _fallTime;
    /// <summary>
    /// Split at x = 0 and sorted outward from the centre. Each list is then walked in the boss's
    /// direction of travel.
    /// </summary>
    private Targetable[] _buildingsLeft;
    private Targetable[] _buildingsRight;

    public override bool IsBoss
    {
        get { return true; }
    }

    protected override void DoPoolResetAndStart()
    {
        ShotRender.renderer.enabled = false;
        // A boss taken from the pool again (which restores its scale) starts its fall afresh.
        _fallTime = 0f;

        _buildingsLeft = GameManager.instance.LevelManager.buildings.Slinq()
            .Where(b => b.transform.position.x <= 0f)
            .OrderByDescending(b => b.transform.position.x)
            .ToList().ToArray();

        _buildingsRight = GameManager.instance.LevelManager.buildings.Slinq()
            .Where(b => b.transform.position.x > 0f)
            .OrderBy(b => b.transform.position.x)
            .ToList().ToArray();

        GameManager.instance.GameplayGUI.ShowBossHealth(health, health);

        StartStrafe();
    }

    protected override void DoUpdate()
    {
        if (!_destroyed)
        {
            // During the pause between passes the boss holds still and only the countdown runs.
            if (_strafePause > 0f)
            {
                _strafePause -= Time.deltaTime;
                if (_strafePause <= 0f)
                {
                    StartStrafe();
                }
            }
            else
            {
                var speed = MoveSpeed;

                var look = _rootTransform.position;
                // The look point sits 40 units ahead along the direction of travel, at the
                // target's height and toward the camera side.
                look.x -= 40 * _strafeSide;
                look.y = _targetPos.y;
                look.z = -50;

                _rootTransform.position = Vector3.MoveTowards(_rootTransform.position, _targetPos,
                    speed * Time.deltaTime);
                // The target climbs at the same speed the boss moves. This turns the straight dive
                // into a curve that bottoms out and rises again.
                _targetPos.y += speed * Time.deltaTime;

                if (!_thrusterPlayed)
                {
                    // The thruster switches on once per pass, the first time the target rises
                    // above the boss.
                    if (_targetPos.y > _rootTransform.position.y)
                    {
                        Thruster.SetActive(true);
                        _thrusterPlayed = true;
                    }
                }
                BossObject.transform.LookAt(look);
                // The pass ends once the boss is more than 35 units past centre on the far side.
                // For example, with _strafeSide -1 that means x > 35.
                if ((_rootTransform.position.x * _strafeSide * -1) > 35)
                {
                    _strafePause = StrafePause;
                }
            }
        }
        else
        {
            _fallTime += Time.deltaTime;

            // The spin speeds up from 400 to 600 degrees per second over the first second of the
            // fall.
            BossObject.transform.RotateAround(BossObject.transform.position, transform.forward,
                Time.deltaTime * Mathf.Lerp(400, 600, _fallTime));
            BossObject.transform.RotateAround(BossObject.transform.position, BossObject.transform.up, Time.deltaTime * 300);


            var pos = transform.position;
            // The sideways drift slows from 10 to 1 over three seconds. There is a brief upward
            // kick over the first third of a second, and the sink rate grows from 1 to 10 over one
            // second.
            pos.x += Time.deltaTime * Mathf.Lerp(10, 1, _fallTime / 3f) * _fallDirection;
            pos.y += Time.deltaTime * Mathf.Lerp(7, 0, _fallTime * 3);
            pos.y -= Time.deltaTime * Mathf.Lerp(1, 10, _fallTime);
            pos.z = 10;
            transform.position = pos;

            // Shrinks toward 0.1 over four seconds. The final explosion comes at three seconds, by
            // which point the scale is 0.325.
            var scale = Mathf.Lerp(1, 0.1f, _fallTime / 4f);
            transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    private void StartStrafe()
    {
        Thruster.SetActive(false);
        _thrusterPlayed = false;
        _strafeSide *= -1;
        // Each pass begins 35 units out on the new side at height 25 and aims at x = 40 on the
        // opposite side, 20 units below centre.
        _rootTransform.position = new Vector3(35 * _strafeSide, 25f, 0);
        _targetPos = new Vector3(-40 * _strafeSide, -20f, 0);
        _look = _targetPos;
        _look.x *= 1.5f;
        _look.z = -50f;
        _look.y = 0f;
        StartCoroutine(FireShot2().GetEnumerator());
    }

    protected override void OnTakeDamage(float damage, Vector3 point)
    {
        GameManager.instance.GameplayGUI.UpdateBossHealth(health);
    }

    public override void OnKill(bool playerKill)
    {
        // The wreck keeps drifting in the direction the boss was flying.
        _fallDirection = _strafeSide * -1;

        Invoke("explodeSmall", .1f);
        Invoke("explodeSmall", .4f);

        Invoke("explodeBig", 1f);
        Invoke("explodeSmall", 1.4f);
        Invoke("explodeBig", 2.4f);
        Invoke("explodeBig", 2.7f);
        Invoke("explodeSmall", 2.8f);
        Invoke("explodeSmall", 2.9f);
        Invoke("explodeFinal", 3f);
    }

    private void explodeSmall()
    {
        var pos = transform.position + new Vector3(Random.Range(-2f, 2f), Random.Range(-1f, 1f), -4);
        AudioUtil.PlayClipAtPoint(explosionSoundSmall, Camera.main.transform.position, 1f);

        ObjectPool.NewObject(explosionSmall, pos, Quaternion.identity);
        _explosionAngleMod *= -1;
    }

    private void explodeBig()
    {
        var pos = transform.position + new Vector3(Random.Range(-2f, 2f), Random.Range(-1f, 1f), -4);
        AudioUtil.PlayClipAtPoint(explosionSound, Camera.main.transform.position, 1f);

        ObjectPool.NewObject(explosion, pos, Quaternion.identity);
        _explosionAngleMod *= -1;
    }

    private void explodeFinal()
    {
        var pos = transform.position + new Vector3(0, 0, -4);
        AudioUtil.PlayClipAtPoint(explosionSound, Camera.main.transform.position, 1f);

        ObjectPool.NewObject(explosion, pos, Quaternion.identity);
        if (_launcher != null)
        {
            _launcher.DestroyObject(this);
        }
        SendBackToPool();
    }

    public IEnumerable FireShot2()
    {
        // Positive _strafeSide means the boss flies toward negative x, so it uses the left-hand
        // list.
        var buildings = _strafeSide > 0 ? _buildingsLeft : _buildingsRight;
        yield return new WaitForSeconds(0.9f);

        AudioUtil.PlayClipAtPoint(ShotSound, Camera.main.transform.position, 0.5f);
        // Each building gets a 0.05-second beam and a 0.04-second gap. Buildings already gone, or
        // the whole rest of the chain once the boss is destroyed, are skipped without any delay.
        foreach (var b in buildings)
        {
            if (!_destroyed && b != null)
            {
                ShotRender.renderer.enabled = true;
                ShotRender.SetPosition(0, transform.position);
                ShotRender.SetPosition(1, b.transform.position);
                b.takeDamage(Damage);
                yield return new WaitForSeconds(0.05f);
                ShotRender.renderer.enabled = false;
                yield return new WaitForSeconds(0.04f);
            }
        }
    }
}
