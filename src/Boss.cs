using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Boss that waits at each point, moves smoothly to another, fires a volley every few moves and
/// turns angry for a set number of moves.
/// </summary>
public class Boss : TargetObject
{
    public GameObject BossObject;
    public GameObject Missile;
    public GameObject MissileAnger;

    public int MovesPerShot;
    public int ShotsPerShot;
    public int MovesForAnger;
    public int MovesInAnger;

    public float MoveInterval;
    public float MoveSpeed;

    public Vector3[] MovePoints;

    public ParticleSystem[] Flames;
    public ParticleSystem[] FlamesAnger;
    public ParticleSystem AuraAnger;

    public GameObject Hull;

    public GameObject Thruster;
    public ParticleSystem ThrustParticles;
    bool _thrusterPlayed = false;

    public GameObject explosion;
    public GameObject explosionSmall;

    public AudioClip explosionSound;
    public AudioClip explosionSoundSmall;

    private float _amp = 0.4f;
    private float _speed = 2.2f;

    private Vector3 _prevPosition;
    private Vector3 _nextMoveTarget;
    private float _timeToNextMove;
    private float _floatOffset;

    private int _moves;
    private int _movesAnger;

    private List<GameObject> _missilesFired;

    private bool _angry;

    Vector3 _refVelocity;

    private int _explosionAngleMod = 1;

    private int RealMovesPerShot
    {
        get
        {
            // Angry bosses fire one move sooner, but at most once per move: with MovesPerShot 1
            // that means a volley after every move.
            return _angry ? Mathf.Max(MovesPerShot - 1, 1) : MovesPerShot;
        }
    }

    private int RealShotsPerShot
    {
        get
        {
            // Angry volleys have one more missile.
            return _angry ? ShotsPerShot + 1 : ShotsPerShot;
        }
    }

    private float RealMoveInterval
    {
        get
        {
            // Angry bosses wait half as long at each point, e.g. an interval of 2 seconds becomes
            // 1.
            var realInterval = _angry ? MoveInterval/2 : MoveInterval;

            return realInterval;
        }
    }

    public override bool IsBoss
    {
        get
        {
            return true;
        }
    }

    protected override void DoPoolInit()
    {
        if (Levels.Current.Difficulty == Difficulty.Easy)
        {
            // Scales the serialized value once per pooled instance, so Easy waits 10% longer at
            // each point.
            MoveInterval *= 1.1f;
        }
    }

    protected override void DoPoolResetAndStart()
    {
        _missilesFired = new List<GameObject>();

        GameManager.instance.GameplayGUI.ShowBossHealth(health, health);
        Thruster.SetActive(false);

        _prevPosition = transform.position;
        // MovePoints needs at least one entry; the boss starts by moving to the first point.
        _nextMoveTarget = MovePoints[0];
        _timeToNextMove = 0f;

        // A boss taken from the pool again (which restores its scale) starts calm, with no fall
        // and no moves counted.
        _fallTime = 0f;
        _moves = 0;
        _movesAnger = 0;
        SetAnger(false);
    }

    private int _fallDirection = 1;
    private Vector3 _dmgPushDirection;
    private Vector3 _dmgPushRefVelocity;
    private float _refSpinVelocity;
    private float _fallTime;

    protected override void DoUpdate()
    {
        _timeToNextMove -= Time.deltaTime;

        // Only the visible child floats; the parent stays on the move path so the arrival check is
        // not thrown off by the float.
        BossObject.transform.position = transform.position + new Vector3(_amp*Mathf.Sin(_speed/3f*Time.time), _amp*Mathf.Sin(_speed*(Time.time + _floatOffset)), 0f);

        if (!_destroyed)
        {
            // The thruster turns on in the last 0.4 seconds of the wait, just before the move
            // starts.
            if (_timeToNextMove > 0 && _timeToNextMove < 0.4 && !_thrusterPlayed)
            {
                Thruster.SetActive(true);
                _thrusterPlayed = true;
            }

            // Time to fire and move
            if (_timeToNextMove < 0f)
            {

                if (_moves >= RealMovesPerShot)
                {

                    // The first missile fires after 0.1 s and the others at 0.3 s steps, e.g. 3
                    // shots at 0.1, 0.3 and 0.6.
                    Invoke("FireShot", 0.1f);

                    for (var i = 1; i < RealShotsPerShot; ++i)
                    {
                        Invoke("FireShot", 0.3f*i);
                    }
                    _moves = 0;
                }

                if (_timeToNextMove < -0.1f && _thrusterPlayed)
                {
                    Thruster.SetActive(false);
                    _thrusterPlayed = false;
                }

                // Smoothdamp is by far the slowest part of this script and the blimp too. I removed all blimps from the scene
                // and the game ran a whole other 5-10 FPS.
                Vector3 smoothPos = Vector3.SmoothDamp(transform.position, _nextMoveTarget, ref _refVelocity, 0.18f,
                    Mathf.Infinity, Time.deltaTime);

                transform.position = smoothPos;

                // Within 0.1 units the boss snaps to the point so SmoothDamp's slow tail does not
                // hold up the next move.
                if ((_nextMoveTarget - transform.position).sqrMagnitude <= 0.01f)
                {
                    transform.position = _nextMoveTarget;
                    SelectNextMovePoint();
                    _timeToNextMove = RealMoveInterval;
                }
            }

            // Make a big point in front of the direction to the right and up and aim towards it. The distance is so less of the models
            // x direction causes less wild rotations back and fourth.
            var lookPosition = new Vector3(Mathf.Sin(Time.time) * 10f, Mathf.Sin(Time.time) * 10f, -50f);

            BossObject.transform.LookAt(lookPosition);
        }
        else
        {
            _fallTime += Time.deltaTime;

            // Spin the boss wildly while crashing
            BossObject.transform.RotateAround(BossObject.transform.position, transform.forward, Time.deltaTime*Mathf.Lerp(400f, 600f, _fallTime));
            BossObject.transform.RotateAround(BossObject.transform.position, BossObject.transform.up, Time.deltaTime*300f);

            // Dip to the bottom and over to its respective side
            var newPos = transform.position;
            // Sideways speed falls from 10 to 1 over three seconds, heading toward the screen
            // centre.
            newPos.x += Time.deltaTime*Mathf.Lerp(10f, 1f, _fallTime/3f)*_fallDirection;
            // Brief upward pop that fades in a third of a second, before the downward term takes
            // over.
            newPos.y += Time.deltaTime*Mathf.Lerp(7f, 0f, _fallTime*3f);
            newPos.y -= Time.deltaTime*Mathf.Lerp(1f, 10f, _fallTime);
            newPos.z = 10;

            transform.position = newPos;

            // Get smaller over time to look falling away from the player
            var scale = Mathf.Lerp(1f, 0.1f, _fallTime/4f);
            transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    void SelectNextMovePoint()
    {
        // Within a certain range and not going where we already were; with no such point the boss
        // stays where it is
        var validPoints = MovePoints.Select(point => new { point, distance = (point - transform.position).sqrMagnitude }).Where(a => a.distance < 22*22 && a.distance > 0 && a.point != _prevPosition).Select(a => a.point).ToList();
        
        _prevPosition = _nextMoveTarget;
        _nextMoveTarget = validPoints.Count > 0 ? validPoints[Random.Range(0, validPoints.Count)] : _nextMoveTarget;

        Thruster.transform.LookAt(_nextMoveTarget);

        _moves++;
        _movesAnger++;

        // Anger it up
        if (_movesAnger == MovesForAnger)
        {
            SetAnger(true);
        }

        // No more anger
        if (_movesAnger >= (MovesForAnger + MovesInAnger))
        {
            SetAnger(false);
            _movesAnger = 0;
        }
    }

    void SetAnger(bool anger)
    {
        _angry = anger;

        foreach (var p in Flames)
        {
            p.gameObject.SetActive(!anger);
        }

        foreach (var p in FlamesAnger)
        {
            p.gameObject.SetActive(anger);
        }

        AuraAnger.gameObject.SetActive(anger);
    }

    protected override void OnTakeDamage(float damage, Vector3 point)
    {
        GameManager.instance.GameplayGUI.UpdateBossHealth(health);
    }

    public override void OnKill(bool playerKill)
    {
        // The boss falls toward the screen centre: from the right side it heads left.
        _fallDirection = transform.position.x > 0f ? -1 : 1;

        foreach (var p in Flames)
        {
            p.gameObject.SetActive(false);
        }

        foreach (var p in FlamesAnger)
        {
            p.gameObject.SetActive(false);
        }

        // The aura is only stopped, not deactivated as the flames are.
        AuraAnger.Stop();

        // A volley still queued is not fired from the wreck.
        CancelInvoke("FireShot");

        Invoke("explodeSmall", 0.1f);
        Invoke("explodeSmall", 0.4f);
        Invoke("explodeMissiles", 0.5f);
        Invoke("explodeBig", 1f);
        Invoke("explodeSmall", 1.4f);
        Invoke("explodeBig", 2.4f);
        Invoke("explodeBig", 2.7f);
        Invoke("explodeSmall", 2.8f);
        Invoke("explodeSmall", 2.9f);

        Invoke("explodeFinal", 3f);
    }

    /// <summary>
    /// Go through the list of missiles we recorded and clean up the missiles still in the sky with the explosion.
    /// </summary>
    void explodeMissiles()
    {
        // Only missiles still in use are killed, so pooled objects reused elsewhere are not
        // touched; this reads a component before the null check below.
        var inUseMissiles = _missilesFired.Where(m => m.GetComponent<BasicMissile>().IsInUse).ToList();

        foreach (var missile in inUseMissiles)
        {
            if (missile != null)
            {
                missile.GetComponent<BasicMissile>().DoKill(false);
            }
        }
    }

    void explodeSmall()
    {
        var explosionPosition = transform.position + new Vector3(Random.Range(-2f, 2f), Random.Range(-1f, 1f), -4f);
        AudioUtil.PlayClipAtPoint(explosionSoundSmall, Camera.main.transform.position, 1f);
        ObjectPool.NewObject(explosionSmall, explosionPosition, Quaternion.identity);

        _explosionAngleMod *= -1;
    }

    void explodeBig()
    {
        var explosionPosition = transform.position + new Vector3(Random.Range(-2f, 2f), Random.Range(-1f, 1f), -4f);
        AudioUtil.PlayClipAtPoint(explosionSound, Camera.main.transform.position, 1f);
        ObjectPool.NewObject(explosion, explosionPosition, Quaternion.identity);

        _explosionAngleMod *= -1;
    }

    void explodeFinal()
    {
        var explosionPosition = transform.position + new Vector3(0, 0, -4f);

        AudioUtil.PlayClipAtPoint(explosionSound, Camera.main.transform.position, 1f);
        ObjectPool.NewObject(explosion, explosionPosition, Quaternion.identity);

        // Clean up boss from level manager
        if (_launcher != null)
        {
            // Detaches from the launcher before going back to the pool so the level stops tracking
            // the boss.
            _launcher.DestroyObject(this);
        }

        SendBackToPool();
    }

    public void FireShot()
    {
        var missile = ObjectPool.NewObject(_angry ? MissileAnger : Missile, transform.position, transform.rotation);
        // Boss missiles give no points when shot down.
        missile.GetComponent<TargetObject>().NoPoints = true;

        _missilesFired.Add(missile);
    }
}
