/*
 * Holds the colour palette and the player's chosen index, and gives the AIs every other colour.
 * getLeftSkin and getRightSkin cycle the index with wrap-around and immediately recolour the
 * player.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoBehaviour
{
    public static SkinManager instance;
    public List<Color> colorList = new List<Color>();
    int playerColorIndex;

    void Awake()
    {
        instance = this;
        // Integer Range excludes the upper bound, so any palette index may be picked; the palette
        // needs at least one colour.
        playerColorIndex = Random.Range(0, colorList.Count);
    }

    public void getLeftSkin()
    {
        playerColorIndex--;
        // Wraps around: with eight colours, index 0 moves to 7.
        if (playerColorIndex < 0)
        {
            playerColorIndex = colorList.Count - 1;
        }
        GameController.instance.myPlayerController.skinUpdated();
    }

    public void getRightSkin()
    {
        playerColorIndex++;
        if (playerColorIndex >= colorList.Count)
        {
            playerColorIndex = 0;
        }
        GameController.instance.myPlayerController.skinUpdated();
    }

    public Color getMyPlayerColor()
    {
        return colorList[playerColorIndex];
    }

    public List<Color> getAIColorList()
    {
        // Keeps palette order and omits only the player's index, so eight colours give seven AI
        // colours.
        List<Color> l = new List<Color>();
        for (int i = 0; i < colorList.Count; i++)
        {
            if (i == playerColorIndex)
            {
                continue;
            }
            l.Add(colorList[i]);
        }

        return l;
    }
}
