// Stand-in for the SDK's platform services: exit dialog, store comment page, cross-promotion, bad-word check, wake-up listener.
using System.Collections.Generic;
using UnityEngine;

namespace welvabex
{
    public delegate void OpenExitGameCallback(bool isSuccess);

    public delegate void OnJumpReturnCallback();

    public delegate void OnAwakenCallback();

    /// <summary>
    /// Dialogs answer on the next frame: the exit dialog is confirmed, the player comes straight back
    /// from the comment page, no app is promoted and the SDK holds no bad words.
    /// </summary>
    public class LyGames
    {
        /// <summary>
        /// The dialogs and pages shown, in order: "exit", "comment", "promot".
        /// </summary>
        public static readonly List<string> Shown = new List<string>();

        /// <summary>
        /// Icon of the promoted app; empty means none (a test may set one).
        /// </summary>
        public static string PromotAppIconPath = "";

        private static OnAwakenCallback s_onAwaken;
        private static GameObject s_listener;

        /// <summary>
        /// Whether the SDK offers its exit dialog (a test may say it does not).
        /// </summary>
        public static bool OffersExitGame = true;

        public static bool isExitGame()
        {
            return OffersExitGame;
        }

        public static void openExitGame(OpenExitGameCallback callback)
        {
            Shown.Add("exit");
            LyThread.runOnAppMainThread(() => callback(true));
        }

        public static bool isComment()
        {
            return true;
        }

        public static void openComment(OnJumpReturnCallback callback)
        {
            Shown.Add("comment");
            LyThread.runOnAppMainThread(() => callback());
        }

        public static bool isBadWord(string word)
        {
            return false;
        }

        public static string getPromotAppIconPath()
        {
            return PromotAppIconPath;
        }

        public static void openPromotApp()
        {
            Shown.Add("promot");
        }

        /// <summary>
        /// The callback runs each time the app comes back from the background.
        /// </summary>
        public static void setOnAwakenListener(OnAwakenCallback callback)
        {
            s_onAwaken = callback;
            if (s_listener == null)
            {
                s_listener = new GameObject("[LyGames]");
                s_listener.AddComponent<LyGamesListener>();
                Object.DontDestroyOnLoad(s_listener);
            }
        }

        internal static void OnAwaken()
        {
            if (s_onAwaken != null)
            {
                s_onAwaken();
            }
        }
    }

    internal class LyGamesListener : MonoBehaviour
    {
        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                LyGames.OnAwaken();
            }
        }
    }
}
