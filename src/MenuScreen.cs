/*
 * Animates one menu screen sliding in and out horizontally. Start fills any tween not assigned in
 * the editor with a half-second slide between x = 0 and 1.5 times the GUI manager's fixed width,
 * then binds each tween's completion to this component: hide tweens disable the control and show
 * tweens clear the static TweenInProgress flag. Moving to a child slides the current screen left
 * while the child enters from the right; going back mirrors this, so each navigation pairs a goto
 * call on one screen with a show call on another.
 */
using UnityEngine;

public class MenuScreen : MonoBehaviour
{
    public dfControl            parentMenu;
    public dfTweenPlayableBase  tweenToParent;
    public dfTweenPlayableBase  tweenToChild;
    public dfTweenPlayableBase  tweenFromParent;
    public dfTweenPlayableBase  tweenFromChild;

    /// <summary>
    /// Static, so one flag is shared by every menu screen; any show call sets it and any finished
    /// show tween clears it.
    /// </summary>
    public static bool          TweenInProgress { get; private set; }

    public bool                 IsCurrentScreen { get; set; }

    private dfControl           _thisControl;

    public void Start()
    {
        _thisControl = GetComponent<dfControl>();

        // Resets the shared flag whenever a screen starts, including after a scene reload.
        TweenInProgress     = false;
        IsCurrentScreen     = false;
        
        if (parentMenu != null)
        {
            // A child screen takes its parent's width so both use matching layouts during the
            // slide.
            _thisControl.Width = parentMenu.Width;
        }

        // Off-screen distance: with a FixedWidth of 1024 the slides go to or from x = ±1536. Every
        // tween keeps the y position read here.
        int panelWidth      = _thisControl.GetManager().FixedWidth;

        Vector3 position    = _thisControl.RelativePosition;
        
        // Exit toward a parent: moves right from x = 0 with ease-in.
        if (tweenToParent == null)
        {
            dfTweenVector3 tween    = gameObject.AddComponent<dfTweenVector3>();
            tween.Target            = new dfComponentMemberInfo()
                                        {
                                            Component = GetComponent<dfControl>(),
                                            MemberName = "RelativePosition"
                                        };
            tween.Function          = dfEasingType.QuadEaseIn;
            tween.Length            = 0.5f;
            tween.StartValue        = new Vector3(0, position.y, 0);
            tween.EndValue          = new Vector3(panelWidth*1.5f,position.y,0);
            tweenToParent = tween;
        }

        // Exit toward a child: the mirror of the above, moving left.
        if (tweenToChild == null)
        {
            dfTweenVector3 tween    = gameObject.AddComponent<dfTweenVector3>();
            tween.Target            = new dfComponentMemberInfo()
            {
                Component = GetComponent<dfControl>(),
                MemberName = "RelativePosition"
            };
            tween.Function          = dfEasingType.QuadEaseIn;
            tween.Length            = 0.5f;
            tween.StartValue        = new Vector3(0, position.y, 0);
            tween.EndValue          = new Vector3(-panelWidth * 1.5f, position.y, 0);
            tweenToChild = tween;
        }

        // Entry tweens start 0.2 seconds late, after the outgoing screen has begun moving, and
        // ease out as they arrive.
        if (tweenFromParent == null)
        {
            dfTweenVector3 tween    = gameObject.AddComponent<dfTweenVector3>();
            tween.Target            = new dfComponentMemberInfo()
            {
                Component = GetComponent<dfControl>(),
                MemberName = "RelativePosition"
            };
            tween.Function          = dfEasingType.QuadEaseOut;
            tween.Length            = 0.5f;
            tween.StartDelay        = 0.2f;
            tween.StartValue        = new Vector3(panelWidth * 1.5f, position.y, 0);
            tween.EndValue          = new Vector3(0, position.y, 0);
            tweenFromParent         = tween;
        }

        if (tweenFromChild == null)
        {
            dfTweenVector3 tween    = gameObject.AddComponent<dfTweenVector3>();
            tween.Target            = new dfComponentMemberInfo()
            {
                Component = GetComponent<dfControl>(),
                MemberName = "RelativePosition"
            };
            tween.Function          = dfEasingType.QuadEaseOut;
            tween.Length            = 0.5f;
            tween.StartDelay        = 0.2f;
            tween.StartValue        = new Vector3(-panelWidth * 1.5f, position.y, 0);
            tween.EndValue          = new Vector3(0, position.y, 0);
            tweenFromChild = tween;
        }

        // These bindings call TweenHideCompleted and TweenShowCompleted by name when the matching
        // tween raises TweenCompleted.
        dfEventBinding toParentBinding = gameObject.AddComponent<dfEventBinding>();
        toParentBinding.DataSource = new dfComponentMemberInfo { Component = tweenToParent, MemberName = "TweenCompleted" };
        toParentBinding.DataTarget = new dfComponentMemberInfo { Component = this.GetComponent<MenuScreen>(), MemberName = "TweenHideCompleted" };

        dfEventBinding toChildBinding = gameObject.AddComponent<dfEventBinding>();
        toChildBinding.DataSource = new dfComponentMemberInfo { Component = tweenToChild, MemberName = "TweenCompleted" };
        toChildBinding.DataTarget = new dfComponentMemberInfo { Component = this.GetComponent<MenuScreen>(), MemberName = "TweenHideCompleted" };

        dfEventBinding fromParentBinding = gameObject.AddComponent<dfEventBinding>();
        fromParentBinding.DataSource = new dfComponentMemberInfo { Component = tweenFromParent, MemberName = "TweenCompleted" };
        fromParentBinding.DataTarget = new dfComponentMemberInfo { Component = this.GetComponent<MenuScreen>(), MemberName = "TweenShowCompleted" };

        dfEventBinding fromChildBinding = gameObject.AddComponent<dfEventBinding>();
        fromChildBinding.DataSource = new dfComponentMemberInfo { Component = tweenFromChild, MemberName = "TweenCompleted" };
        fromChildBinding.DataTarget = new dfComponentMemberInfo { Component = this.GetComponent<MenuScreen>(), MemberName = "TweenShowCompleted" };
    }

    public void showFromParent()
    {
        // Enabled and shown before playing, since TweenHideCompleted disabled the control at the
        // end of its last exit.
        _thisControl.enabled = true;
        _thisControl.Show();
        tweenFromParent.Play();
        TweenInProgress = true;

        IsCurrentScreen = true;
    }

    public void showFromChild()
    {
        _thisControl.enabled = true;
        _thisControl.Show();
        tweenFromChild.Play();
        TweenInProgress = true;

        IsCurrentScreen = true;
    }

    public void gotoParent()
    {
        // A screen that is not visible is not animated out, but it still stops being the current
        // screen.
        if (_thisControl.IsVisible)
            tweenToParent.Play();

        IsCurrentScreen = false;
    }

    public void gotoChild()
    {
        if (_thisControl.IsVisible)
            tweenToChild.Play();

        IsCurrentScreen = false;
    }

    public void TweenHideCompleted()
    {
        _thisControl.enabled = false;
    }

    public void TweenShowCompleted()
    {
        TweenInProgress = false;
    }
}
