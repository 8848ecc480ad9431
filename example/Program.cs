// The host's part of a start: load the first scene (the city, build index 0) and hand the typed
// input to the touch screen.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main()
    {
        Engine.RegisterScene(0, "city", City.Build);
        SceneManager.LoadScene(0);
        Engine.Step();
        Engine.Console(Console.In, Console.Out);
        PlayerPrefs.Save(); // as Unity writes the preferences when the application ends
    }
}
