/*
 * Drives the ranked leaderboard UI from a roster of all players, sorted by score and mapped row by
 * row onto leaderBoardRowInfoList. GameController calls init once its players exist. It then calls
 * arrangeList, updateToKillTimer, getPcAtIndex and resetAll during the elimination countdown. Row
 * i shows the i-th player after the latest sort, so the row list needs at least as many entries as
 * there are players.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardManager : MonoBehaviour
{
    public static LeaderBoardManager instance;
    public List<LeaderBoardRowInfo> leaderBoardRowInfoList = new List<LeaderBoardRowInfo>();

    List<PlayerController> allPlayerList = new List<PlayerController>();

    float recheckTime = 1f;

    void Awake()
    {
        instance = this;
    }

    public void init()
    {
        allPlayerList.Clear();
        // Must run after GameController has built its AI list, since the list is copied at call
        // time.
        allPlayerList.AddRange(GameController.instance.aiPlayerList);
        allPlayerList.Add(GameController.instance.myPlayerController);
    }

    // Update is called once per frame
    public void Update()
    {
    }

    public void arrangeList()
    {
        // Sorts highest score first through PlayerController.CompareTo.
        allPlayerList.Sort();

        for (int i = 0; i < allPlayerList.Count; i++)
        {
            PlayerController p = allPlayerList[i];
            LeaderBoardRowInfo row = leaderBoardRowInfoList[i];

            if (!p.isPlayerKilled())
            {
                row.playerImage.gameObject.SetActive(true);
                row.playerText.text = "%" + p.getCompletePercentage();
                row.playerImage.color = p.playerColor;
            }
            else
            {
                row.playerImage.gameObject.SetActive(false);
            }
        }
    }

    public void updateToKillTimer(int currentStepToKill, int currentStepTimer)
    {
        arrangeList();

        LeaderBoardRowInfo rowToKill = null;
        PlayerController playerToKill = null;

        for (int i = 0; i < allPlayerList.Count; i++)
        {
            PlayerController p = allPlayerList[i];
            LeaderBoardRowInfo row = leaderBoardRowInfoList[i];

            row.eliminationImage.gameObject.SetActive(false);
            row.playerLeaderImage.gameObject.SetActive(false);

            // The leader marker goes on row 0 only if that player is alive. The loop leaves
            // rowToKill on the last living row, the next player to be removed, whose text then
            // reads e.g. "<name> will be eliminated in 5 secs".
            if (!p.isPlayerKilled())
            {
                if (i == 0)
                {
                    row.playerLeaderImage.gameObject.SetActive(true);
                }
                rowToKill = row;
                playerToKill = p;
            }
        }

        rowToKill.eliminationImage.gameObject.SetActive(true);
        rowToKill.playerEliminationText.text = playerToKill.playerName + " will be eliminated in " + currentStepTimer + " secs";
    }

    public PlayerController getPcAtIndex(int playerIndex)
    {
        arrangeList();

        // Counts living players in ranked order and returns the one where the count reaches
        // playerIndex, so index 1 is the top survivor; returns null if fewer are alive.
        int counter = 0;
        for (int i = 0; i < allPlayerList.Count; i++)
        {
            if (!allPlayerList[i].isPlayerKilled())
            {
                counter++;
            }

            if (counter == playerIndex)
            {
                return allPlayerList[i];
            }
        }

        return null;
    }

    public void resetAll()
    {
        for (int i = 0; i < allPlayerList.Count; i++)
        {
            PlayerController p = allPlayerList[i];
            LeaderBoardRowInfo row = leaderBoardRowInfoList[i];

            row.eliminationImage.gameObject.SetActive(false);
            row.playerLeaderImage.gameObject.SetActive(false);
        }
    }
}
