// The start: does the Unity editor's part. It lays out the scene in code and plays it frame by frame from typed commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Es.InkPainter;

public static class Program
{
    /// <summary>
    /// One simulated frame lasts 0.02 s, so wait(1) plays 50 frames and wait(3.1f) plays 155.
    /// </summary>
    public const float frameTime = 0.02f;
    /// <summary>
    /// skinNames and skins are parallel arrays: colourName finds a colour's index in skins and
    /// prints the name at the same index.
    /// </summary>
    public static readonly string[] skinNames = { "red", "orange", "yellow", "green", "cyan", "blue", "purple", "pink" };
    public static readonly Color[] skins =
    {
        new Color(1, 0, 0), new Color(1, 0.5f, 0), new Color(1, 1, 0), new Color(0, 1, 0),
        new Color(0, 1, 1), new Color(0, 0, 1), new Color(0.5f, 0, 1), new Color(1, 0.4f, 0.7f)
    };

    /// <summary>
    /// Clear first empties the object list, timers, time and mouse state, so calling this again, as
    /// the tests do for each boot, starts a fresh scene. No Awake or Start runs here; the stub
    /// defers them to the next Engine.Frame, so every field set below is in place before they run.
    /// </summary>
    public static void buildScene()
    {
        Engine.Clear();
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject floor = new GameObject("Floor");
        // A 20 by 20 collider at the origin makes the stub Raycast map x and z from -10 to 10 onto
        // texture coordinates 0 to 1; for example x = 5 gives u = 5 / 20 + 0.5 = 0.75.
        floor.AddComponent<BoxCollider>().size = new Vector3(20, 0, 20);
        GameObject player = new GameObject("Player");
        player.AddComponent<Renderer>();
        GameController gameController = new GameObject("GameController").AddComponent<GameController>();
        gameController.myPlayerController = player.AddComponent<PlayerController>();
        gameController.inkCanvas = floor.AddComponent<InkCanvas>();
        // The colour list gets the eight skins in the same order as skins, so indices line up with
        // skinNames.
        new GameObject("SkinManager").AddComponent<SkinManager>().colorList.AddRange(skins);
        new GameObject("NameManager").AddComponent<NameManager>();
        AdManager ads = new GameObject("AdManager").AddComponent<AdManager>();
        ads.gdprPanel = new GameObject("GDPR panel");
        // show prints this text while the panel is active, which tells a user which click command
        // answers the consent question.
        ads.gdprPanel.AddComponent<Text>().text = "may ads be personalised? (click AdManager gdprAcceptClicked or gdprDeclineClicked)";
        ads.gdprPanel.SetActive(false);
        new GameObject("NotificationManager").AddComponent<NotificationManager>();
        LeaderBoardManager leaderBoard = new GameObject("LeaderBoard").AddComponent<LeaderBoardManager>();
        // Eight rows are built; each row's playerImage sits on a second object also named "Row i",
        // and its elimination and leader images start hidden.
        for (int i = 1; i <= 8; i++)
        {
            LeaderBoardRowInfo row = new GameObject("Row " + i).AddComponent<LeaderBoardRowInfo>();
            row.playerImage = new GameObject("Row " + i).AddComponent<Image>();
            row.playerText = row.playerImage.gameObject.AddComponent<Text>();
            row.eliminationImage = new GameObject("Elimination " + i).AddComponent<Image>();
            row.playerEliminationText = row.eliminationImage.gameObject.AddComponent<Text>();
            row.playerLeaderImage = new GameObject("Leader " + i).AddComponent<Image>();
            row.eliminationImage.gameObject.SetActive(false);
            row.playerLeaderImage.gameObject.SetActive(false);
            leaderBoard.leaderBoardRowInfoList.Add(row);
        }
        UIController ui = new GameObject("UI").AddComponent<UIController>();
        ui.mainMenuPanel = new GameObject("Main menu panel");
        ui.beforeStartPanel = new GameObject("Before start panel");
        // The countdown text sits on the before-start panel itself, so show prints it whenever
        // that panel is active.
        ui.beforeStartRemainingTimeText = ui.beforeStartPanel.AddComponent<Text>();
        ui.inGamePanel = new GameObject("In game panel");
        ui.beforeStartPanel.SetActive(false);
        ui.inGamePanel.SetActive(false);
    }

    public static void wait(float seconds)
    {
        // Rounding instead of truncating keeps wait(1) at 50 frames even if the float quotient
        // lands just under 50; zero or negative seconds play no frame.
        for (int i = (int)Math.Round(seconds / frameTime); i > 0; i--)
        {
            Engine.Frame(frameTime);
        }
    }

    static string colourName(Color c)
    {
        int i = Array.IndexOf(skins, c);
        // Colours match only when all four components are exactly equal; any other colour prints
        // as its RGBA values.
        return i < 0 ? c.ToString() : skinNames[i];
    }

    static void show()
    {
        Console.WriteLine("state: " + GameController.instance.gameState);
        UIController ui = UIController.instance;
        // The ad manager's consent panel is listed with the UI panels; a panel without a Text
        // component prints "shown".
        foreach (GameObject panel in new[] { ui.mainMenuPanel, ui.beforeStartPanel, ui.inGamePanel, AdManager.instance.gdprPanel }.Where(p => p.activeSelf))
        {
            Console.WriteLine(panel.name + ": " + (panel.GetComponent<Text>()?.text ?? "shown"));
        }
        foreach (LeaderBoardRowInfo row in LeaderBoardManager.instance.leaderBoardRowInfoList)
        {
            // A row whose player image is hidden prints "hidden", and the leader and elimination
            // parts are appended only while their images are active.
            string line = row.playerImage.gameObject.activeSelf ? row.playerText.text + " " + colourName(row.playerImage.color) : "hidden";
            line += row.playerLeaderImage.gameObject.activeSelf ? ", leader" : "";
            line += row.eliminationImage.gameObject.activeSelf ? ", " + row.playerEliminationText.text : "";
            Console.WriteLine(row.gameObject.name + ": " + line);
        }
        // Prepend lists the player first, then the AIs, skipping inactive ones.
        foreach (PlayerController p in GameController.instance.aiPlayerList.Prepend(GameController.instance.myPlayerController).Where(p => p.gameObject.activeSelf))
        {
            // C# % keeps the sign, so an angle of -90 prints as -90, not 270.
            Console.WriteLine("player " + p.playerName + " " + colourName(p.playerColor) + " at " + p.transform.position + " facing " + (p.transform.eulerAngles.y % 360).ToString("0"));
        }
        // The canvas array starts as default colours, so any other value counts as painted; cells
        // are grouped and counted per colour.
        var painted = GameController.instance.inkCanvas.cells.Cast<Color>().Where(c => c != default(Color)).GroupBy(c => c);
        Console.WriteLine("canvas cells: " + string.Join(", ", painted.Select(g => colourName(g.Key) + " " + g.Count())));
    }

    static void run(string[] words)
    {
        // A command with too few words throws IndexOutOfRangeException and a bad number throws
        // FormatException; Main catches both.
        switch (words[0])
        {
            case "click":
                // The first component in object order whose type name matches is used, for example
                // "click AdManager gdprAcceptClicked".
                Component target = Engine.objects.SelectMany(o => o.components).FirstOrDefault(c => c.GetType().Name == words[1]);
                // This lookup finds only public instance methods that take no parameters.
                System.Reflection.MethodInfo method = target?.GetType().GetMethod(words[2], Type.EmptyTypes);
                if (method == null)
                {
                    Console.WriteLine("no such button: " + words[1] + " " + words[2]);
                    return;
                }
                // An exception thrown inside the invoked method arrives wrapped in
                // TargetInvocationException, which Main's filter does not catch.
                object result = method.Invoke(target, null);
                if (result != null)
                {
                    // A method that returns a value, such as a bool, has it printed; void methods
                    // return null and print nothing.
                    Console.WriteLine(result);
                }
                break;
            case "press":
            case "drag":
                // press and drag do the same thing; the first frame that sees mouseHeld without
                // heldLastFrame reports a button-down, so a drag with no earlier press also acts
                // as a press.
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                Input.mouseHeld = true;
                break;
            case "release":
                Input.mouseHeld = false;
                break;
            case "wait":
                wait(float.Parse(words[1]));
                break;
            case "show":
                show();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0] + " (click, press, drag, release, wait, show)");
                break;
        }
    }

    public static void Main()
    {
        buildScene();
        // One frame before reading input gives every behaviour its Awake, the active ones Start
        // and one Update, so show has state to print.
        Engine.Frame(frameTime);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces give no empty words, and a blank line gives no words and is skipped.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words.Length > 0)
                {
                    run(words);
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                // Other exceptions are not caught here and end the program.
                Console.WriteLine("bad argument: " + line);
            }
        }
    }
}
