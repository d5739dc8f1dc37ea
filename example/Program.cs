using System;
using System.Linq;

// Starts the game as Unity would and runs 2 seconds of frames, then reads taps, one a line: NAME or NAME N taps the N-th active
// button of that name. After each tap it runs 2 seconds of frames and prints the screen.
var scene = new GameScene();
scene.Run(2);
Console.Write(scene.Print());
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    int n = 1;
    bool numbered = words.Length > 1 && int.TryParse(words[^1], out n);
    var name = string.Join(' ', numbered ? words[..^1] : words);
    if (!numbered)
        n = 1;
    if (!scene.Tap(name, n))
    {
        Console.WriteLine("No active button " + name + (numbered ? " " + n : "") + " to tap.");
        continue;
    }
    scene.Run(2);
    Console.WriteLine("--- " + name + (numbered ? " " + n : ""));
    Console.Write(scene.Print());
}
