// The start: builds the game's scene and runs its frames at 60 a second of real time until
// standard input ends. Each line is a tap; the line "r" clicks the restart button while it shows.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

var lines = new ConcurrentQueue<string>();
Task reader = Task.Run(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null) lines.Enqueue(line.Trim());
});

Scene scene = Scene.Build();
var clock = Stopwatch.StartNew();
bool restartShown = false;
for (long frame = 1; !reader.IsCompleted || !lines.IsEmpty; frame++)
{
    lines.TryDequeue(out string line);
    if (line == "r") scene.ClickRestart();
    scene.Frame(tap: line != null && line != "r");

    if (scene.restartButton.activeSelf != restartShown)
    {
        restartShown = !restartShown;
        Console.WriteLine(restartShown ? "[restart button shown]" : "[restart button hidden]");
    }
    Thread.Sleep((int)Math.Max(0, frame * 1000 / 60 - clock.ElapsedMilliseconds));
}
