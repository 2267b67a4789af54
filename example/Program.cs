// Does the engine's part: builds the scene, sets the arguments' settings, then plays one frame of
// 0.1 s for each line of standard input and prints the state after it.
using System;

var scene = new Scene();
foreach (string arg in args) {
    string[] pair = arg.Split('=', 2);
    if (pair.Length < 2 || !scene.Set(pair[0], pair[1])) {
        Console.Error.WriteLine("unknown setting: " + arg);
        return 2;
    }
}
string line;
while ((line = Console.ReadLine()) != null) {
    scene.Command(line);
    scene.Frame();
    Console.WriteLine(scene.State());
}
return 0;
