/*
 * Saves a PNG screenshot when F9 is pressed. Update only sets a flag. The capture happens in
 * OnPostRender, after rendering, and reads the whole screen into a file in the data folder named
 * with a timestamp.
 */
using System;
using System.IO;
using UnityEngine;

public class ScreenGrabber : MonoBehaviour {
  #region Fields

  private bool _doGrab;

  #endregion

  #region Updates

  private void Update () {
    if (Input.GetKeyDown(KeyCode.F9)) {
      _doGrab = true;
    }
  }

  private void OnPostRender () {
    if (_doGrab) {
      _doGrab = false;
      var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
      tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
      tex.Apply();
      var stamp = DateTime.Now.ToString("yyyyMMddHHmmssffff");
      var bytes = tex.EncodeToPNG();
      File.WriteAllBytes(Application.dataPath + "/RS_Screen_" + stamp + ".png", bytes);
      Destroy(tex);
    }
  }

  #endregion
}
