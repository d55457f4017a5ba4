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

            // The game's settings name the server; an empty host plays offline.
            string host = c_savefile.instance.GetString("GameMain.host");
            int port = c_savefile.instance.GetInt("GameMain.port");
            if (main is Main_Dev)
            {
                // The developer twin shows its role picker and opens its own link once a role is picked.
                Main_Dev._showGUI = true;
                Main_Dev._onSelectPlayer += delegate(int id)
                {
                    Debug.Log("GameMain selected player " + id);
                    if (!string.IsNullOrEmpty(host))
                    {
                        Main_Dev._onConnectSuccess += delegate() { Main_Dev.Send(new byte[] { 4, 0, 0, 0, 0, 1, 0, 0, 0, (byte)id }); };
                        Main_Dev.StartNetWork(host, port);
                    }
                };
            }
            else if (!string.IsNullOrEmpty(host))
            {
                StartNet(host, port, c_savefile.instance.GetInt("GameMain.bsPort"));
            }
        }

        // Opens the game link and the BS link; once each is up, sends one packet and prints the reply routed back.
        static void StartNet(string host, int port, int bsPort)
        {
            NetProcess.AddCallback_S2C(1, delegate(byte[] data) { Debug.Log("GameMain proxy reply: " + System.BitConverter.ToString(data)); });
            Main._onNetConnectError += delegate(int result)
            {
                if (result == 0)
                    NetProcess.sendDataToLogic(new byte[] { 1, 2, 3 });
            };
            Main.StartNetWork(host, port);

            NetProcessBS.AddCallback_BS2C(1, delegate(byte[] data) { Debug.Log("GameMain BS reply: " + System.BitConverter.ToString(data)); });
            Main.StartBSNetWork(host, bsPort);
            Main._bsOnConnectSuccess += delegate(int result)
            {
                if (result == 0)
                    NetProcessBS.sendDataToBS(new byte[] { 1, 4, 5 });
            };
        }
    }
}
