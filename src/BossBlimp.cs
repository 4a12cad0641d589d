/*
 * A blimp enemy that acts as a boss. It shows the boss health bar at full when it starts from the
 * pool and updates the bar after each hit. On death it replaces the inherited kill handling with a
 * scheduled fall and a run of timed explosions.
 */
#region Using Directives

using UnityEngine;

#endregion

public class BossBlimp : BasicBlimp
{
    #region Constructors

    public BossBlimp()
    {
    }

    #endregion Constructors

    #region Properties

    public override bool IsBoss
    {
        get { return true; }
    }

    #endregion Properties

    #region Method

    protected override void DoPoolResetAndStart()
    {
        base.DoPoolResetAndStart();
        GameManager.instance.GameplayGUI.ShowBossHealth(health, health);
    }

    protected override void OnTakeDamage(float damage, Vector3 point)
    {
        base.OnTakeDamage(damage, point);
        GameManager.instance.GameplayGUI.UpdateBossHealth(health);
    }

    public override void OnKill(bool playerKill)
    {
        // Shifts the wreck 20 units along +z before setting up the fall. Each kill rolls new
        // random tilt values in the range -15 to 15. The loop schedules FallExplosion at 2, 4 and
        // 6 seconds, which leaves _fallExplosionTime at 6 before the final delay is added.
        _rootTransform.position += Vector3.forward * 20f;

        _fallRotation = Random.Range(-15f, 15f);
        _fallRotationUp = Random.Range(-15f, 15f);

        _startFallDir = _rootTransform.forward;
        _endFallDir = Vector3.Normalize(_startFallDir) + new Vector3(0, -2f, 0);

        _fallDir = new Vector3(_rootTransform.forward.x, 0f, 0f);
        _fallDir.Normalize();

        AudioUtil.PlayClipAtPoint(destroySound, Camera.main.transform.position, 1f);

        var count = 3;
        _fallExplosionTime = 0f;
        for (var i = 0; i < count; i++)
        {
            _fallExplosionTime += 2f;
            Invoke("FallExplosion", _fallExplosionTime);
        }

        // add a delay to finish after the last explosion
        _fallExplosionTime += 3f;
    }

    #endregion Method
}
