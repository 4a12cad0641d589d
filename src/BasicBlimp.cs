using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The enemy space blimps.
/// </summary>
public class BasicBlimp : TargetObject
{
    /// <summary>
    /// Units per second passed to Vector3.MoveTowards while the blimp is alive; zero leaves the
    /// root parked where it spawned.
    /// </summary>
    public float Speed = 0f;

    /// <summary>
    /// The drama effects.
    /// The effects are in order of the level of drama they represent.
    /// The more damage the more drama they will play.
    /// </summary>
    public ParticleSystem[] damageEffects;

    /// <summary>
    /// The fireball.
    /// </summary>
    public GameObject explosion;
    
    /// <summary>
    /// The final explosion.
    /// </summary>
    public GameObject FinalExplosion;

    /// <summary>
    /// The explosion sound.
    /// </summary>
    public AudioClip explosionSound;
    /// <summary>
    /// The destroy sound.
    /// </summary>
    public AudioClip destroySound;
    /// <summary>
    /// The screech sound.
    /// </summary>
    public AudioClip screechSound;
    /// <summary>
    /// The screech sound2.
    /// </summary>
    public AudioClip screechSound2;

    /// <summary>
    /// The how much the blimp will wobble around its main target.
    /// This makes it move in a sine motion like it is floating.
    /// </summary>
    protected float _amp = 0.4f;

    /// <summary>
    /// The speed at which it oscillates around its main target
    /// when it reaches it.
    /// </summary>
    protected float _speed = 1.2f;

    /// <summary>
    /// The direction and speed its heading to.
    /// </summary>
    protected Vector3 _targetVector;

    /// <summary>
    /// The mesh renderer.
    /// </summary>
    protected MeshRenderer _meshRenderer;

    /// <summary>
    /// The offset of the sine wave amplitude.
    /// </summary>
    protected float _floatOffset = 0f;

    /// <summary>
    /// The duration of the current wobble.
    /// The blimps will wobble on a sine wave angle briefly when they are
    /// taking damage.
    /// </summary>
    protected float _wobbleDuration = 0f;

    /// <summary>
    /// The current time in the wobble duration.
    /// </summary>
    protected float _wobbleTime = 0f;

    /// <summary>
    /// The direction and amplitude of the wobble.
    /// </summary>
    protected int _wobbleMod = 0;

    /// <summary>
    /// The start fall dir.
    /// </summary>
    protected Vector3 _startFallDir;
    /// <summary>
    /// The end fall dir.
    /// </summary>
    protected Vector3 _endFallDir;
    /// <summary>
    /// Horizontal-only unit vector along the flight path, set in OnKill and used for the slight
    /// forward drift after the first second of falling.
    /// </summary>
    protected Vector3 _fallDir;
    /// <summary>
    /// Seconds for the fall to turn from the start to the end direction, also the SmoothDamp time
    /// for the fall ramp; randomized to 5 to 14 on each reset.
    /// </summary>
    protected float _fallSpeed = 0f;
    /// <summary>
    /// The current time of the fall.
    /// </summary>
    protected float _fallTime = 0f;
    /// <summary>
    /// The fall rotation.
    /// </summary>
    protected float _fallRotation = 0f;
    /// <summary>
    /// The fall rotation 2.
    /// </summary>
    protected float _fallRotationUp = 0f;
    /// <summary>
    /// The ramp of the rate of the fall.
    /// </summary>
    protected float _fallRamp = 0.5f;
    /// <summary>
    /// Velocity reference that SmoothDamp keeps for _fallRamp; reset to zero with it so a reused
    /// blimp starts its fall from rest.
    /// </summary>
    protected float _fallRampVelocity = 0f;
    /// <summary>
    /// The explosions during way down.
    /// </summary>
    protected int _fallExplosions = 0;
    /// <summary>
    /// The time of none final explosions.
    /// </summary>
    protected float _fallExplosionTime = 0f;
    /// <summary>
    /// The time of the final explosions.
    /// </summary>
    protected float _explosionTime = 0f;
    /// <summary>
    /// Keeps track of if the destroyed sound was played at the beginning
    /// to prevent it from looping.
    /// </summary>
    protected bool _destroySoundPlayed = false;
    /// <summary>
    /// The final explosions.
    /// </summary>
    protected int _finalExplosions = 0;
    /// <summary>
    /// Keeps track of the current level of drama.
    /// </summary>
    protected int _smokeLevel = -1;
    /// <summary>
    /// The starting rotation of the root enemey.
    /// </summary>
    protected Quaternion _startRotationRoot;
    /// <summary>
    /// The starting rotation of the propeller.
    /// </summary>
    protected Quaternion _startRotation;

    /// <summary>
    /// Declared but never read in the shown code; GameSettings.LowQuality is checked directly
    /// instead.
    /// </summary>
    private bool _lowQuality;

    /// <summary>
    /// The target poistion the blimp will head towards.
    /// </summary>
    public override Vector3 TargetPosition
    {
        get
        {
            return _targetPos;
        }
        set
        {
            _targetPos = value;
            // The heading is a unit vector from the current root position, so setting a target
            // before moving the root gives a wrong direction.
            _targetVector = _targetPos - _rootTransform.position;
            _targetVector.Normalize();

            // Do not look at target if they are directly even from y or x axis.
            // This way the target we look at is just off enough to not cause a wonky look direction.
            var lookTarget = _rootTransform.position;
            // When the target shares the blimp's x, the look point is pushed to x = -100 so LookAt
            // has a horizontal offset to aim along.
            lookTarget.x = _targetPos.x != _rootTransform.position.x
                ? _targetPos.x
                : -100f;

            _rootTransform.LookAt(lookTarget);
        }
    }

    protected override void DoPoolInit()
    {
        _meshRenderer = GetComponentInChildren<MeshRenderer>();

        // Do default to look at target movements to to initial spawn positioning.
        // The blimps will spawn all the way to the left of off the screen
        // and then about face to the right.
        _rootTransform.RotateAround(_rootTransform.position, _rootTransform.up, 270f);
        // Captured after the 270 degree turn, so each reset restores the about-faced spawn
        // orientation and not the prefab's.
        _startRotationRoot = _rootTransform.rotation;
        _startRotation = transform.rotation;

        // Remove the extra smoke on the side of the blimp if in low quality setting.
        // This is so we only draw the damage smoke emitter closest to the camera.
        if (GameSettings.LowQuality)
        {
            // Keeps only element 0, so in low quality damageEffects must have element 0 as the
            // emitter nearest the camera.
            var particles = new ParticleSystem[1];
            particles[0] = damageEffects[0];

            // Destroy unneeded smoke damage effects.
            for (int i = 1; i < damageEffects.Length; i++)
            {
                // Destroys the scene objects themselves, so this must run once per pooled
                // instance; running it on a reset would leave the array pointing at destroyed
                // objects.
                Destroy(damageEffects[i].gameObject);
            }

            // Set their list to the smoke the player is closest to.
            damageEffects = particles;
        }
    }

    protected override void DoPoolResetAndStart()
    {
        // This re-randomizes all the parameters to make every want slightly different
        _meshRenderer.enabled = true;
        collider.enabled = true;
        _rootTransform.rotation = _startRotationRoot;
        transform.rotation = _startRotation;

        _floatOffset = Random.Range(0f, 3f);
        // Drawn afresh from the base values on every reset, so reuse from the pool does not
        // compound.
        _amp = 0.4f * Random.Range(0.8f, 1f);
        _speed = 1.2f * Random.Range(0.8f, 1f);

        _wobbleDuration = 0f;
        _wobbleTime = 0f;
        _wobbleMod = 0;

        _smokeLevel = -1;

        // Integer overload of Random.Range, so the result is a whole number from 5 to 14; 15 is
        // never returned.
        _fallSpeed = Random.Range(5, 15);
        _fallTime = 0f;
        _fallRotation = 0f;
        _fallRotationUp = 0f;
        _fallRamp = 0.5f;
        _fallRampVelocity = 0f;
        _fallExplosions = 0;
        _explosionTime = 0;
        _destroySoundPlayed = false;
        _finalExplosions = 0;

        // Make sure all visual damage indicators are off.
        foreach (var dmgEffect in damageEffects)
        {
            // Stop alone lets live particles finish; Clear removes them so a reused blimp does not
            // show smoke from its last life.
            dmgEffect.Stop();
            dmgEffect.Clear();
        }
    }

    protected override void DoUpdate()
    {
        if (_destroyed)
        {
            // Falling to death.
            _fallTime += Time.deltaTime;

            // Lerp the direction change over some time.
            var lerp = Vector3.Lerp(_startFallDir, _endFallDir, _fallTime / _fallSpeed);
            // Lerp factor reaches 1 after _fallSpeed seconds and is clamped there, so the nose
            // then stays on _endFallDir.
            _rootTransform.LookAt(_rootTransform.position + lerp, _rootTransform.up);

            // Smoothly keep increasing the down fall speed linear.
            _fallRamp = Mathf.SmoothDamp(_fallRamp, 2f, ref _fallRampVelocity, _fallSpeed);

            // Straight drop down
            _rootTransform.position += (Vector3.down + Vector3.forward * 0.1f) * Time.deltaTime * _fallRamp;

            // Keep the rotation of the ship still for a second so we can see the explosions.
            if (_fallTime > 1f)
            {
                // Forward momentum for just a little bit.
                _rootTransform.position += _fallDir * Time.deltaTime * 0.3f;

                // Rotate the model wild until it hits the ground.
                transform.RotateAround(_rootTransform.position, _rootTransform.forward, Time.deltaTime * _fallRotation);
                // Both spins turn the child transform around the root, so the root's forward and
                // up used for the fall path are left alone.
                transform.RotateAround(_rootTransform.position, _rootTransform.up, Time.deltaTime * _fallRotationUp);
            }

            // Only do explosions if we are a none bossy type and if we are in the right mood for it.
            if (_fallExplosionTime > 0f)
            {
                // Way down to death or until the final explosion has been dropped.
                if (_fallTime >= _fallExplosionTime || transform.position.y < 2f)
                {
                    // Sets _fallExplosionTime to -1, so this branch runs once, whether the timer
                    // ran out or the blimp dropped below y = 2.
                    DoFinalExplosion();
                }
            }
        }
        else
        {
            // Leaving the x range of -36 to 36 destroys the blimp without the fall, because
            // _destroyed is not yet set on this frame.
            if (_rootTransform.position.x <= -36f || _rootTransform.position.x >= 36f)
            {
                DoDestroy();
            }
            // Continually floating forward
            if (_rootTransform.position != _targetPos)
            {
                _rootTransform.position = Vector3.MoveTowards(_rootTransform.position, _targetPos,
                    Time.deltaTime * Speed);
            }

            var lookPosition = transform.position + _rootTransform.forward;
            var up = _rootTransform.up;

            // Two sines at different rates make the nose and the up vector sway out of step, which
            // reads as floating.
            lookPosition.z += Mathf.Sin(_speed / 1f * Time.time) / 5f;
            up.z += Mathf.Sin(_speed / 2f * Time.time) / 10f;

            // Go up and down on a dampening sine wave
            if (_wobbleDuration > 0f && _wobbleTime < _wobbleDuration)
            {
                // Damped sine: at t = 0 the factor is 1, at t = duration/2 it is 0.5, reaching 0
                // at the end, so the nod fades out.
                lookPosition.y += 0.1f*_wobbleMod*Mathf.Sin(_wobbleTime*3f)*
                                  (_wobbleDuration - _wobbleTime)/_wobbleDuration;
                _wobbleTime += Time.deltaTime;
                // Clearing both fields lets OnTakeDamage start a new wobble with a fresh
                // direction, since it checks for a zero duration.
                if (_wobbleTime >= _wobbleDuration)
                {
                    _wobbleTime = 0;
                    _wobbleDuration = 0;
                }
            }

            // Always look at where we want to and not all over the place
            transform.LookAt(lookPosition, up);

            // Move with a float like a solid, round oval, back and forth.
            rigidbody.MovePosition(_rootTransform.position + new Vector3(_amp*Mathf.Sin(_speed/3f*Time.time), _amp*Mathf.Sin(_speed*(Time.time + _floatOffset)), 0f));
        }
    }

    /// <summary>
    /// Runs on every hit and before the kill check, so smoke and wobble can still change on the
    /// killing shot.
    /// </summary>
    protected override void OnTakeDamage(float damage, Vector3 point)
    {
        // If big damage, lets play a lil wobble. Not too much so that we can still be accurate with our shots.
        if (damage >= (health/20f) && _wobbleDuration == 0f)
        {
            _wobbleMod = 1;

            // One side of the center. Now lets change the amount of wobble based on where they are to make it so
            // the same damage from different angles point in different directions.
            if ((point.x > _rootTransform.position.x && point.y < _rootTransform.position.y) ||
                (point.x < _rootTransform.position.x && point.y > _rootTransform.position.y))
            {
                _wobbleMod = -1;
            }

            // Blimps flying toward +x flip the sign so a hit on the same side nods the same way in
            // either direction of travel.
            if (_rootTransform.forward.x > 0)
            {
                _wobbleMod*= -1;
            }
        }

        // Keep adding on a bit of time to the wobble per shot so its not constant
        if (damage > 0)
        {
            // Adds 3 seconds per damaging hit even mid-wobble, so repeated hits stretch the fade
            // rather than restart it.
            _wobbleDuration += 3f;
        }

        // Enable the emitter at a certain health and not a percentage
        // so that we will have a lot stricter control over what levels of drama
        // above this the ships gets. Keep in a float so we can always ratio out how
        // much the emitters get to display.
        if (GameManager.Explosions && damage > 0f)
        {
            // Health is split into Length + 1 bands; with 3 effects and 100 health the levels
            // trigger below 75, 50 and 25.
            var healthLevelOverSmoking = (HealthOriginal - ((_smokeLevel + 1) * (HealthOriginal/(damageEffects.Length + 1))));
            if (health < healthLevelOverSmoking)
            {
                // Steps up at most one level per hit, so a single large hit that skips bands
                // catches up only on later hits.
                _smokeLevel++;
            }

            // Go through our effects and play only the smoke levels the player has dipped down to.
            if (_smokeLevel >= 0 && damageEffects.Length > _smokeLevel)
            {
                // Earlier levels keep playing, so the smoke builds up rather than swapping to one
                // emitter.
                damageEffects[_smokeLevel].Play();
            }
        }
    }

    public override void OnKill(bool playerKill)
    {
        // Turn off collider so we cannot hit each other whille falling.
        collider.enabled = false;

        // The blimp is getting started way down for departure. It starts off down and to the left or right of its fall direction path
        // at a very long distance.
        _rootTransform.position += Vector3.forward * 20f;
        // Degrees per second for the two spins applied after the first second of the fall.
        _fallRotation = Random.Range(-15f, 15f);
        _fallRotationUp = Random.Range(-15f, 15f);

        // Rotate the fall path towards the way its already facing to make a nice transition.
        _startFallDir = _rootTransform.forward;
        // Adds a downward component to the current forward, so the nose turns steadily down during
        // the fall.
        _endFallDir = Vector3.Normalize(_startFallDir) + new Vector3(0f, -2f, 0f);

        // Add a scooch of forward momentum so when it falls it falls toward the flight path of the blimp.
        _fallDir = new Vector3(_rootTransform.forward.x, 0f, 0f);
        _fallDir.Normalize();

        AudioUtil.PlayClipAtPoint(destroySound, Camera.main.transform.position, 1f);

        // We are probably at a boss. So lets do an innefective final explosion sequence.
        if (FinalExplosion != null)
        {
            // When FinalExplosion is set, _fallExplosionTime is not set here, so the timed fall
            // explosions in DoUpdate are skipped.
            Invoke("DoBigFinalExplosion1", Random.Range(4f, 5f));

        }
        else
        {
            // How many explosions we will do for the fall to make it look cool. The max is how many
            // explosions I decided it should be tops. The random is how many of those we want. The min is making sure
            // not to go below zero explosions.
            int explosions = Mathf.Clamp(Random.Range(1, 10) - 5, 1, 10) + Random.Range(0, 2);

            // Reset before summing because it also marks when the final explosion fires in
            // DoUpdate.
            _fallExplosionTime = 0f;

            // Space them out just a bit
            for (int i = 0; i < explosions; i++)
            {
                _fallExplosionTime += Random.Range(1f, 3.0f);
                // Each call is scheduled at the running total, so explosions land 1 to 3 seconds
                // apart, one after another.
                Invoke("FallExplosion", _fallExplosionTime);
            }

            // Wait for some seconds after doing all the explosions. This just gives some more time to watch the fall.
            _fallExplosionTime += Random.Range(3f, 5f);
        }
    }

    /// <summary>
    /// Explosions on the way down that the blimp does before it crashes and explodes for real.
    /// </summary>
    void FallExplosion()
    {
        if (GameManager.Explosions)
        {
            // Integer Random.Range gives offsets of -2, -1, 0 or 1 only.
            var pos = transform.position + transform.forward * Random.Range(-2, 2) + transform.up * Random.Range(-2, 2);
            // Z is pinned so every fall explosion draws at the same depth whatever the blimp's own
            // z is.
            pos.z = 5f;

            AudioUtil.PlayClipAtPoint(destroySound, Camera.main.transform.position, 1f);
            ObjectPool.NewObject(explosion, pos, Quaternion.identity);
        }

        _fallExplosions += 1;
    }

    /// <summary>
    /// A set of explosions on the way down.
    /// </summary>
    void DoFinalExplosion()
    {
        // A negative value stops DoUpdate from calling this again on later frames.
        _fallExplosionTime = -1f;
        // Unity's StartCoroutine takes an IEnumerator, so the IEnumerable methods here are passed
        // as GetEnumerator.
        StartCoroutine(DoFinalExplosion2().GetEnumerator());
    }

    /// <summary>
    /// A set of explosions that look like they are doing damage on the way down.
    /// </summary>
    /// <returns></returns>
    IEnumerable DoFinalExplosion2()
    {
        // All five points are worked out from the pose at the start, so the later blasts do not
        // follow the moving blimp.
        var pos1 = transform.position + transform.forward * 3f + Vector3.down * 1.5f;
        pos1.z = 5f;
        var pos1a = transform.position + transform.forward * 1.5f + transform.up * 2f + Vector3.down * 1.5f;
        pos1a.z = 5f;
        var pos2 = transform.position + Vector3.down * 1f;
        pos2.z = 5f;
        var pos2a = transform.position - transform.forward * 1.5f - transform.up * 2f + Vector3.down * 1.5f;
        pos2a.z = 5f;
        var pos3 = transform.position - transform.forward * 3f + Vector3.down * 1f;
        pos3.z = 5f;

        AudioUtil.PlayClipAtPoint(destroySound, Camera.main.transform.position, 1f);
        ObjectPool.NewObject(explosion, pos1, Quaternion.identity);
        yield return new WaitForSeconds(0.1f);
        ObjectPool.NewObject(explosion, pos1a, Quaternion.identity);
        yield return new WaitForSeconds(0.1f);
        ObjectPool.NewObject(explosion, pos2, Quaternion.identity);
        yield return new WaitForSeconds(0.1f);
        AudioUtil.PlayClipAtPoint(destroySound, Camera.main.transform.position, 1f);
        ObjectPool.NewObject(explosion, pos2a, Quaternion.identity);
        yield return new WaitForSeconds(0.1f);
        ObjectPool.NewObject(explosion, pos3, Quaternion.identity);

        // The gap after the last blast is 0.2 seconds; it also means the blimp is pooled only
        // after the 5 second wait in DoBigFinalExplosion2.
        Invoke("DoFinalDestruction", 0.2f);
    }

    /// <summary>
    /// The final big explosions for bosses. Not ineffective exploding back and forth to the death.
    /// </summary>
    void DoBigFinalExplosion1()
    {
        // We push this back a bit to make it look like the explosion with the model.
        // We will also head it off the side just a bit off screen to clean up the explosion.
        if (GameManager.Explosions)
        {
            AudioUtil.PlayClipAtPoint(explosionSound, Camera.main.transform.position, 1f);
            // Offset 10 units back and a little forward and down to line up with the model as it
            // falls.
            ObjectPool.NewObject(FinalExplosion, transform.position + Vector3.back*10f + _rootTransform.forward*3f + _rootTransform.up*-1f,
                Quaternion.identity);
        }

        // The sounds are scheduled even when explosions are off, so the audio timing does not
        // depend on that setting.
        Invoke("DoBigFinalExplosionSound", 1.2f);
        Invoke("DoBigFinalExplosionSound", 1.4f);
        Invoke("DoBigFinalExplosionSound", 1.5f);
        Invoke("DoBigFinalExplosionSound", 1.6f);
        Invoke("DoBigFinalExplosionSound", 2.9f);

        // The final explosion sound will make the boss go away to begin the end game.
        Invoke("DoFinalDestruction", 3f);
    }

    void DoBigFinalExplosionSound()
    {
        AudioUtil.PlayClipAtPoint(explosionSound, Camera.main.transform.position, 1f);
    }

    /// <summary>
    /// The destruction after all the final explosions.
    /// </summary>
    void DoFinalDestruction()
    {
        // Shared end step for both the boss and the normal fall paths.
        StartCoroutine(DoBigFinalExplosion2().GetEnumerator());
    }

    /// <summary>
    /// Performs explosion exploding, shows/hides the screen, then kills the boss.
    /// </summary>
    /// <returns></returns>
    IEnumerable DoBigFinalExplosion2()
    {
        // Hide the model at the time of detonation.
        _meshRenderer.enabled = false;
        // Stopped but not cleared, so smoke already emitted fades during the 5 second wait.
        foreach (var ps in damageEffects)
        {
            ps.Stop();
        }

        AudioUtil.PlayClipAtPoint(destroySound, Camera.main.transform.position, 1.5f);

        yield return new WaitForSeconds(5f);

        // The object is returned to the pool only after the wait, so the trailing particles and
        // sound are not cut off.
        SendBackToPool();
    }
}
