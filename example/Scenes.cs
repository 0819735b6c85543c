using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The Unity player's part for the two scenes, which are not written: builds each scene's objects
/// in code and hands the scripts the widgets and starting values that the Inspector would.
/// </summary>
public static class Scenes
{
    public const string basic = "PK Graph - Basic";
    public const string advanced = "PK Graph - Advanced";

    // The loaded scene's controller, and its widgets by field name
    public static Configurations configurations;
    public static PlayerLog playerLog;
    public static Dictionary<string, Component> widgets;

    // Registers both scenes and starts the Basic one with its first frame
    public static void Start()
    {
        Engine.AddScene(basic, BuildBasic);
        Engine.AddScene(advanced, BuildAdvanced);
        SceneManager.LoadScene(basic);
        Engine.RunFrame();
    }

    // A click on the graph at that screen position (y up), as each scene's graph routes it
    public static void ClickGraph(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y);
        if (SceneManager.GetActiveScene().name == advanced)
        {
            configurations.OnMouseClickGraph();
        }
        else
        {
            configurations.OnMouseClickGraphBasic();
        }
    }

    // The same regimen as the Advanced scene's typed defaults, in slider steps
    static void BuildBasic()
    {
        Build<GraphGenerator>();
        Set("frequency", 1);
        Set("dose", 2);
        Set("volDist", 10);
        Set("renalClearance", 4);
        Set("hepaticClearance", 4);
        Set("absorptionConstant", 3);
        Set("fractionAbsorbed", 10);
    }

    static void BuildAdvanced()
    {
        Build<GraphGeneratorAdvanced>();
        Set("fractionAbsorbed", 10);
        ((Toggle)widgets["mgLScaler"]).isOn = true;
    }

    static void Set(string slider, float value)
    {
        ((Slider)widgets[slider]).value = value;
    }

    // The controller first, so that its Start sets the window before the graph measures it
    static void Build<T>() where T : MonoBehaviour, new()
    {
        widgets = new Dictionary<string, Component>();
        GameObject controller = new GameObject();
        configurations = controller.AddComponent<Configurations>();
        playerLog = controller.AddComponent<PlayerLog>();

        // The plot's bottom left at (272, 272), 700 x 350 px in the 1000 x 650 window
        GameObject graph = new GameObject();
        RectTransform rect = graph.AddComponent<RectTransform>();
        rect.offsetMin = new Vector2(272, 272);
        rect.offsetMax = new Vector2(-28, -28);
        T generator = graph.AddComponent<T>();

        // One widget a field name, so that a name two scripts share is one control
        foreach (MonoBehaviour script in new MonoBehaviour[] { configurations, playerLog, generator })
        {
            foreach (var field in script.GetType().GetFields())
            {
                if (field.FieldType == typeof(Texture2D))
                {
                    field.SetValue(script, new Texture2D(1, 1));
                }
                else if (field.FieldType.Namespace == "UnityEngine.UI")
                {
                    if (!widgets.TryGetValue(field.Name, out Component widget))
                    {
                        widget = (Component)Activator.CreateInstance(field.FieldType);
                        widgets[field.Name] = widget;
                    }
                    field.SetValue(script, widget);
                }
            }
        }
        // Both scenes start paused
        ((Text)widgets["pauseText"]).text = "Unpause";
    }
}
