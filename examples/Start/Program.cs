// The host of the program's start: does Unity's part and no more. As the game's packager it places the
// GameMain.dll where Main finds it (encrypted as GameMain.dll.bytes for Main, plain for the developer twin
// Main_Dev) and the game's settings, pointing the game and BS links at the game server stand-in it starts on
// this machine; as the engine it creates the scene objects Main needs, runs the player loop and exits.
//   dotnet run --project examples/Start [frames] [--dev]
using System;
using System.IO;
using System.Threading;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        int frames = args.Length > 0 && args[0] != "--dev" ? int.Parse(args[0]) : 100;
        bool dev = Array.IndexOf(args, "--dev") >= 0;

        string root = Path.Combine(Path.GetTempPath(), "btengine-start");
        Application.dataPath = Path.Combine(root, "Data");
        Application.persistentDataPath = Path.Combine(root, "Persistent");
        string assets = Path.Combine(Application.dataPath, "assets");
        Directory.CreateDirectory(assets);
        Directory.CreateDirectory(Application.persistentDataPath);

        byte[] dll = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "GameMain.dll"));
        File.WriteAllBytes(Path.Combine(assets, "GameMain.dll"), dll);
        ResourcesVersion.EncryptDll(dll, "1.98.99");
        File.WriteAllBytes(Path.Combine(assets, "GameMain.dll.bytes"), dll);

        GameServer.Server server = new GameServer.Server();
        server.Start(0, 0);
        string resources = Path.Combine(root, "Resources");
        Directory.CreateDirectory(resources);
        string settings = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "c_savefile.json")).TrimEnd().TrimEnd('}');
        File.WriteAllText(Path.Combine(resources, "c_savefile.json"), settings + string.Format(
            ",\n    \"GameMain.host\": \"127.0.0.1\",\n    \"GameMain.port\": {0},\n    \"GameMain.bsPort\": {1}\n}}", server.GamePort, server.BsPort));
        Resources.Roots.Insert(0, resources);

        // The scene: the start object and its log overlay, set up as the scene file holds them.
        GameObject myDebug = new GameObject("MyDebug");
        myDebug.AddComponent<MyDebug>();
        GameObject start = new GameObject(dev ? "Main_Dev" : "Main");
        start.SetActive(false);
        if (dev)
        {
            Main_Dev mainDev = start.AddComponent<Main_Dev>();
            mainDev._runType = emRunType.rt_multiplayer_dev;
            mainDev._guiSkin = new GUISkin();
        }
        else
        {
            start.AddComponent<Main>().mMyDebugGameObject = myDebug;
        }
        start.SetActive(true);

        for (int i = 0; i < frames; i++)
        {
            PlayerLoop.Frame();
            Thread.Sleep(2);
            if (dev && i == frames / 2)
            {
                // The player picks a role on the developer twin's picker.
                GUI.PressButton("剑侠");
            }
        }
        Console.WriteLine("ran {0} frames ({1:0.00} s of game time)", Time.frameCount, Time.time);
        foreach (byte[] body in server.GameReceived)
            Console.WriteLine("game server got on the game link: " + BitConverter.ToString(body));
        foreach (byte[] body in server.BsReceived)
            Console.WriteLine("game server got on the BS link: " + BitConverter.ToString(body));
        PlayerLoop.Quit();
        server.Stop();
        return 0;
    }
}
