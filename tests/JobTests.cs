// One test a job of shared/JOBS.md, through the example's scene; the engine is static, so tests run one at a time.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    readonly StringWriter log = new StringWriter();

    public JobTests()
    {
        System.Console.SetOut(log);
        Random.InitState(1);
        Program.buildScene();
        Engine.Frame(Program.frameTime);
        Engine.Frame(Program.frameTime);
    }

    [Fact]
    public void bootPlacesSevenColouredAIsAndShowsMainMenu()
    {
        GameController game = GameController.instance;
        PlayerController player = game.myPlayerController;
        Assert.Contains("GameAnalytics initialised", log.ToString());
        Assert.Equal(SkinManager.instance.getAIColorList(), game.aiPlayerList.Select(p => p.GetComponent<Renderer>().material.color));
        for (int i = 0; i < 7; i++)
        {
            Vector3 pos = game.aiPlayerList[i].transform.position;
            Assert.InRange(pos.x, -10, 10);
            Assert.InRange(pos.z, -10, 10);
            Assert.All(game.aiPlayerList.Take(i), p => Assert.True(Vector3.Distance(p.transform.position, pos) >= 3));
        }
        Assert.Equal(SkinManager.instance.getMyPlayerColor(), player.GetComponent<Renderer>().material.color);
        Assert.Equal(player.transform.position + new Vector3(0, 4.5f, -4), Camera.main.transform.position);
        Assert.NotNull(LeaderBoardManager.instance.getPcAtIndex(8));
        Assert.True(UIController.instance.mainMenuPanel.activeSelf);
    }
}
