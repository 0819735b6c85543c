using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

// One class, as the engine's state is shared: its tests run one at a time. Each starts the
// player anew in the Basic scene, as the example does, and drives it as a user would.
public class PKGraphTests
{
    // Per 0.12 h step, k = (2 + 2 L/h) / 50 L = 0.08 /h leaves this share of the concentration
    const float kept = 1 - 0.08f * 0.12f;

    public PKGraphTests()
    {
        Time.timeScale = 1;
        Scenes.Start();
    }

    static T Widget<T>(string name) where T : Component
    {
        return (T)Scenes.widgets[name];
    }

    static string Shown(string text)
    {
        return Widget<Text>(text).text;
    }

    static void Type(string field, string text)
    {
        Widget<InputField>(field).text = text;
    }

    static void Slide(string slider, float value)
    {
        Widget<Slider>(slider).value = value;
    }

    static void TurnOn(params string[] toggles)
    {
        foreach (string toggle in toggles)
        {
            Widget<Toggle>(toggle).isOn = true;
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame();
        }
    }

    static void LoadAdvanced()
    {
        Scenes.configurations.OnAdvancedButtonClick();
        Engine.RunFrame();
    }

    // The plotted columns' heights in px (350 a mg/L), oldest first, as the last frame drew them
    static List<float> Curve()
    {
        return GUI.drawn.Where(d => d.color.Equals(Color.green)).Select(d => d.rect.height).ToList();
    }

    // What each step added beyond the previous step's concentration after elimination
    static float Added(List<float> curve, int step)
    {
        return curve[step] - curve[step - 1] * kept;
    }

    static string Reading(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y);
        if (SceneManager.GetActiveScene().name == Scenes.advanced)
        {
            Scenes.configurations.OnMouseClickGraph();
        }
        else
        {
            Scenes.configurations.OnMouseClickGraphBasic();
        }
        Engine.RunFrame();
        return GUI.drawn.Single(d => d.text != null).text.Split('\n').Last();
    }

    [Fact]
    public void StartsInItsWindowFrozen()
    {
        Assert.Equal(1000, Screen.width);
        Assert.Equal(650, Screen.height);
        int points = Curve().Count;
        Frames(50);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(points, Curve().Count);
        Assert.All(Curve(), height => Assert.Equal(0, height));
    }

    [Fact]
    public void PauseButtonRunsAndStopsThePlot()
    {
        int points = Curve().Count;
        Scenes.configurations.OnPauseButtonClick();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Pause", Shown("pauseText"));
        Frames(10);
        Assert.Equal(points + 10, Curve().Count);

        Scenes.configurations.OnPauseButtonClick();
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Unpause", Shown("pauseText"));
        Frames(10);
        Assert.Equal(points + 10, Curve().Count);
    }

    [Fact]
    public void RestartStartsTheSceneAgain()
    {
        LoadAdvanced();
        Type("doseField", "40");
        Scenes.configurations.OnPauseButtonClick();
        Frames(30);
        Scenes.configurations.OnRestartButtonClick();
        Frames(10);
        Assert.Equal(Scenes.advanced, SceneManager.GetActiveScene().name);
        Assert.Equal("20", Widget<InputField>("doseField").text);
        Assert.Equal("Unpause", Shown("pauseText"));
        Assert.Equal(0, Time.timeScale);
        Assert.All(Curve(), height => Assert.Equal(0, height));
    }

    [Fact]
    public void SceneButtonsLoadTheirScenes()
    {
        LoadAdvanced();
        Assert.Equal("PK Graph - Advanced", SceneManager.GetActiveScene().name);
        Assert.Equal("20", Widget<InputField>("doseField").text);
        Scenes.configurations.OnBasicButtonClick();
        Engine.RunFrame();
        Assert.Equal("PK Graph - Basic", SceneManager.GetActiveScene().name);
        Assert.Equal("Dose - 20 mg", Shown("doseText"));
    }

    [Fact]
    public void GraphClickLogsTheReading()
    {
        Assert.Equal("0.2 mg/L at 12 h", Reading(372, 342));
    }
}
