/*
 * Runs an elimination round in which eight painters, the player plus seven clones of it driven as
 * AIs, move around a square map. Players are removed one by one from the bottom of the
 * leaderboard. Start builds the AIs, spreads everyone out and hands the roster to
 * LeaderBoardManager. startClicked resets every player and launches the elimination coroutine,
 * gameOver reports the result to UIController and shows an interstitial, and reset prepares the
 * board for another round. minX to maxZ are the play-area bounds that PlayerController clamps to
 * and draws AI targets from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;

public class GameController : MonoBehaviour
{
    public GameStates gameState;
    public PlayerController myPlayerController;
    public List<PlayerController> aiPlayerList = new List<PlayerController>();

    public float minX;
    public float maxX;
    public float minZ;
    public float maxZ;

    public Es.InkPainter.InkCanvas inkCanvas;

    public static GameController instance;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        GameAnalytics.Initialize();

        gameState = GameStates.MAIN_MENU;

        minX = -10f;
        maxX = 10f;
        minZ = -10f;
        maxZ = 10f;

        // The list leaves out the player's colour and must still hold at least seven entries, so
        // SkinManager needs eight or more colours.
        List<Color> colorList = SkinManager.instance.getAIColorList();

        for (int i = 0; i < 7; i++)
        {
            // AIs are clones of the player object; isMyPlayer is set only after this loop, so the
            // clones are made before the player is marked.
            GameObject aiPlayerGO = Instantiate(myPlayerController.gameObject);
            PlayerController p = aiPlayerGO.GetComponent<PlayerController>();
            p.transform.position = getRandomPositionForPlacement();
            p.initAIBeforeGame(colorList[i]);
            aiPlayerList.Add(p);
        }

        myPlayerController.isMyPlayer = true;
        myPlayerController.skinUpdated();

        myPlayerController.transform.position = getRandomPositionForPlacement();
        myPlayerController.updateCamera();

        LeaderBoardManager.instance.init();
    }

    public void startClicked()
    {
        List<Color> colorList = SkinManager.instance.getAIColorList();

        // Colours are fetched again because the player may have changed skin in the menu, which
        // changes which colour is left out for the AIs.
        for (int i = 0; i < aiPlayerList.Count; i++)
        {
            aiPlayerList[i].initAIBeforeGame(colorList[i]);
            aiPlayerList[i].startGameClicked();
        }

        myPlayerController.startGameClicked();

        gameState = GameStates.IN_GAME;

        StopCoroutine("startGameOverControllerThread");
        StartCoroutine("startGameOverControllerThread");

        LeaderBoardManager.instance.resetAll();
        LeaderBoardManager.instance.arrangeList();
    }

    Vector3 getRandomPositionForPlacement()
    {
        // Tries up to 500 random points and falls back to the last one tried, so a position is
        // returned even when no spot is 3 units clear.
        int forceBreak = 500;
        Vector3 pos = new Vector3(Random.Range(minX, maxX), 0.5f, Random.Range(minZ, maxZ));
        while (forceBreak > 0)
        {
            pos = new Vector3(Random.Range(minX, maxX), 0.5f, Random.Range(minZ, maxZ));
            if (checkForAwayness(pos))
            {
                return pos;
            }
            forceBreak--;
        }

        return pos;
    }

    public Vector3 getRandomPositionOnMap()
    {
        return new Vector3(Random.Range(minX, maxX), 0.5f, Random.Range(minZ, maxZ));
    }

    bool checkForAwayness(Vector3 pos)
    {
        float awayness = 3;
        // Only AI positions are checked, not the player's, and during reset an AI can reject a
        // spot near its own old position.
        foreach (PlayerController p in aiPlayerList)
        {
            if (Vector3.Distance(p.transform.position, pos) < awayness)
            {
                return false;
            }
        }

        return true;
    }

    IEnumerator startGameOverControllerThread()
    {
        // With 8 players, the bottom-ranked survivor is removed at each step: 20 s for the first
        // step, then 12 s each. Seven eliminations therefore take 20 + 6 × 12 = 92 s, and the
        // player wins if still alive when only one remains.
        int currentStepToKill = 8;

        int currentStepTimer = getCurrentStepTime(currentStepToKill);

        while (true)
        {
            yield return new WaitForSeconds(1f);
            currentStepTimer--;

            //updateToKillTimer
            if (currentStepToKill != 8)
            {
                LeaderBoardManager.instance.updateToKillTimer(currentStepToKill, currentStepTimer);
            }
            else if (currentStepTimer <= 10)
            {
                LeaderBoardManager.instance.updateToKillTimer(currentStepToKill, currentStepTimer);
            }

            if (currentStepTimer <= 0)
            {
                killPlayer(currentStepToKill);

                if (myPlayerController.isPlayerKilled())
                {
                    gameOver(false);
                    break;
                }

                currentStepToKill--;
                currentStepTimer = getCurrentStepTime(currentStepToKill);

                // After the kill at step 2 the count drops to 1, meaning one survivor is left, so
                // the round ends as a win.
                if (currentStepToKill == 1)
                {
                    gameOver(true);
                    break;
                }
            }
        }
    }

    public void killPlayer(int currentStepToKill)
    {
        LeaderBoardManager.instance.resetAll();
        // Step n picks the n-th survivor in ranking order, which with n survivors left is the
        // lowest score.
        PlayerController pc = LeaderBoardManager.instance.getPcAtIndex(currentStepToKill);
        Debug.Log(" $$$ Trying to kill :" + currentStepToKill);

        pc.kill();
    }

    void gameOver(bool isWinner)
    {
        LeaderBoardManager.instance.resetAll();
        gameState = GameStates.MAIN_MENU;
        StopCoroutine("startGameOverControllerThread");

        UIController.instance.gameOver(isWinner);
        // An interstitial is requested at every round end, regardless of the ad delay.
        AdManager.instance.showAdForSure();
    }

    public void reset()
    {
        // Only the player is reactivated here; eliminated AIs stay hidden until startGameClicked
        // reactivates them at the next start.
        myPlayerController.gameObject.SetActive(true);

        inkCanvas.ResetPaint();

        List<Color> colorList = SkinManager.instance.getAIColorList();

        for (int i = 0; i < aiPlayerList.Count; i++)
        {
            PlayerController p = aiPlayerList[i];
            p.transform.position = getRandomPositionForPlacement();
            p.initAIBeforeGame(colorList[i]);
        }
    }

    int getCurrentStepTime(int currentStepToKill)
    {
        if (currentStepToKill == 8)
        {
            return 20;
        }
        else
        {
            return 12;
        }
    }
}
