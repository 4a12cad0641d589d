/*
 * Draws the end-of-game result with immediate-mode GUI: a win or loss heading, the point total,
 * and a button that loads the MainMenu scene. Flexible spaces on both sides and above and below
 * center the column on screen.
 */
using UnityEngine;

public class EndScreen : MonoBehaviour {
  public GUIStyle textStyleBig;
  public GUIStyle textStyle;
  public GUIStyle buttonStyle;

  public void OnGUI () {
    // We are doing all the drawing here. So draw everything
    // in a special area

    GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
    GUILayout.BeginHorizontal();
    GUILayout.FlexibleSpace();
    GUILayout.BeginVertical();
    GUILayout.FlexibleSpace();

    if (GameManager.instance.hasWon) {
      GUILayout.Label("YOU WON!", textStyleBig);
    } else {
      GUILayout.Label("YOU LOST!", textStyleBig);
    }

    GUILayout.Label(GameManager.instance.displayPoints + " points", textStyle);

    if (GUILayout.Button("Main Menu", buttonStyle)) {
      Application.LoadLevel("MainMenu");
    }

    GUILayout.FlexibleSpace();
    GUILayout.EndVertical();
    GUILayout.FlexibleSpace();
    GUILayout.EndHorizontal();
    GUILayout.EndArea();
  }
}
