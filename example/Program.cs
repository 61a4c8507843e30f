// The runner: loads MainMenu, then plays one input line at a time and prints what the screen shows,
// until the input ends or the game quits.
using System;
using UnityEngine;

Runner.Begin();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine(Runner.Play(line));
}
