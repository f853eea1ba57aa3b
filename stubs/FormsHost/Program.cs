// Stand-in for the Android head (MainActivity): sets up the platform, starts the app and takes the
// user's commands from the terminal.
using System;

namespace FormsHost
{
    static class Program
    {
        static void Main()
        {
            Platform.Start(() => new PrilaTec.App());
            Screen.Run(Console.In, Console.Out);
        }
    }
}
