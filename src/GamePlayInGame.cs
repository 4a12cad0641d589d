/*
 * Lines up the scene's side buttons in a row growing leftward from the rightmost one, after
 * calling StartGame on each.
 */
using UnityEngine;
using System.Collections.Generic;
using Smooth.Slinq;


public class GamePlayInGame : MonoBehaviour
{
    public dfControl BuffList;

    public void UpdateLayout()
    {
        // Name order decides which button takes the rightmost slot.
        List<GameplaySideButton> gameplaySideButtons = FindObjectsOfType<GameplaySideButton>().Slinq()
            .OrderBy(gsb => gsb.gameObject.name)
            .ToList();
        float xAnchor = 0;
        float y = 0;
        float width = 0;
        // The anchor is the largest x, but y and width come from the last button; with no buttons
        // all stay zero.
        foreach (GameplaySideButton it in gameplaySideButtons)
        {
            xAnchor = Mathf.Max(xAnchor, it.GetComponent<dfControl>().RelativePosition.x);
            y = it.GetComponent<dfControl>().RelativePosition.y;
            width = it.GetComponent<dfControl>().Width;
        }
        foreach (GameplaySideButton it in gameplaySideButtons)
        {
            it.StartGame();
        }
        int i = 0;
        foreach (GameplaySideButton it in gameplaySideButtons)
        {
            if (it.Available)
            {
                // Anchor 300 and width 50 place available buttons at 300, 250, 200.
                it.GetComponent<dfControl>().RelativePosition = new Vector3(xAnchor - width * i++, y, 0);
            }
        }

        // With no available button, the buff list takes the side buttons' y.
        if (i == 0)
        {
            Vector3 vec = BuffList.RelativePosition;
            vec.y = y;
            BuffList.RelativePosition = vec;
        }
        
        
    }
}
