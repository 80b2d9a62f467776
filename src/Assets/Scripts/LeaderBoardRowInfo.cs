/*
 * References to one leaderboard row's player, leader and elimination images and their texts, wired
 * up by whoever builds the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardRowInfo : MonoBehaviour
{
    public Image playerImage, eliminationImage, playerLeaderImage;
    public Text playerText, playerEliminationText;
}
