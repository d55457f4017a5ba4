// Stand-in for the hot-fix game logic (GameMain.dll): its entry point, and no more than the start needs.
using UnityEngine;

namespace GameMain
{
    public class GameMain
    {
        public static int frames = 0;

        public static void Start_CallFromUnity(MonoBehaviour main)
        {
            Debug.Log("GameMain started from " + main.GetType().Name);

            // The game logic drives its frames through the engine layer's hooks and timers.
            Main._update += delegate(float dt) { frames++; };
            TimeManager.Begin(1f, delegate()
            {
                Debug.Log("GameMain timer: " + frames + " frames");
                return -1f;
            });

            if (main is Main_Dev)
            {
                Main_Dev._showGUI = true;
                Main_Dev._onSelectPlayer += delegate(int id) { Debug.Log("GameMain selected player " + id); };
            }
        }
    }
}
