// Stand-in for the SDK's shared C# pieces: main-thread posting, string marshalling, event parameters, native ad data.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace welvabex
{
    public delegate string CreateStringDelegate(string value);

    public class LyThread
    {
        /// <summary>
        /// Runs the action at the start of the next frame, on the frame loop's thread.
        /// </summary>
        public static void runOnAppMainThread(Action action)
        {
            Host.Post(action);
        }
    }

    public class LyUtil
    {
        /// <summary>
        /// Handed to the native side to build the managed string it returns.
        /// </summary>
        public static readonly CreateStringDelegate createStringDelegate = value => value;
    }

    public class LyParam
    {
        private readonly Dictionary<string, string> mValues;

        public LyParam(Dictionary<string, string> values)
        {
            mValues = values ?? new Dictionary<string, string>();
        }

        /// <summary>
        /// The attributes as one JSON object.
        /// </summary>
        public string toString()
        {
            return JsonSerializer.Serialize(mValues);
        }
    }

    public interface INativeAdData
    {
        string getTitle();

        string getDesc();

        string getIconUrl();

        string getImgUrl();

        string getLogoUrl();

        void onExposured();

        void onClicked();

        void destroy();
    }
}
