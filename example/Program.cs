// The start: does the engine's part for the scene in Scene, one typed command a frame.
using System;
using UnityEngine;

var scene = new Scene();
bool quit = false;
Application.quitting += () => quit = true;
string line;
while (!quit && (line = Console.ReadLine()) != null)
    Console.WriteLine(scene.Run(line) ? scene.Shows() : "usage: wait S | tap X | esc | pause | continue | home | skip | offset N");
