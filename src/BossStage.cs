/*
 * Base for one phase of a multi-stage boss. The owner must call DoInit first so that DoStart and
 * DoUpdate have a cockpit and a root transform to act on.
 */
#region Using Directives

using UnityEngine;

#endregion

public abstract class BossStage : MonoBehaviour
{
    #region Constructors

    protected BossStage()
    {
    }

    #endregion Constructors

    #region Fields

    protected Transform _rootTransform;
    protected Cockpit _cockpit;

    #endregion Fields

    #region Methods

    public void DoInit(Cockpit cockpit, Transform rootTransform)
    {
        _cockpit = cockpit;
        _rootTransform = rootTransform;
    }


    public abstract void DoStart();
    public abstract void DoUpdate();

    /// <summary>
    /// Hook that runs before damage is applied. A stage can lower or zero the damage through the
    /// ref parameter. The default does nothing.
    /// </summary>
    public virtual void BeforeTakeDamage(ref float damage, Vector3 point)
    {
    }

    #endregion
}
