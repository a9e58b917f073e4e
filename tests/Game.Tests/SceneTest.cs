using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game from a fresh save folder through the host's scene builders, as a player at the host's prompt.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string saveFolder = Directory.CreateTempSubdirectory("game-test").FullName;

    protected void Start(string scene = "Login") => Host.Start(saveFolder, scene);

    /// <summary>Restarts the program on the same save folder.</summary>
    protected void Restart(string scene = "Login") => Host.Start(saveFolder, scene);

    /// <summary>Starts for the first time, agrees to GDPR, plays as a guest and closes the daily reward.</summary>
    protected void StartAsGuest()
    {
        Start();
        foreach (string command in new[] { "tap gdprPopup/confirmListener", "tap guestLoginButton", "tap CommonPopup/confirmListener", "wait 1",
            "tap CommonPopup/confirmListener", "back" })
            Do(command);
    }

    protected static void Do(string command) => Assert.Null(Host.Command(command.Split(' ')));

    protected static string Text(string name) => Get<UILabel>(name).text;

    protected static MAP_DATA At(int row, int col) => Get<GenerateBackBoard>($"board_{row}_{col}").CurrData;

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static GameObject Find(string name) => Host.Find(name);

    protected static bool Shown(string name) => EngineLoop.AllObjects.Any(g => g.activeInHierarchy && (g.name == name || Host.PathOf(g).EndsWith("/" + name)));

    protected static T Get<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();

    protected static GlobalManager Global => GlobalManager.Instance;

    public void Dispose()
    {
        EngineLoop.Reset();
        Directory.Delete(saveFolder, true);
    }
}
