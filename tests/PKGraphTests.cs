/*
 * Drives the drug-concentration graph through its widgets, button handlers, keys and frames, as a
 * user would, then checks the texts on screen and what the last frame drew. The constructor resets
 * the shared time scale before each scene start. The helpers set widgets by field name, run
 * frames, and read the plotted green columns as heights in px. Most curve checks first find the
 * earliest nonzero column. They then use Added to strip each step's elimination, so a column that
 * only decays adds 0 and a dosing step adds its dose's height.
 */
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

    /// <summary>
    /// Time.timeScale is static and carries over both between tests and across scene loads, so it
    /// is set back to 1 here. The load inside Scenes.Start clears the engine's objects, which drops
    /// the previous test's scene.
    /// </summary>
    public PKGraphTests()
    {
        Time.timeScale = 1;
        Scenes.Start();
    }

    /// <summary>
    /// A name that is not a field in the loaded scene throws KeyNotFoundException, and a widget of
    /// another type throws InvalidCastException.
    /// </summary>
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

    /// <summary>
    /// The click loads the scene, but the new scripts only Start in the next frame.
    /// </summary>
    static void LoadAdvanced()
    {
        Scenes.configurations.OnAdvancedButtonClick();
        Engine.RunFrame();
    }

    // The plotted columns' heights in px (350 a mg/L), oldest first, as the last frame drew them
    static List<float> Curve()
    {
        // GUI.drawn holds only the last frame's draws, because RunFrame clears it before OnGUI. A
        // column of 0.4 mg/L therefore stands 140 px.
        return GUI.drawn.Where(d => d.color.Equals(Color.green)).Select(d => d.rect.height).ToList();
    }

    // What each step added beyond the previous step's concentration after elimination
    static float Added(List<float> curve, int step)
    {
        // kept is 1 − 0.0096 = 0.9904. A 140 px column followed by 140 × 0.9904 = 138.656 px adds
        // 0.
        return curve[step] - curve[step - 1] * kept;
    }

    static string Reading(float x, float y)
    {
        // Single fails the test unless exactly one draw that frame carries text. The last line of
        // that text is the newest reading.
        Scenes.ClickGraph(x, y);
        Engine.RunFrame();
        return GUI.drawn.Single(d => d.text != null).text.Split('\n').Last();
    }

    [Fact]
    public void StartsInItsWindowFrozen()
    {
        // The first frame has set the 1000 × 650 window and paused time. With timeScale 0,
        // RunFrame skips FixedUpdate, so 50 frames add no column.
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
        // The first click sets timeScale to 1. After that, each default frame runs one physics
        // step and adds one column.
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
        // A third click shows that the button keeps alternating.
        Scenes.configurations.OnPauseButtonClick();
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RestartStartsTheSceneAgain()
    {
        LoadAdvanced();
        Type("doseField", "40");
        Scenes.configurations.OnPauseButtonClick();
        Frames(30);
        // Restart reloads the Advanced scene. A load keeps Time.timeScale, so the 0 checked below
        // comes from the restarted scene's scripts, and the 20 shows the typed 40 did not survive.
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
        // Basic's dose slider step 2 reads 20 mg, matching the Advanced default.
        Assert.Equal("Dose - 20 mg", Shown("doseText"));
    }

    [Fact]
    public void GraphClickLogsTheReading()
    {
        // The click sits 100 px right of and 70 px above the plot's corner at (272, 272). 70 / 350
        // gives 0.2 mg/L, and 100 px reads as 12 h.
        Assert.Equal("0.2 mg/L at 12 h", Reading(372, 342));
    }

    [Fact]
    public void BasicSlidersGiveTheRegimenAndIvBolus()
    {
        // These follow from the Basic build's slider steps: dose 2 → 20 mg, volDist 10 → 50 L,
        // each clearance 4 → 2 L/h, absorption 3 → 0.3 /h, fractionAbsorbed 10 → 1.
        Assert.Equal("Dose - 20 mg", Shown("doseText"));
        Assert.Equal("Vd - 50 L", Shown("volDistText"));
        Assert.Equal("Renal Clearance - 2 L/h", Shown("renalClearanceText"));
        Assert.Equal("Hepatic Clearance - 2 L/h", Shown("hepaticClearanceText"));
        Assert.Equal("Absorption Constant Ka - 0.3 /h", Shown("absorptionText"));
        Assert.Equal("Fraction Absorbed in GI - 1", Shown("fractionAbsorbedText"));
        Assert.Equal("Hepatic Extraction Ratio - 0", Shown("hepaticExtractionText"));
        Assert.Equal("Dosing Freq - Daily", Shown("dosingText"));
        string[] names = { "BD", "TDS", "QID" };
        for (int frequency = 2; frequency <= 4; frequency++)
        {
            // Each slide needs a frame before its text follows. The names list starts at frequency
            // 2.
            Slide("frequency", frequency);
            Engine.RunFrame();
            Assert.Equal("Dosing Freq - " + names[frequency - 2], Shown("dosingText"));
        }

        // Twice a day: 20 mg / 50 L = 0.4 mg/L every 12 h (101 steps), falling in between
        Slide("frequency", 2);
        Scenes.configurations.OnPauseButtonClick();
        Frames(150);
        List<float> curve = Curve();
        int dose = curve.FindIndex(height => height > 0);
        Assert.Equal(140, curve[dose], 0.01);
        // The dose column is 140 px. The next one only decays, to 140 × 0.9904.
        Assert.Equal(curve[dose] * kept, curve[dose + 1], 0.01);
        Assert.Equal(0, Added(curve, dose + 100), 0.01);
        Assert.Equal(140, Added(curve, dose + 101), 0.01);
    }

    [Fact]
    public void OralDoseReachesPlasmaThroughTheGut()
    {
        TurnOn("oral");
        // Slider steps are tenths: fractionAbsorbed 5 → 0.5 and hepaticExtraction 2 → 0.2.
        Slide("fractionAbsorbed", 5);
        Slide("hepaticExtraction", 2);
        Scenes.configurations.OnPauseButtonClick();
        Frames(40);
        List<float> curve = Curve();
        int first = curve.FindIndex(height => height > 0);
        // 0.5 x 20 mg in the gut; ka 0.3 /h moves 3.6% a step, of which 80% escapes the liver
        float absorbed = 0.8f * 0.036f * 10 / 50 * 350;
        // 0.8 × 0.036 × 10 / 50 × 350 ≈ 2.016 px.
        Assert.Equal(absorbed, curve[first], 0.001);
        // The gut then holds 96.4% of its drug, so the second step adds that share of the first
        // step's amount.
        Assert.Equal(absorbed * (1 - 0.036f), Added(curve, first + 1), 0.001);
        // Gradually: no step adds more than the first
        Assert.All(Enumerable.Range(first + 1, curve.Count - first - 1), step => Assert.True(Added(curve, step) < absorbed));
    }

    [Fact]
    public void InfusionFollowsTheLoadingDoseEachStep()
    {
        LoadAdvanced();
        // ivInfusion with loadingDose is allowed. The exclusive-toggle theory shows that manual
        // dosing with either one is cleared.
        TurnOn("ivInfusion", "loadingDose");
        Type("loadingDoseField", "10");
        Type("ivInfusionField", "1");
        Scenes.configurations.OnPauseButtonClick();
        Frames(250);
        List<float> curve = Curve();
        // 1 mg/h x 0.12 h / 50 L each step; on the first scheduled step the 10 mg / 50 L instead
        float infused = 1 * 0.12f / 50 * 350;
        // 1 × 0.12 / 50 × 350 = 0.84 px. The 10 mg load gives 10 / 50 × 350 = 70 px.
        Assert.Equal(infused, curve[0], 0.001);
        Assert.Equal(70, Added(curve, 1), 0.001);
        // Steps 2 through 249 each add the 0.84 px again, within 0.01.
        Assert.All(Enumerable.Range(2, 248), step => Assert.Equal(infused, Added(curve, step), 0.01));
    }

    // The press's frame may run one physics step, none, or two
    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    [InlineData(2)]
    public void ManualDoseOnlyWhenGGoesDown(int fixedSteps)
    {
        // No dose arrives in these 20 frames without a key press, so every column stays at 0.
        TurnOn("manualDosing");
        Scenes.configurations.OnPauseButtonClick();
        Frames(20);
        Assert.All(Curve(), height => Assert.Equal(0, height));
        Engine.PressKey("g");
        // keysDown is cleared at the end of this frame, so g counts only here. With 0 steps no
        // FixedUpdate sees the key, and with 2 it sees it twice. Either way, the asserts require
        // exactly one 140 px dose.
        Engine.RunFrame(fixedSteps);
        Frames(4);
        List<float> curve = Curve();
        int dose = curve.FindIndex(height => height > 0);
        Assert.Equal(140, curve[dose], 0.01);
        Assert.All(Enumerable.Range(dose + 1, curve.Count - dose - 1), step => Assert.Equal(0, Added(curve, step), 0.01));
    }

    [Fact]
    public void ScaleSliderSetsMarkersAndWarnsOutOfRange()
    {
        // Slider 2 puts 0.1 mg/L at the top marker. The 350 px plot then spans a tenth of a mg/L,
        // and the markers step by 0.02.
        Slide("graphScaler", 2);
        Engine.RunFrame();
        Assert.Equal("0.02", Shown("yMarker1"));
        Assert.Equal("0.1", Shown("yMarker5"));
        // 0.4 mg/L x 350 px x 10 passes the 350 px plot, whose columns stop at its top
        Scenes.configurations.OnPauseButtonClick();
        Frames(3);
        Assert.Equal("Data out of range!", Shown("outofRange"));
        // 140 px × 10 = 1400 px, so the tallest column is clipped at 350.
        Assert.Equal(350, Curve().Max());

        // At −2 the top marker reads 10 mg/L, so the 0.4 mg/L doses fit again and the warning
        // clears.
        Slide("graphScaler", -2);
        Engine.RunFrame();
        Engine.RunFrame();
        Assert.Equal("10", Shown("yMarker5"));
        Assert.Equal("", Shown("outofRange"));
    }

    [Fact]
    public void RangeLinesStandAtTheLimits()
    {
        LoadAdvanced();
        Type("min", "0.1");
        Type("max", "0.5");
        // Slider 1 doubles the scale, so a mg/L spans 700 px.
        Slide("graphScaler", 1);
        Engine.RunFrame();
        // The axis is 378 px from the top; x 350 px a mg/L x scale 2
        Assert.Equal(308, GUI.drawn.Single(d => d.color.Equals(Color.blue)).rect.y, 0.01);
        Assert.Equal(28, GUI.drawn.Single(d => d.color.Equals(Color.red)).rect.y, 0.01);
    }

    [Fact]
    public void AucBetweenTheTypedTimes()
    {
        // Dose step 6 gives 60 mg, which is 1.2 mg/L in 50 L. 220 frames plot 220 × 0.12 = 26.4 h.
        Slide("dose", 6);
        Scenes.configurations.OnPauseButtonClick();
        Frames(220);
        // A daily 1.2 mg/L falling with k = 0.08 /h: about 1.2 / 0.08 x (1 - e^-1.92) over 24 h
        Type("timeField1", "0");
        Type("timeField2", "24");
        Engine.RunFrame();
        Assert.Equal("h = 12.7 mg h/L", Shown("aucText"));
        // Swapped times give the same area, so their order does not matter.
        Type("timeField1", "24");
        Type("timeField2", "0");
        Engine.RunFrame();
        Assert.Equal("h = 12.7 mg h/L", Shown("aucText"));
        // The dose's own step alone, whose sample would show as 0.1
        Type("timeField1", "0.15");
        Type("timeField2", "0.15");
        Engine.RunFrame();
        Assert.Equal("h = 0 mg h/L", Shown("aucText"));
        // Past the plotted history
        Type("timeField2", "48");
        Engine.RunFrame();
        Assert.Equal("h = 0 mg h/L", Shown("aucText"));
    }

    [Theory]
    [InlineData("oral", "ivInfusion")]
    [InlineData("manualDosing", "ivInfusion")]
    [InlineData("manualDosing", "loadingDose")]
    [InlineData("manualDosing", "loadingDose", "ivInfusion")]
    public void ExclusiveTogglesAreCleared(params string[] toggles)
    {
        // One frame after any of these combinations, every toggle named is off and the warning
        // shows.
        TurnOn(toggles);
        Engine.RunFrame();
        Assert.All(toggles, toggle => Assert.False(Widget<Toggle>(toggle).isOn));
        Assert.Equal("Mutually Exclusive", Shown("outofRange"));
    }

    [Fact]
    public void AdvancedRegimenFromTypedFields()
    {
        LoadAdvanced();
        // The typed defaults give the same daily 20 mg in 50 L as the Basic sliders.
        Assert.Equal("24", Widget<InputField>("intervalField").text);
        Assert.Equal("50", Widget<InputField>("volDistField").text);
        Assert.Equal("2", Widget<InputField>("renalField").text);
        Assert.Equal("2", Widget<InputField>("hepaticField").text);
        Assert.Equal("0.3", Widget<InputField>("absorptionConstantField").text);
        // 25 mg / 50 L every 6 h (51 steps)
        Type("doseField", "25");
        Type("intervalField", "6");
        Scenes.configurations.OnPauseButtonClick();
        Frames(80);
        List<float> curve = Curve();
        int dose = curve.FindIndex(height => height > 0);
        // 25 / 50 × 350 = 175 px. Fifty steps on the column adds nothing, and at 51 steps the next
        // dose adds 175 again.
        Assert.Equal(175, curve[dose], 0.01);
        Assert.Equal(0, Added(curve, dose + 50), 0.01);
        Assert.Equal(175, Added(curve, dose + 51), 0.01);

        // While the volume is typed anew, the last one holds
        Type("volDistField", "");
        // One frame runs with the volume field empty before 50 is typed back. The last three
        // columns each add 0, so decay went on at the old rate.
        Engine.RunFrame();
        Type("volDistField", "50");
        Frames(2);
        curve = Curve();
        Assert.All(Enumerable.Range(curve.Count - 3, 3), step => Assert.Equal(0, Added(curve, step), 0.01));
    }

    [Fact]
    public void TwoCompartmentsMoveDrugIntoTissueAndBack()
    {
        LoadAdvanced();
        TurnOn("twoCompartmentPK");
        Type("k12Field", "0.5");
        Type("k21Field", "0.1");
        Scenes.configurations.OnPauseButtonClick();
        Frames(30);
        List<float> curve = Curve();
        int dose = curve.FindIndex(height => height > 0);
        // Plasma loses k and k12 (0.06 a step); then tissue, holding what it lost, returns k21 (0.012)
        Assert.Equal(curve[dose] * (kept - 0.06f), curve[dose + 1], 0.01);
        Assert.Equal(curve[dose + 1] * (kept - 0.06f) + curve[dose] * 0.06f * 0.012f, curve[dose + 2], 0.01);
    }

    [Fact]
    public void UnitTogglesSwitchLabelsAucAndReadings()
    {
        LoadAdvanced();
        // Turning ugLScaler on by hand leaves mgLScaler on until a frame runs.
        TurnOn("ugLScaler");
        Engine.RunFrame();
        Assert.False(Widget<Toggle>("mgLScaler").isOn);
        Assert.Equal("Dose (ug)", Shown("doseText"));
        Assert.Equal("ug/L", Shown("therapText"));
        Assert.Equal("IV Infusion            ug/h", Shown("ivInfusionText"));
        Assert.Equal("Loading Dose             ug", Shown("loadingDoseText"));
        Assert.Equal("h = 0 ug h/L", Shown("aucText"));
        // The reading keeps its number and swaps only the unit.
        Assert.Equal("0.2 ug/L at 12 h", Reading(372, 342));

        TurnOn("mgLScaler");
        Engine.RunFrame();
        Assert.False(Widget<Toggle>("ugLScaler").isOn);
        Assert.Equal("Dose (mg)", Shown("doseText"));
        Assert.Equal("mg/L", Shown("therapText"));
        Assert.Equal("h = 0 mg h/L", Shown("aucText"));
        Assert.Equal("0.2 mg/L at 12 h", Reading(372, 342));

        // In a toggle group, turning ug on turns mg off
        TurnOn("ugLScaler");
        // ugLScaler is on and mgLScaler off, the state a toggle group would leave them in.
        Widget<Toggle>("mgLScaler").isOn = false;
        Engine.RunFrame();
        Assert.True(Widget<Toggle>("ugLScaler").isOn);
        Assert.Equal("Dose (ug)", Shown("doseText"));
    }
}
