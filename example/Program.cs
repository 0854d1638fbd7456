// What the game's scene would hold: a "Main Camera" and an object with Init; then the player loop on stdin and stdout.
using UnityEngine;

new GameObject("Main Camera").AddComponent<Camera>();
new GameObject("Popcorn").AddComponent<Init>();
// Runs until standard input ends or the game quits.
PlayerLoop.Run(System.Console.In, System.Console.Out);
