/*
 * Runs the menu flow across three UI panels. A start click shows a three-second countdown, then
 * switches to the in-game panel and starts GameController; gameOver returns to the menu and resets
 * it. Awake publishes a static instance for other scripts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public GameObject mainMenuPanel, beforeStartPanel, inGamePanel;
    public Text beforeStartRemainingTimeText;
    public static UIController instance;
    private void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    private void Start()
    {
        mainMenuPanel.SetActive(true);
    }

    public void startClicked(){
        mainMenuPanel.SetActive(false);
        inGamePanel.SetActive(false);
        beforeStartPanel.SetActive(true);

        // Stopping by name first makes a repeated click restart the countdown at 3 rather than run
        // two timers at once.
        StopCoroutine("gameStartTimer");
        StartCoroutine("gameStartTimer");
        
    }
    IEnumerator gameStartTimer(){
        float remainingTime = 3;
        beforeStartRemainingTimeText.text = Mathf.CeilToInt(remainingTime).ToString();
        while(true){
            remainingTime -= Time.deltaTime;
            // CeilToInt rounds up, so 2.4 seconds left displays as 3.
            beforeStartRemainingTimeText.text = Mathf.CeilToInt(remainingTime).ToString();
            if(remainingTime <= 0){
                // A long last frame can push remainingTime below -1, where CeilToInt would show a
                // negative number.
                beforeStartRemainingTimeText.text = "0";
                beforeStartPanel.SetActive(false);
                inGamePanel.SetActive(true);
                GameController.instance.startClicked();
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public void gameOver(bool isWinner){
        mainMenuPanel.SetActive(true);
        inGamePanel.SetActive(false);
        beforeStartPanel.SetActive(false);
        GameController.instance.reset();
    }
}

public enum GameStates{
    MAIN_MENU, IN_GAME
}
