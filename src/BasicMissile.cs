using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The missiles that are fired from the missile sites.
/// </summary>
public class BasicMissile : TargetObject
{
    /// <summary>
    /// Base values; DoPoolInit stores them and each reset scales them by the difficulty ratio.
    /// </summary>
    public float speed;
    public float damage;
    public float Rotation;
    public float angle;
    public GameObject explosion;
    public GameObject explosionRemains;
    public AudioClip explosionSound;
    public ParticleSystem damageSmoke;
    public GameObject HardVersion;
    protected float SpeedOriginal;
    protected float DamageOriginal;
    protected Vector3 _originalScale;

    public TargetType Target = TargetType.All;

    /// <summary>
    /// The target the missile is heading up on.
    /// </summary>
    private Vector3 _targetVector;

    /// <summary>
    /// The ending position of the explosion.
    /// </summary>
    protected Vector3 _explosionPosition = Vector3.zero;

    protected override void DoPoolInit()
    {
        // Copied once so the difficulty scaling on each reset starts from the prefab values and
        // does not compound.
        SpeedOriginal = speed;
        DamageOriginal = damage;

        _originalScale = _rootTransform.localScale;
    }

    protected override void DoPoolResetAndStart()
    {
        // These are how we level up as we go through the game
        speed = SpeedOriginal;
        damage = DamageOriginal;

        speed *= GameSettings.DifficultyRatio;
        damage *= GameSettings.DifficultyRatio;

        _explosionPosition = Vector3.zero;

        // A missile that finds no building on reset destroys itself before it is given a target.
        var targets = PossibleTargets();

        if (targets.Count == 0)
        {
            DoDestroy();
            return;
        }

        // The integer Random.Range upper bound is exclusive, so every index in the list can be
        // picked.
        var target = targets[UnityEngine.Random.Range(0, targets.Count)];

        SetTarget(target.transform.position);
    }

    protected List<Targetable> PossibleTargets()
    {
        List<Targetable> targets;

        switch (Target)
        {
            case TargetType.Silo:
                // Filters with Where and ToList, so this is a new list; the All and fallback
                // branches return the level's own list.
                targets = GameManager.instance.LevelManager.buildings.Where(t => t.IsSilo).ToList();
                break;
            case TargetType.Building:
                // Tend to target buildings first
                targets = GameManager.instance.LevelManager.buildings.Where(t => !t.IsSilo).ToList();
                // Falls back to every building, silos included, once no plain building is left.
                if (targets.Count == 0)
                {
                    // Go build hunting
                    targets = GameManager.instance.LevelManager.buildings;
                }

                break;
            default:
                targets = GameManager.instance.LevelManager.buildings;
                break;
        }

        return targets;
    }

    public void SetTarget(Vector3 targetPosition)
    {
        _targetPos = targetPosition;
        _targetVector = targetPosition - _rootTransform.position;
        _targetVector.Normalize();

        // Missiles spawned above the top edge are moved along their heading so they appear just
        // above the screen instead of flying the whole way down.
        if (_rootTransform.position.y > CameraResizer.TopEdge)
        {
            // E.g. spawned at 6 above the top edge, this moves the missile 2 units along the
            // heading, about 4 above the edge once it dips.
            var extra = (transform.position.y - CameraResizer.TopEdge - 4f);
            var skyDip = _targetVector*extra;

            _rootTransform.position += skyDip;
        }

        _rootTransform.LookAt(targetPosition);
    }

    protected override void DoUpdate()
    {
        if (Rotation != 0f)
        {
            _rootTransform.RotateAround(_rootTransform.position, _rootTransform.forward, Time.deltaTime*Rotation);
        }

        var modSpeed = 1f;

        // Instead of a transform translate, we do a rigidbody move forward. This way missiles can collide and kill eachother
        // because Unity physics is attached to the rigidbody after we set it. So this is important to not change.
        rigidbody.MovePosition(rigidbody.position + (_targetVector*Time.deltaTime*speed*modSpeed));

        if (!_destroyed)
        {
            // Just in case they shoot too high or way off
            if (_rootTransform.position.y < -5f)
            {
                // Below y = -5 counts as missed; it is not a player kill.
                DoKill(false);
            }
        }
    }

    /// <summary>
    /// Our main processing for the mainstay of the missile. Detonating when it hits their target (a city bulding)
    /// or going over the edge.
    /// </summary>
    /// <param name="triggerCollider"></param>
    public virtual void OnTriggerEnter(Collider triggerCollider)
    {
        // One collider can match more than one of the checks below, so DoKill can be called more
        // than once in the same trigger.
        var target = triggerCollider.gameObject.GetComponent<Targetable>();
        if (target != null)
        {
            // Pulled 5 units toward the camera so the blast draws in front of the building.
            _explosionPosition = (triggerCollider.ClosestPointOnBounds(_rootTransform.position) + Vector3.back*5f);
            target.takeDamage(damage);
            DoKill(false);
        }

        BarrageBalloon balloon = triggerCollider.gameObject.GetComponent<BarrageBalloon>();
        if (balloon != null)
        {
            _explosionPosition = (triggerCollider.ClosestPointOnBounds(_rootTransform.position) + Vector3.back);
            balloon.DoDestroy();

            DoKill(false);
        }

        if (triggerCollider.gameObject.CompareTag("Environment"))
        {
            _explosionPosition = (triggerCollider.ClosestPointOnBounds(_rootTransform.position) + Vector3.back);
            DoKill(false);
        }
    }

    /// <summary>
    /// Damage smoke and sparks.
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="point"></param>
    protected override void OnTakeDamage(float damage, Vector3 point)
    {
        // Smoke only while the missile still has health; the health-zero hit goes straight to the
        // kill.
        if (health > 0 && damageSmoke != null) damageSmoke.Play();
        // A shot-down missile explodes where it is, not at a point left over from an earlier
        // contact.
        _explosionPosition = Vector3.zero;
    }

    public override void OnKill(bool playerKill)
    {
        if (GameManager.Explosions)
        {
            AudioUtil.PlayClipAtPoint(explosionSound, Camera.main.transform.position, 1f);
            // Vector3.zero is the marker for no contact point, so a real hit exactly at the origin
            // would explode at the missile instead.
            ObjectPool.NewObject(explosion,
                _explosionPosition == Vector3.zero ? transform.position : _explosionPosition, Quaternion.identity);

            // When a rocket is shot, it explodes. However, some of the rocket remains after the explosion. This makes little
            // exploding exes in the air like tiny crumpled dandelion parachutes. Make sure we have one on our missile,
            // and if so, drop it on the floor at our location facing down (270 on the x).
            if (explosionRemains != null)
            {
                // Remains come from Instantiate, not the pool, and nothing shown removes them.
                var remains = (GameObject) Instantiate(explosionRemains, transform.position, Quaternion.identity);
                remains.transform.Rotate(270f, 0f, 0f);
            }
        }

        // Smoke is stopped even when explosions are off, so a pooled missile does not carry it
        // over.
        if (damageSmoke != null) damageSmoke.Stop(); 
        SendBackToPool();
    }

    public enum TargetType
    {
        All = 0, Silo = 1, Building = 2
    }
}
