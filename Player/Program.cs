// The example host: does the Unity player's part. It creates the application component named on its
// command line in an empty scene, then steps frames and reads commands on standard input:
// frames N, click <hierarchy path>, key <KeyCode>, tap X Y, drag X1 Y1 X2 Y2 N (screen pixels), dump, quit.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] pArgs)
    {
        if (pArgs.Length == 0)
        {
            Console.Error.WriteLine("usage: Player <AppClass> [--config StreamingAssets/<file>.json] [--screen WxH]");
            return 1;
        }
        // comme le lecteur Unity : le dossier courant est celui de l'application (chemins relatifs des données)
        Environment.CurrentDirectory = Application.dataPath;
        // Options come in pairs after the class name. An option at the very end with no value is
        // ignored.
        for (int i = 1; i + 1 < pArgs.Length; i += 2)
        {
            if (pArgs[i] == "--config")
            {
                // This must run before the component is created, because its Awake records the
                // configuration path in use at that moment.
                Config.ChangeConfiguration(pArgs[i + 1]);
            }
            else if (pArgs[i] == "--screen")
            {
                // The size is written like "1920x1080" with a lowercase x. A malformed value makes
                // int.Parse throw.
                string[] lSize = pArgs[i + 1].Split('x');
                Engine.SetScreen(int.Parse(lSize[0]), int.Parse(lSize[1]));
            }
        }
        // Only the assembly of BaseApplication is searched, and the name must be the full type
        // name.
        Type lAppType = typeof(BaseApplication).Assembly.GetType(pArgs[0]);
        if (lAppType == null || !typeof(BaseApplication).IsAssignableFrom(lAppType))
        {
            Console.Error.WriteLine("unknown application class: " + pArgs[0]);
            return 1;
        }
        new GameObject(pArgs[0]).AddComponent(lAppType);

        string lLine;
        // End of input ends the program just as "quit" does.
        while ((lLine = Console.ReadLine()) != null)
        {
            // Only the first space separates the command from its argument, so a click path may
            // contain spaces.
            string[] lCommand = lLine.Trim().Split(' ', 2);
            string lArg = lCommand.Length > 1 ? lCommand[1] : "";
            switch (lCommand[0])
            {
                case "frames":
                    Engine.Run(int.Parse(lArg));
                    break;
                case "click":
                    Console.WriteLine(Engine.Click(lArg) ? "clicked " + lArg : "not found: " + lArg);
                    break;
                case "key":
                    Engine.Press(Enum.Parse<KeyCode>(lArg));
                    // Steps one frame so the key press is seen by Update.
                    Engine.Step();
                    break;
                case "tap":
                case "drag":
                    // Numbers are parsed with the invariant culture, so "1.5" parses under any
                    // locale. Fewer than two numbers throws.
                    float[] lP = Array.ConvertAll(lArg.Split(' ', StringSplitOptions.RemoveEmptyEntries), v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
                    Vector2 lFrom = new Vector2(lP[0], lP[1]);
                    // A tap has no end point, so the start point is reused as the end and the step
                    // count is 0.
                    Engine.Drag(new[] { lFrom }, new[] { lP.Length > 3 ? new Vector2(lP[2], lP[3]) : lFrom }, lP.Length > 4 ? (int)lP[4] : 0);
                    break;
                case "dump":
                    Console.Write(Engine.Dump());
                    break;
                case "quit":
                    return 0;
                case "":
                    break;
                default:
                    Console.WriteLine("unknown command: " + lLine);
                    break;
            }
        }
        return 0;
    }
}
