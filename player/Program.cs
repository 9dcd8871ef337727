using System;
using StubEngine;

// Starts the game on the engine stand-in and reads the person's typed commands, one a line.
// Options: --scene NAME (the scene to start from, default Loader), --save DIR (the save folder).
static class Program
{
    static int Main(string[] args)
    {
        string scene = "Loader", save = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--scene") scene = args[i + 1];
            else if (args[i] == "--save") save = args[i + 1];
            else { Console.Error.WriteLine("usage: player [--scene NAME] [--save DIR]"); return 2; }
        }
        var player = new GamePlayer(save);
        player.Start(scene);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            Console.Write(player.Execute(line));
        // The end of input closes the game, as the person leaving it would.
        Host.Quit();
        return 0;
    }
}
