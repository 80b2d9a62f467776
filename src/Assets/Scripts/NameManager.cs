/*
 * Supplies player names: a random pick from nameList, which can skip every name already held by an
 * AI player or by the player, and the fixed playerName. The skip reads GameController.instance, so
 * it needs that controller and its player lists in place before it is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class NameManager : MonoBehaviour
{
    public static NameManager instance;
    public List<string> nameList = new List<string> { "Alex", "Bella", "Carlos", "Daria", "Emre", "Fiona", "Gus", "Hana", "Ivan", "Jade", "Kemal", "Luna" };
    public string playerName = "You";

    void Awake()
    {
        instance = this;
    }

    public string getRandomName(bool canRepeat)
    {
        List<string> l = new List<string>(nameList);
        if (!canRepeat)
        {
            foreach (PlayerController p in GameController.instance.aiPlayerList)
            {
                // List.Remove drops only the first equal entry and does nothing for a name that is
                // not in the list, such as an AI that has no name yet.
                l.Remove(p.playerName);
            }
            l.Remove(GameController.instance.myPlayerController.playerName);
        }

        // The int Range excludes its upper bound, so every index of l can be picked; if every name
        // is taken, l is empty, Range(0, 0) gives 0 and l[0] throws ArgumentOutOfRangeException.
        return l[Random.Range(0, l.Count)];
    }

    public string getPlayerName()
    {
        return playerName;
    }
}
