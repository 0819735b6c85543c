/*
 * Simulates drug concentration in one compartment and plots it as a scrolling bar graph drawn with
 * immediate-mode GUI. Update reads the sliders, toggles and key presses, refreshes the labels, the
 * y-axis scale and the area-under-curve readout, and switches off forbidden toggle combinations.
 * FixedUpdate advances the model by one step of 0.12 h: it applies elimination, adds scheduled,
 * infused, oral or key-triggered doses, then appends the scaled concentration to a queue of the
 * last 700 steps and updates a running score. OnGUI draws gridlines, one 1-pixel bar per queued
 * value, the threshold and AUC lines, and the axes, in that order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq; // for ElementAt() and Sum()
using System.Collections.Generic; // for Queue

public class GraphGenerator : MonoBehaviour
{

    public Texture2D _texture;
    public Slider frequency;
    /// <summary>
    /// Physics steps between scheduled doses, computed each step as 24 / frequency * 8.333333 + 1
    /// and truncated. The +1 absorbs float error, so frequencies 1 to 4 give 200, 100, 67 and 50
    /// steps.
    /// </summary>
    int interval;
    public Text dosingText;

    public Slider dose;
    float doseValue;
    public Text doseText;

    public Slider volDist;
    float volDistValue;
    public Text volDistText;

    public Slider renalClearance;
    float renalClearanceValue;
    public Text renalClearanceText;

    public Slider hepaticClearance;
    float hepaticClearanceValue;
    public Text hepaticClearanceText;

    float totalClearanceValue;

    //Inputs
    public InputField min;
    /// <summary>
    /// Parsed from the min field in ReferenceLines during OnGUI, so Range uses the value from the
    /// last GUI pass. It is 0 before the first draw or when the text does not parse.
    /// </summary>
    float subtherapeuticValue;

    public InputField max;
    float toxicValue;

    /// <summary>
    /// Running score that Range changes once per physics step.
    /// </summary>
    int overallScore;
    public Toggle ivInfusion; float ivInfusionValue;
    public InputField ivInfusionField;
    public Text ivInfusionText;

    public Toggle loadingDose;
    /// <summary>
    /// Loading doses given so far. It is raised only from 0, and nothing here resets it, so at most
    /// one loading dose is given while the component lives.
    /// </summary>
    int loadingDoseCounter;
    float loadingDoseValue;
    public InputField loadingDoseField;
    public Text loadingDoseText;

    public Toggle manualDosing;
    public Text manualDosingText;
    bool gKeyDown; // a g press in Update, dosed at the next physics step

    public Toggle oral;
    public Text oralText;

    public Slider fractionAbsorbed;
    float fractionAbsorbedValue;
    public Text fractionAbsorbedText;

    public Slider hepaticExtraction;
    float hepaticExtractionValue;
    public Text hepaticExtractionText;

    public Slider absorptionConstant; float absorptionValue;
    public Text absorptionText;
    /// <summary>
    /// Drug still in the gut. A dose sets it rather than adding to it, and each step removes
    /// absorptionValue * 0.12 of it.
    /// </summary>
    float drugleftinGI;
    float oralAbsorption;

    /// <summary>
    /// One stored bar height per physics step, oldest first. It holds at most _amount entries and
    /// also feeds the AUC sum.
    /// </summary>
    Queue<float> _heightsQueue;
    float lineHeight;
    Vector2 _bottomLeft;
    RectTransform graph;
    float graphHeight;
    float graphWidth;

    /// <summary>
    /// Queue capacity and plot width in pixels, one pixel per step. Start replaces the initial 100
    /// with 700.
    /// </summary>
    int _amount = 100;
    float concentration;
    float decayConstant;
    /// <summary>
    /// Step counter. Starting at -1 puts the first scheduled dose on the second physics step, when
    /// the counter reads 0.
    /// </summary>
    int showTime = -1;
    int vertGridlineMover;

    public Color GraphColor = Color.green;
    public Color toxicLevel = Color.red;
    public Color subtherapeuticLevel = Color.blue;
    public Color axes = Color.black;
    public Color gridlines = Color.yellow;
    public Color markers = Color.black;
    public Color auclines = Color.grey;
    public Color unselected = Color.black;

    public Slider graphScaler;
    /// <summary>
    /// Multiplies bar and threshold heights when drawing. Stored heights stay unscaled.
    /// </summary>
    public float scaleFactor;

    public Text yMarker1;
    public Text yMarker2;
    public Text yMarker3;
    public Text yMarker4;
    public Text yMarker5;

    float yValue1;
    float yValue2;
    float yValue3;
    float yValue4;
    float yValue5;

    public Text outofRange;

    //AUC
    public InputField timeField1;
    public InputField timeField2;

    float timeValue1;
    float timeValue2;
    /// <summary>
    /// Queue indexes for the AUC times. ReferenceLines also uses them as x offsets for the grey
    /// marker lines.
    /// </summary>
    int xPixels1;
    int xPixels2;
    float[] aucArray;
    float aucSum;
    float aucValue;
    public Text aucText;

    public void Start()
    {
        graph = GetComponent<RectTransform>();
        _bottomLeft = new Vector2(graph.offsetMin.x, graph.offsetMin.y);
        _amount = 700;
        // The plot spans GUI y from -offsetMax.y down to the baseline Screen.height -
        // _bottomLeft.y. This height is the distance between the two, and the vertical lines
        // elsewhere use the same top and height.
        graphHeight = Screen.height + graph.offsetMax.y - _bottomLeft.y;
        graphWidth = _amount;
        _heightsQueue = new Queue<float>();
    }

    /// <summary>
    /// Maps raw slider positions to model units. Both Update and FixedUpdate call it, so each sees
    /// current values whichever runs first.
    /// </summary>
    void ConvertSliderToValues()
    {
        doseValue = dose.value * 10.0f;
        volDistValue = volDist.value * 5.0f;
        renalClearanceValue = renalClearance.value * 0.5f;
        hepaticClearanceValue = hepaticClearance.value * 0.5f;
        totalClearanceValue = renalClearanceValue + hepaticClearanceValue;
        fractionAbsorbedValue = fractionAbsorbed.value * 0.1f;
        hepaticExtractionValue = hepaticExtraction.value * 0.1f;
        absorptionValue = absorptionConstant.value * 0.1f;
    }

    public void Update()
    {
        //Slider control values
        ConvertSliderToValues();
        // A g press waits for the next physics step; presses while paused are not kept
        if (Input.GetKeyDown("g") && Time.timeScale > 0)
            gKeyDown = true;

        // Only the integer values 1 to 4 change the label. Any other value leaves the last text in
        // place.
        if (frequency.value == 1)
        {
            dosingText.text = "Dosing Freq - Daily";
        }
        else if (frequency.value == 2)
        {
            dosingText.text = "Dosing Freq - BD";
        }
        else if (frequency.value == 3)
        {
            dosingText.text = "Dosing Freq - TDS";
        }
        else if (frequency.value == 4)
        {
            dosingText.text = "Dosing Freq - QID";
        }
        doseText.text = "Dose - " + doseValue + " mg";
        volDistText.text = "Vd - " + volDistValue + " L";
        renalClearanceText.text = "Renal Clearance - " + renalClearanceValue + " L/h";
        hepaticClearanceText.text = "Hepatic Clearance - " + hepaticClearanceValue + " L/h";
        hepaticExtractionText.text = "Hepatic Extraction Ratio - " + hepaticExtractionValue;
        fractionAbsorbedText.text = "Fraction Absorbed in GI - " + fractionAbsorbedValue;
        absorptionText.text = "Absorption Constant Ka - " + absorptionValue + " /h";

        // Scaling
        if (graphScaler.value == -2)
        {
            scaleFactor = 0.1f;
        }
        else if (graphScaler.value == -1)
        {
            scaleFactor = 0.2f;
        }
        else if (graphScaler.value == 0)
        {
            scaleFactor = 1.0f;
        }
        else if (graphScaler.value == 1)
        {
            scaleFactor = 2.0f;
        }
        else if (graphScaler.value == 2)
        {
            scaleFactor = 10.0f;
        }

        // scaleFactor keeps its previous value when the scaler slider is outside -2..2. The labels
        // are 0.2 to 1.0 divided by it because bars are multiplied by it: scaleFactor 2 gives 0.1
        // to 0.5, and 0.1 gives 2 to 10.
        yValue1 = 0.2f / scaleFactor;
        yValue2 = 0.4f / scaleFactor;
        yValue3 = 0.6f / scaleFactor;
        yValue4 = 0.8f / scaleFactor;
        yValue5 = 1f / scaleFactor;

        yMarker1.text = yValue1.ToString();
        yMarker2.text = yValue2.ToString();
        yMarker3.text = yValue3.ToString();
        yMarker4.text = yValue4.ToString();
        yMarker5.text = yValue5.ToString();

        //AUC
        AUC();
        MutuallyExlusiveToggles();
        ToggleUnselectedColor();
    }

    public void FixedUpdate()
    {
        // Drops the oldest sample once 700 are stored. After the enqueue below, the count stays at
        // _amount and the plot scrolls left one pixel per step.
        if (_heightsQueue.Count > _amount - 1)
        {
            _heightsQueue.Dequeue();
        }

        // plotting graph
        interval = (int)(24 / frequency.value * 8.333333f + 1);
        ConvertSliderToValues();

        // Uses the gut amount from before any dose given later in this step, so a new oral dose
        // first reaches the blood on the next step. 0.12 turns per-hour rates into per-step
        // amounts, and (1 - extraction) keeps only the unextracted share.
        oralAbsorption = (1 - hepaticExtractionValue) * absorptionValue * 0.12f * drugleftinGI;
        // The gut loses the whole absorbed amount, including the extracted part. For example, ka
        // 0.5/h leaves 94% in the gut each step.
        drugleftinGI -= absorptionValue * 0.12f * drugleftinGI;

        // TryParse writes 0 on failure, so an empty or non-numeric field means no loading dose or
        // infusion.
        float.TryParse(loadingDoseField.text, out loadingDoseValue);
        float.TryParse(ivInfusionField.text, out ivInfusionValue);

        decayConstant = ((renalClearanceValue + hepaticClearanceValue) / volDistValue) * 0.12f; // k from one-compartment pharmacokinetics, where k=clearance/volume distribution
        // Elimination runs before any input, so a dose added in this step is not reduced until the
        // next one. For example, clearance 2 L/h and Vd 50 L give k = 0.0048, removing 0.48% per
        // step.
        OneCompartmentKinetics();

        if (ivInfusion.isOn)
        {
            // On the step the loading dose is given it replaces the infusion increment. On every
            // other step the infusion adds rate * 0.12 / Vd.
            if (loadingDose.isOn && loadingDoseCounter == 0 && showTime % interval == 0)
            {
                concentration += loadingDoseValue / volDistValue;
                loadingDoseCounter++;
            }
            else
            {
                concentration += ivInfusionValue * 0.12f / volDistValue;
            }
        }
        else if (!manualDosing.isOn)
        {
            if (oral.isOn)
            {
                // With no braces, the else belongs to the inner if. So both loading and
                // maintenance doses happen only on scheduled steps, and each dose discards
                // whatever was left in the gut.
                if (showTime % interval == 0)
                    if (loadingDose.isOn && loadingDoseCounter == 0)
                    {
                        drugleftinGI = fractionAbsorbedValue * loadingDoseValue;
                        loadingDoseCounter++;
                    }
                    else
                        drugleftinGI = fractionAbsorbedValue * doseValue;

                concentration += oralAbsorption / volDistValue; // every frame, boluses in GI smoothened out, bc cc - drug/L
            }
            else if (!oral.isOn && showTime % interval == 0)
            {
                if (loadingDose.isOn && loadingDoseCounter == 0)
                {
                    concentration += loadingDoseValue / volDistValue;
                    loadingDoseCounter++;
                }
                else
                    concentration += doseValue / volDistValue; // IV entry
            }
        }
        else if (manualDosing.isOn)
        {
            if (oral.isOn)
            {
                // Manual dosing gives a dose only on the step after a key press, with no
                // schedule or loading dose.
                if (gKeyDown)
                    drugleftinGI = fractionAbsorbedValue * doseValue;

                concentration += oralAbsorption / volDistValue;
            }
            else if (!oral.isOn && gKeyDown)
                concentration += doseValue / volDistValue;
        }
        // Cleared whichever branch ran, so a press made outside manual mode is dropped rather than
        // kept.
        gKeyDown = false;

        // 350 pixels per concentration unit before scaling. ReferenceLines uses the same 350 for
        // the thresholds, and OnGUI multiplies by scaleFactor.
        lineHeight = concentration * 350;

        // Heights that are too tall are stored unclamped: drawing caps them at graphHeight, but
        // AUC sums the full value. A negative height is stored as 0, while concentration keeps its
        // sign.
        if ((lineHeight * scaleFactor) > graphHeight)
        {
            outofRange.text = "Data out of range!";
        }
        else if (lineHeight < 0)
        {
            lineHeight = 0;
            outofRange.text = string.Empty;
        }
        else
        {
            outofRange.text = string.Empty;
        }
        _heightsQueue.Enqueue(lineHeight);
        showTime++;
        // Runs after the enqueue, so it scores this step's concentration.
        Range();
    }

    /// <summary>
    /// First-order decay in explicit steps: each call removes the fraction decayConstant, so
    /// concentration falls geometrically. With k 0.0048 it halves in about 144 steps, about 17 h.
    /// </summary>
    void OneCompartmentKinetics()
    {
        concentration -= decayConstant * concentration;
    }

    /// <summary>
    /// Converts two times in hours to queue indexes, sums the stored heights between them
    /// inclusive, scales the sum by a fixed factor and truncates it to one decimal. Indexes count
    /// from the oldest stored sample, so once the queue is full, time 0 is the left edge of the
    /// window rather than the start of the run. Update calls this every frame, and ElementAt walks
    /// the queue from its head on each call.
    /// </summary>
    void AUC()
    {
        float.TryParse(timeField1.text, out timeValue1);
        float.TryParse(timeField2.text, out timeValue2);

        // Truncation makes 12 h give index 99, not 100, because 12 * 8.333333f is just under 100.
        xPixels1 = (int)(timeValue1 * 8.333333f);
        xPixels2 = (int)(timeValue2 * 8.333333f);
        // Both chosen times are included, so the array holds |x2 - x1| + 1 samples. If the later
        // time is beyond the stored history, or the earlier one below 0, the array stays all zeros
        // and the result is 0.
        aucArray = new float[Mathf.Abs(xPixels2 - xPixels1) + 1];

        if (Mathf.Max(xPixels1, xPixels2) < _heightsQueue.Count && Mathf.Min(xPixels1, xPixels2) >= 0)
        {
            for (int i = 0; i < (Mathf.Abs(xPixels2 - xPixels1) + 1); i++)
            {
                // Heights here are not multiplied by scaleFactor, so the AUC does not change with
                // graph zoom.
                aucArray[i] = (_heightsQueue.ElementAt(Mathf.Min(xPixels1, xPixels2) + i));
            }
        }
        aucSum = aucArray.Sum() * 0.00034115222f;
        // Truncates toward zero, so 3.47 becomes 3.4.
        aucValue = (int)(aucSum * 10) / 10.0f;

        // Equal times always show 0, even though the array then holds one sample.
        if (Mathf.Abs(timeValue1 - timeValue2) == 0)
        {
            aucText.text = "h = 0 mg h/L";
        }
        else
            aucText.text = "h = " + aucValue + " mg h/L";
    }

    /// <summary>
    /// Adds 1 for a step above the toxic threshold or below the subtherapeutic one, and subtracts 1
    /// for a step strictly between them. A value equal to a threshold leaves the score unchanged.
    /// If min exceeds max, a value between the two adds 2.
    /// </summary>
    public void Range()
    {
        if (concentration > toxicValue)
            overallScore += 1;
        if (concentration < subtherapeuticValue)
            overallScore += 1;
        if (concentration > subtherapeuticValue && concentration < toxicValue)
            overallScore += -1;
    }

    public void OnGUI()
    {
        // Gridlines come first so the bars cover them. Reference lines and axes come last so they
        // stay on top.
        DrawGridlines();
        float index = 0;

        // The oldest sample sits at the left edge. Each bar rises from the baseline and is capped
        // at graphHeight once scaled.
        foreach (var height in _heightsQueue)
        {
            var x = index + _bottomLeft.x;
            var y = Screen.height - _bottomLeft.y - Mathf.Min(graphHeight, height * scaleFactor);

            GUI.color = GraphColor;
            GUI.DrawTexture(new Rect(new Vector2(x, y), new Vector2(1, Mathf.Min(graphHeight, height * scaleFactor))),
                _texture);
            index += 1;
        }
        ReferenceLines();
        DrawAxes();
    }


    /// <summary>
    /// The vertical axis covers the same band as the vertical gridlines. The 3-px horizontal axis
    /// straddles the baseline and runs 20 px past the plot width.
    /// </summary>
    private void DrawAxes()
    {
        GUI.color = axes;
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x, -graph.offsetMax.y), new Vector2(3, graphHeight)), _texture);
        GUI.color = axes;
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x, Screen.height - _bottomLeft.y - 1), new Vector2(graphWidth + 20, 3)), _texture);
    }

    void DrawGridlines()
    {
        GUI.color = gridlines;
        // Vertical lines sit 100 steps (12 h) apart. Until showTime passes 700, the remainder is 0
        // and the lines stay at 0..700. After that they shift left with the scrolling data: the
        // first set clamps at the left edge, and the second enters from the right, clamped at 700.
        // For example, showTime 850 leaves remainder 150, giving lines at 0, 0, 50, 150 … 550, 650
        // and 700.
        vertGridlineMover = Mathf.Max(showTime, 700);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 0 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 100 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 200 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 300 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 400 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 500 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 600 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 700 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);

        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Min(700, 800 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Min(700, 900 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Min(700, 1000 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Min(700, 1100 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Min(700, 1200 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Min(700, 1300 - vertGridlineMover % 700), -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 700, -graph.offsetMax.y), new Vector2(1, graphHeight)), _texture);

        // Horizontal gridlines at each tenth of graphHeight, inset 2 px from each side.
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - 0.1f * graphHeight), new Vector2(graphWidth - 4, 1)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - 0.2f * graphHeight), new Vector2(graphWidth - 4, 1)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - 0.3f * graphHeight), new Vector2(graphWidth - 4, 1)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - 0.4f * graphHeight), new Vector2(graphWidth - 4, 1)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - 0.5f * graphHeight), new Vector2(graphWidth - 4, 1)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - 0.6f * graphHeight), new Vector2(graphWidth - 4, 1)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - 0.7f * graphHeight), new Vector2(graphWidth - 4, 1)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - 0.8f * graphHeight), new Vector2(graphWidth - 4, 1)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - 0.9f * graphHeight), new Vector2(graphWidth - 4, 1)), _texture);

        //Markers
        GUI.color = markers;
        // Ticks at sevenths of the width, which is 100 px or 12 h with the 700-px width. The
        // longer 10-px ticks fall every 24 h. They hang below the baseline because GUI y grows
        // downward.
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 0.14285715f * graphWidth, Screen.height - _bottomLeft.y), new Vector2(2, 6)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 0.2857143f * graphWidth, Screen.height - _bottomLeft.y), new Vector2(2, 10)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 0.42857143f * graphWidth, Screen.height - _bottomLeft.y), new Vector2(2, 6)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 0.5714286f * graphWidth, Screen.height - _bottomLeft.y), new Vector2(2, 10)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 0.71428573f * graphWidth, Screen.height - _bottomLeft.y), new Vector2(2, 6)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 0.85714287f * graphWidth, Screen.height - _bottomLeft.y), new Vector2(2, 10)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 1 * graphWidth, Screen.height - _bottomLeft.y), new Vector2(2, 6)), _texture);

        //Yaxis Markers - 5 markers in 1 unit of concentration
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x - 3, Screen.height - _bottomLeft.y - 0.1f * graphHeight), new Vector2(3, 2)), _texture);
        // Alternating 3-px and 5-px ticks left of the axis, one per tenth of graphHeight.
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x - 5, Screen.height - _bottomLeft.y - 0.2f * graphHeight), new Vector2(5, 2)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x - 3, Screen.height - _bottomLeft.y - 0.3f * graphHeight), new Vector2(3, 2)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x - 5, Screen.height - _bottomLeft.y - 0.4f * graphHeight), new Vector2(5, 2)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x - 3, Screen.height - _bottomLeft.y - 0.5f * graphHeight), new Vector2(3, 2)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x - 5, Screen.height - _bottomLeft.y - 0.6f * graphHeight), new Vector2(5, 2)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x - 3, Screen.height - _bottomLeft.y - 0.7f * graphHeight), new Vector2(3, 2)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x - 5, Screen.height - _bottomLeft.y - 0.8f * graphHeight), new Vector2(5, 2)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x - 3, Screen.height - _bottomLeft.y - 0.9f * graphHeight), new Vector2(3, 2)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x - 5, Screen.height - _bottomLeft.y - 1f * graphHeight), new Vector2(5, 2)), _texture);
    }

    /// <summary>
    /// Parses the thresholds on each GUI pass, getting 0 when unparsable. It draws them with the
    /// bars' mapping of 350 px per unit times scaleFactor, without the graphHeight cap. The grey
    /// AUC lines use the indexes last computed in Update.
    /// </summary>
    private void ReferenceLines()
    {
        float.TryParse(min.text, out subtherapeuticValue);
        float.TryParse(max.text, out toxicValue);

        GUI.color = toxicLevel;
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x,
            Screen.height - _bottomLeft.y - toxicValue * 350 * scaleFactor), new Vector2(_amount, 2)), _texture);
        GUI.color = subtherapeuticLevel;
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x,
            Screen.height - _bottomLeft.y - subtherapeuticValue * 350 * scaleFactor), new Vector2(_amount, 2)),
            _texture);

        GUI.color = auclines;
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + xPixels1, -graph.offsetMax.y), new Vector2(2, graphHeight)), _texture);
        GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + xPixels2, -graph.offsetMax.y), new Vector2(2, graphHeight)), _texture);
    }
    /// <summary>
    /// Recolours labels each frame from the toggle states. Manual dosing swaps which of the manual
    /// and frequency labels is dimmed, and the oral toggle drives all four oral-parameter labels.
    /// </summary>
    void ToggleUnselectedColor()
    {
        if (!ivInfusion.isOn)
        {
            ivInfusionText.color = unselected;
        }
        else ivInfusionText.color = Color.black;

        if (!loadingDose.isOn)
        {
            loadingDoseText.color = unselected;
        }
        else loadingDoseText.color = Color.black;

        if (!manualDosing.isOn)
        {
            manualDosingText.color = unselected;
            dosingText.color = Color.black;
        }
        else
        {
            manualDosingText.color = Color.black;
            dosingText.color = unselected;
        }

        if (!oral.isOn)
        {
            oralText.color = unselected;
            fractionAbsorbedText.color = unselected;
            hepaticExtractionText.color = unselected;
            absorptionText.color = unselected;
        }
        else
        {
            oralText.color = Color.black;
            fractionAbsorbedText.color = Color.black;
            hepaticExtractionText.color = Color.black;
            absorptionText.color = Color.black;
        }
    }

    /// <summary>
    /// Turns off both or all toggles of a forbidden combination, not just one of them. The oral/IV
    /// check runs first, so with oral, IV and manual all on, IV is already off before the manual
    /// checks. FixedUpdate overwrites the message with its range text on the next physics step.
    /// </summary>
    void MutuallyExlusiveToggles()
    {
        if (oral.isOn && ivInfusion.isOn)
        {
            oral.isOn = false;
            ivInfusion.isOn = false;
            outofRange.text = "Mutually Exclusive";
        }

        if (manualDosing.isOn && loadingDose.isOn && ivInfusion.isOn)
        {
            manualDosing.isOn = false;
            loadingDose.isOn = false;
            ivInfusion.isOn = false;
            outofRange.text = "Mutually Exclusive";
        }
        else if (manualDosing.isOn && ivInfusion.isOn)
        {
            manualDosing.isOn = false;
            ivInfusion.isOn = false;
            outofRange.text = "Mutually Exclusive";
        }
        else if (manualDosing.isOn && loadingDose.isOn)
        {
            manualDosing.isOn = false;
            loadingDose.isOn = false;
            outofRange.text = "Mutually Exclusive";
        }
    }
}
