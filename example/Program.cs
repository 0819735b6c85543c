// Does the Unity player's part: starts "PK Graph - Basic", then carries out the user's actions
// from standard input, one a line (see README), and shows the screen once more at the end.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// Registers both scenes, loads Basic and runs its first frame, so the scripts' Start has run
// before the first input line is read.
Scenes.Start();
string line;
while ((line = Console.ReadLine()) != null)
{
    Configurations before = Scenes.configurations;
    // Splitting into at most three words keeps spaces inside a set value: "set doseField 2 5"
    // gives the value "2 5". Blank lines are passed over without a message.
    if (line.Trim().Length > 0 && !Execute(line.Split(' ', 3)))
    {
        Console.WriteLine("skipped: " + line);
    }
    // A scene that was loaded shows after its first frame
    if (Scenes.configurations != before)
    {
        Engine.RunFrame();
    }
}
Show();

static bool Execute(string[] words)
{
    // Each case checks its word count and parses its numbers in its guard. A line that fails every
    // guard falls through to false and is printed as skipped.
    switch (words[0])
    {
        case "set" when words.Length > 1 && Scenes.widgets.TryGetValue(words[1], out Component widget):
            // A set with no value passes an empty string. That clears an input field, but a slider
            // or toggle rejects it.
            return Set(widget, words.Length > 2 ? words[2] : "");
        case "click" when words.Length == 2:
            return Click(words[1]);
        case "graph" when words.Length == 3 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y):
            Scenes.ClickGraph(x, y);
            return true;
        case "key" when words.Length == 2:
            // The key only counts once a frame runs, so "key g" needs a following "run 1".
            Engine.PressKey(words[1]);
            return true;
        // A zero or negative count runs no frame but is still reported as done.
        case "run" when words.Length == 2 && int.TryParse(words[1], out int frames):
            for (int i = 0; i < frames; i++)
            {
                Engine.RunFrame();
            }
            return true;
        case "show" when words.Length == 1:
            Show();
            return true;
    }
    return false;
}

static bool Set(Component widget, string value)
{
    switch (widget)
    {
        case Slider slider when float.TryParse(value, out float number):
            slider.value = number;
            return true;
        case InputField field:
            field.text = value;
            return true;
        case Toggle toggle when value == "on" || value == "off":
            toggle.isOn = value == "on";
            return true;
    }
    return false;
}

// The buttons' handlers, as their onClick calls them
static bool Click(string button)
{
    // When a click loads a scene, that scene's build replaces Scenes.configurations. The main loop
    // notices this and runs the new scene's first frame.
    switch (button)
    {
        case "pause":
            Scenes.configurations.OnPauseButtonClick();
            return true;
        case "restart":
            Scenes.configurations.OnRestartButtonClick();
            return true;
        case "advanced":
            Scenes.configurations.OnAdvancedButtonClick();
            return true;
        case "basic":
            Scenes.configurations.OnBasicButtonClick();
            return true;
    }
    return false;
}

static void Show()
{
    Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
    foreach (var pair in Scenes.widgets)
    {
        // A widget type with no case here shows an empty value.
        string shown = pair.Value switch
        {
            Text text => text.text,
            Slider slider => slider.value.ToString(),
            Toggle toggle => toggle.isOn ? "on" : "off",
            InputField field => field.text,
            _ => ""
        };
        Console.WriteLine(pair.Key + ": " + shown);
    }
    Console.WriteLine("readings:");
    Console.WriteLine(Scenes.playerLog.logText);
}
