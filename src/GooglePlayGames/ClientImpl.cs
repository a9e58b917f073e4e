/*
 * Declares ReportProgress, an assembly-internal callback shape that takes a string id and a double
 * progress, and reports the outcome through an Action<bool>.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Achievements;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Nearby;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.Native.PInvoke;
using UnityEngine;

namespace GooglePlayGames
{
	internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
