using UnityEngine;
using System.Collections.Generic; // for Queue

/// <summary>
/// The log of readings clicked off the graph; sits on the same GameObject as Configurations and
/// shows the newest readings on screen.
/// </summary>
public class PlayerLog : MonoBehaviour
{
    // How many of the newest readings stay on screen
    private int maxLines = 10;

    Queue<string> readings = new Queue<string>();

    // The text that OnGUI shows, one reading a line, oldest first
    public string logText = string.Empty;

    public void AddEvent(string eventString)
    {
        readings.Enqueue(eventString);
        if (readings.Count > maxLines)
        {
            readings.Dequeue();
        }
        logText = string.Join("\n", readings);
    }

    void OnGUI()
    {
        GUI.color = Color.black;
        GUI.Label(new Rect(new Vector2(10, 10), new Vector2(250, 20 * maxLines)), logText);
    }
}
