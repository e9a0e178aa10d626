// Stand-in for the Unity engine: SceneManager. Scenes are not written: each loaded scene starts empty but for its Main Camera and EventSystem.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Queue<AsyncOperation> loads = new Queue<AsyncOperation>();

        /// <summary>Progress climbs to 0.9 over three frames and waits there for allowSceneActivation;
        /// activation destroys every root object not kept by DontDestroyOnLoad.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            loads.Enqueue(op);
            return op;
        }

        internal static void Advance()
        {
            if (loads.Count == 0)
            {
                return;
            }
            AsyncOperation op = loads.Peek();
            if (op.progress < 0.9f)
            {
                op.progress = System.Math.Min(0.9f, op.progress + 0.3f);
            }
            else if (op.allowSceneActivation)
            {
                loads.Dequeue();
                foreach (GameObject root in Host.roots.ToArray())
                {
                    if (!root.keepOnLoad)
                    {
                        Object.DestroyImmediate(root);
                    }
                }
                Open();
                op.progress = 1f;
                op.isDone = true;
            }
        }

        internal static void Open()
        {
            GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0f, 0f, -10f);
            camera.AddComponent<Camera>();
            new GameObject("EventSystem").AddComponent<EventSystems.EventSystem>();
        }
    }
}
