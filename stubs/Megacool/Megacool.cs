// Stand-in for the Megacool SDK: sharing completes at once; recording and the GIF preview keep their state only.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MegacoolEvent
{
    public string SenderUserId, ReceiverUserId;
    public bool FirstSession;
    public Uri Url;

    public bool IsFirstSession { get { return FirstSession; } }
}

public class MegacoolShareConfig
{
    // A MegacoolSharingStrategy: that enum is declared in the game's own GameData.cs.
    public Enum Strategy;
    public string Message;
}

public class MegacoolConfiguration
{
    public static readonly MegacoolConfiguration Instance = new MegacoolConfiguration();
    public string sharingText;
}

public class MegacoolPreviewFrame
{
}

public class MegacoolGifPreview : MonoBehaviour
{
    public bool IsPreviewing { get; private set; }

    public void StartPreview() { IsPreviewing = true; }

    public void StopPreview() { IsPreviewing = false; }
}

public class Megacool
{
    public static Megacool Instance { get; private set; } = new Megacool();

    static Megacool()
    {
        EngineLoop.Resetting += () => Instance = new Megacool();
    }
    /// <summary>
    /// No code in this stub raises these events or the instance events ReceivedShareOpened,
    /// SentShareOpened and LinkClicked, so their handlers never run.
    /// </summary>
    public static event Action<MegacoolEvent> OnReceivedShareOpened, OnSentShareOpened;
    public event Action<MegacoolEvent> ReceivedShareOpened, SentShareOpened, LinkClicked;
    public event Action CompletedSharing;

    readonly List<MegacoolShareConfig> shares = new List<MegacoolShareConfig>();
    public bool IsRecording { get; private set; }

    public void Start() { Debug.Log("Megacool started"); }

    public void StartRecording() { IsRecording = true; }

    public void StopRecording() { IsRecording = false; }

    public void Share(MegacoolShareConfig config)
    {
        shares.Add(config);
        Debug.Log("Megacool share: " + config.Message);
        CompletedSharing?.Invoke();
    }

    public void GetShares(Action<List<MegacoolShareConfig>> done)
    {
        done?.Invoke(new List<MegacoolShareConfig>(shares));
    }
}
