/*
 * Gives a menu a pair of full-screen overlays and runs callbacks once their fades are reported
 * done. Awake sizes the child DimBack as a front layer and clones it as a back layer. It then
 * strips hover event bindings. Start fades the front layer in from black. DoFadeOut and DoDimOff
 * store a callback and start an animation; the stored callback runs only when FadeOutDone or
 * DimOffDone is called. Without a DimBack child, both run their callback at once.
 */
using UnityEngine;

public class BaseMenuSystem : MonoBehaviour {
  private System.Action _fadeOutFunction;
  private System.Action _dimOffFunction;

  public DimBack FrontDim {
    get;
    private set;
  }

  public DimBack BackDim {
    get;
    private set;
  }

  public virtual void Awake () {
    FrontDim = GetComponentInChildren<DimBack>();

    if (FrontDim != null) {
      var fdSprite = FrontDim.GetComponent<dfSprite>();
      var manager = fdSprite.GetManager();
      var size = manager.GetScreenSize();
      // The 1.1 factor makes the overlay 10% larger than the screen on each axis, so 1920x1080
      // becomes 2112x1188.
      fdSprite.Width = size.x * 1.1f;
      fdSprite.Height = size.y * 1.1f;
      fdSprite.BringToFront();
      fdSprite.gameObject.name = "DimFront_Black";

      // The clone is registered with this object's dfGUIManager and sent to the back, so it sits
      // behind the menu while the front copy stays on top.
      BackDim = (DimBack)Instantiate(FrontDim);
      var bdSprite = BackDim.GetComponent<dfSprite>();
      GetComponent<dfGUIManager>().AddControl(bdSprite);
      bdSprite.SendToBack();
      bdSprite.Width = size.x * 1.1f;
      bdSprite.Height = size.y * 1.1f;
      bdSprite.gameObject.name = "DimBack_Opacity";
    }
    
    UpdateEventBinders();
  }

  public virtual void Start () {
    // Without a DimBack child there is nothing to fade.
    if (FrontDim != null) {
      FrontDim.DoFadeFromBlack();
    }
  }

  public void DoFadeOut (System.Action fadeOutFunction) {
    if (FrontDim != null) {
      _fadeOutFunction = fadeOutFunction;
      FrontDim.DoFadeToBlack();

      return;    // Fade will alert out function
    }
    if (fadeOutFunction != null) {
      fadeOutFunction();
    }
  }

  public void FadeOutDone () {
    if (_fadeOutFunction != null) {
      _fadeOutFunction();
    }
  }

  public void DoDimOff (System.Action dimOffFunction) {
    if (FrontDim != null) {
      _dimOffFunction = dimOffFunction;
      // The null check is on FrontDim but the call is on BackDim; Awake sets both together or
      // neither.
      BackDim.DoDimOff();

      return;    // Fade will alert out function
    }
    if (dimOffFunction != null) {
      dimOffFunction();
    }
  }

  public void DimOffDone () {
    if (_dimOffFunction != null) {
      _dimOffFunction();
    }
  }

  public void UpdateEventBinders () {
    var eventBinders = GetComponentsInChildren<dfEventBinding>();

    foreach (var eb in eventBinders) {
      if (eb.DataSource.MemberName == "MouseLeave" || eb.DataSource.MemberName == "MouseEnter") {
        Destroy(eb);    // No Mouse, we feel safer
      }
    }
  }

}
