/*
 * Drives one dfSprite overlay between hidden, dimmed and black states, either directly or through
 * four float tweens. Each animated method stops the opposite tween if it is playing, so the sprite
 * keeps its current opacity instead of being reset. Otherwise it sets the starting opacity and
 * shows the sprite before playing. Black and fade calls bring the sprite to the front, while dim
 * calls leave its order unchanged.
 */
using UnityEngine;

public class DimBack : MonoBehaviour {
  /// <summary>
  /// Opacity for the dimmed state: Dim(true) sets it, and DoDimOff starts from it.
  /// </summary>
  private static float OPACITY = 0.85f;

  public dfTweenFloat FadeIn;
  public dfTweenFloat FadeOut;
  public dfTweenFloat DimIn;
  public dfTweenFloat DimOut;

  private dfSprite _dimBackSprite;

  public void Awake () {
    _dimBackSprite = gameObject.GetComponent<dfSprite>();
  }

  public void Black (bool black) {   // Direct
    if (black) {
      _dimBackSprite.enabled = true;
      _dimBackSprite.Opacity = 1.0f;
      _dimBackSprite.BringToFront();
      _dimBackSprite.Show();
    } else {
      Hide();
    }
  }

  public void Dim (bool dim) {    // Direct
    if (dim) {
      _dimBackSprite.enabled = true;
      _dimBackSprite.Opacity = OPACITY;
      _dimBackSprite.Show();
    } else {
      Hide();
    }
  }

  public void DoDimOff () { 
    if (DimIn.IsPlaying) {
      DimIn.Stop();
    } else {
      _dimBackSprite.enabled = true;
      _dimBackSprite.Opacity = OPACITY;
      _dimBackSprite.Show();
    }
    DimOut.Play();
  }

  public void DoDimOn () {
    if (DimOut.IsPlaying) {
      DimOut.Stop();
    } else {
      _dimBackSprite.enabled = true;
      _dimBackSprite.Opacity = 0.0f;
      _dimBackSprite.Show();
    }
    DimIn.Play();
  }

  public void DoFadeFromBlack () {
    if (FadeOut.IsPlaying) {
      FadeOut.Stop();
    } else {
      _dimBackSprite.enabled = true;
      _dimBackSprite.Opacity = 1.0f;
      _dimBackSprite.BringToFront();
      _dimBackSprite.Show();
    }
    FadeIn.Play();
  }

  public void DoFadeToBlack () {
    if (FadeIn.IsPlaying) {
      FadeIn.Stop();
    } else {
      _dimBackSprite.enabled = true;
      _dimBackSprite.Opacity = 0.0f;
      _dimBackSprite.BringToFront();
      _dimBackSprite.Show();
    }
    FadeOut.Play();
  }

  public void Hide () {
    _dimBackSprite.Hide();
    _dimBackSprite.enabled = false;
  }
}
