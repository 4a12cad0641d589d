/*
 * A ten-second power-up shown as Fastload with effect value 2.0; it keeps the base executeEffect
 * and finishEffect, which return false.
 */
using UnityEngine;

public class Reload : PowerUpEffect
{
    #region implemented abstract members of PowerUpEffect

    public override string powerName
    {
        get
        {
            return "Fastload";
        }
    }

    public override float duration
    {
        get
        {
            return 10.0f;
        }
    }

    public override float effectValue
    {
        get
        {
            return 2.0f;
        }
    }

	#endregion
}
