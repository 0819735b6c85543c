using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GraphGeneratorAdvanced : MonoBehaviour
{
    // There are three main areas to this algorithm: graphical adjustments, pharmacokinetic modeling, and the area under the curve calculation. 
    // The longest section is the graphical #adjustments, there are many variables to assure proper cordiates.

    // This is the texture that represents each line segment
    public Texture2D _texture;

    // This keeps track of the desired amount of data points to be shown at one interval.
    private int _amount = 100;

    // Establishes that we want each line to be the color green.
    public Color GraphColor = Color.green;

    // Sets the toxic range color
    public Color toxicLevel = Color.red;

    // Sets the subtherapeutic range color.
    public Color subtherapeuticLevel = Color.blue;

    // Sets the axes color
    public Color axes = Color.black;

    // Sets the vertical lines color
    public Color gridlines = Color.yellow;

    // Sets the time markers color
    public Color markers = Color.black;

    // Sets the auc lines color
    public Color auclines = Color.grey;

    // Sets the unselected toggles color
    public Color unselected = Color.black;

    // For testing how long the program has run
    private int showTime = -1;

    // The interval input field in hours.
    public InputField intervalField;

    // From the input field text
    private float intervalValue;

    // To make the appropriate interval on the graph.
    private int interval;

    // Interval Text
    public Text intervalText;

    // The dose input field in mg.
    public InputField doseField;

    // From the input field text
    private float doseValue;

    // Dose Text
    public Text doseText;

    // The Volume of Distribution in L.
    public InputField volDistField;

    // From the input text
    private float volDistValue;

    // renal input field in L/h.
    public InputField renalField;

    // Renal clearance value
    private float renalClearanceValue;

    // hepatic clearance input field in L/h.
    public InputField hepaticField;

    // Hepatic clearance value
    private float hepaticClearanceValue;

    // This is the sum of the clearance values in L/h.
    private float totalClearanceValue;

    // The input field for the min therapeutic concentration in mg/L.
    public InputField min;

    // Converts string to value.
    private float subtherapeuticValue;

    // The input field for the max therapeutic concentration in mg/L.
    public InputField max;

    // Converts string to value.
    private float toxicValue;

    // Sums the toxicity and subtherapeutic ranges
    private int overallScore;

    // Therapeutic range text
    public Text therapText;

    // To enable a continous IV infusion
    public Toggle ivInfusion;

    // For toggle void function
    private float ivInfusionValue;

    // The IV infusion constant rate
    public InputField ivInfusionField;

    // IV Infusion text
    public Text ivInfusionText;

    // Enables a loading dose at the beginning. Used for drugs that we cannot wait days for the drug to attain Css.
    public Toggle loadingDose;

    // For keeping track if the loading dose has been called already.
    private int loadingDoseCounter;

    // For toggle void function
    private float loadingDoseValue;

    // The value of the initial dose. Commonly called the loading dose.
    public InputField loadingDoseField;

    // Loading dose text
    public Text loadingDoseText;

    // In the case that the user does not know the time intervals for whatever reason, 
    //the user can manually press a keyboard character and dose as they wish 
    public Toggle manualDosing;

    // Manual dosing text
    public Text manualDosingText;

    // To change between an IV dosage or Oral.
    public Toggle oral;

    // Oral text
    public Text oralText;

    // Sets fractional absorption of the drug in the GI tract.
    public Slider fractionAbsorbed;

    // From slider value
    private float fractionAbsorbedValue;

    // Fraction absorbed text
    public Text fractionAbsorbedText;

    // Sets hepatic extraction ratio of drug to take into account first pass
    public Slider hepaticExtraction;

    // From slider
    private float hepaticExtractionValue;

    // Hepatic Extraction Ratio text
    public Text hepaticExtractionText;

    // The absorption constant.
    public InputField absorptionConstantField;

    // From the input field text
    private float absorptionValue;

    // The Absorption constant text
    public Text absorptionText;

    // For testing the drug present in the GI at a certain point.
    private float drugleftinGI;

    // Takes into account first pass effects and the absorption of a drug.
    private float oralAbsorption;

    // Queue is what allows the game to draw a line instead of discrete graphical dots like most games.
    private Queue<float> _heightsQueue;

    // We need this to flip the height of the line because C# draws from the top left down. 
    //Since we are acting on a pre-formed RectTransform Unity draws under the borders.
    private float lineHeight;

    // The bottom left corner of the graph
    private Vector2 _bottomLeft;

    // Making gridlines and graph accounts for width and height as well as when beyond set range.
    private RectTransform graph;

    private float graphHeight;

    private float graphWidth;

    // I believe it is traditional to use c for concentration curves.
    private float concentration;

    // equation to determine the decay constant.
    private float decayConstant;

    // Used to move the gridlines in sync with the graph past 700 data point intervals
    private int vertGridlineMover;

    // Scales the graph in the y-axis 
    public Slider graphScaler;

    // For changing unit scaling in y-axis
    public float scaleFactor;

    // Toggle between mg/L and ug/L
    public Toggle mgLScaler;

    // For mg/L toggle
    private bool mgLBool = true;

    // Toggle between mg/L and ug/L
    public Toggle ugLScaler;

    // For ug/L toggle
    private bool ugLBool = false;

    // Set by a g press in Update, for a manual dose at the next physics step
    private bool gKeyDown;

    // The markers for the last five significant figures 
    public Text yMarker1;

    // The markers for the last five significant figures 
    public Text yMarker2;

    // The markers for the last five significant figures 
    public Text yMarker3;

    // The markers for the last five significant figures 
    public Text yMarker4;

    // The markers for the last five significant figures 
    public Text yMarker5;

    // Value for y-axis marker
    float yValue1;

    // Value for y-axis marker
    float yValue2;

    // Value for y-axis marker
    float yValue3;

    // Value for y-axis marker
    float yValue4;

    // Value for y-axis marker
    float yValue5;

    // When static (when no fields are moving) this message means that the data is out of the graph's range
    public Text outofRange;

    // Input field for the time in the graph (hours)
    public InputField timeField1;

    // Input field for the time in the graph (hours)
    public InputField timeField2;

    // From timeFields
    private float timeValue1;

    // From timeField
    private float timeValue2;

    // Calculated from timeValue input fields to make grid lines show at the appropriate part of the graph
    private int xPixels1;

    // Calculated from the other timeValue input field
    private int xPixels2;

    // The array of data that is used when the timeFields are enabled.
    private float[] aucArray;

    // Sums the values of aucArray
    private float aucSum;

    // The actual area under the curve value
    private float aucValue;

    // The actual text of the area under the curve values
    public Text aucText;

    // Units for AUC
    private string aucUnits = " mg h/L";

    // If we want to enable a two compartment pharmacokinetic model.
    public Toggle twoCompartmentPK;

    // The drug concentration in the "tissue" section.
    private float tissueConcentration;

    // The constant rate of drug diffusion from plasma to tissue.
    public InputField k12Field;

    // From input field.
    private float k12Hours;

    // Value for one-hour intervals in the graph.
    private float k12Value;

    // The constant rate of drug diffusion from tissue to plasma
    public InputField k21Field;

    // From input field
    private float k21Hours;

    // Value for one-hour intervals in the graph
    private float k21Value;

    // For E.g. the graph may be out of proportion if we display ug/h for IV infusion but the textFields are in actual scale.
    public void FixedUpdate()
    {
        // For maintaining a width of 700+ data points
        if (_heightsQueue.Count > _amount - 1)
            _heightsQueue.Dequeue();

        // Establish the calculated variables based on inputs.
        ConvertFieldToValues();

        // Each fixed step is 0.12 h, so one hour is 8.333 steps. The extra 1 keeps the interval at
        // least one step, so the modulo tests below never divide by zero. Example: 24 h gives
        // (int)(200.99 + 1) = 201 steps between doses.
        interval = (int)(intervalValue * 8.333333f + 1); 
        // This uses drugleftinGI before the next line reduces it, so the amount absorbed and the
        // amount removed from the GI pool are the same amount. Only the part that escapes hepatic
        // extraction reaches the plasma.
        oralAbsorption = (1 - hepaticExtractionValue) * absorptionValue * 0.12f * drugleftinGI;
        // The GI pool decays by ka * 0.12 of itself each step. Example: with ka = 0.3/h, 3.6%
        // leaves per step.
        drugleftinGI -= absorptionValue * 0.12f * drugleftinGI;

        // Converts the toggle fields to values.
        float.TryParse(loadingDoseField.text, out loadingDoseValue);
        // A blank or non-numeric field leaves the value at 0, so no infusion or loading dose is
        // added.
        float.TryParse(ivInfusionField.text, out ivInfusionValue);

        // This is the calculated elimination constant.
        decayConstant = totalClearanceValue / volDistValue * 0.12f;

        // Elimination runs before any dose is added, so a dose given this step is not decayed
        // until the next step.
        if (twoCompartmentPK.isOn)
            TwoCompartmentKinetics();

        else
            OneCompartmentKinetics();

        // For if the continuous IV infusion has been chosen.
        if (ivInfusion.isOn)
        {
            // For if the loading Dose is also toggled.
            if (loadingDose.isOn && loadingDoseCounter == 0 && showTime % interval == 0)
            {
                // This checks to see that the data point lands on the correct hour.
                //using the interval and calculates the time past in the graph based on the fixedUpdate frames per second.
                concentration += loadingDoseValue / volDistValue;

                // Keeps the loading dose from being called again.
                loadingDoseCounter++;
            }

            else
            {
                // The infusion rate per hour is scaled to one 0.12 h step. Example: 10 mg/h into
                // 50 L adds 0.024 mg/L per step.
                concentration += ivInfusionValue * 0.12f / volDistValue;
            }
        }

        else if (!manualDosing.isOn)
            {
                // Supposed to follow the oral logic rather than the IV.
                if (oral.isOn)
                {
                    // showTime starts at -1, so the first match is at showTime 0, on the second
                    // fixed step. After that, a dose is given every `interval` steps.
                    if (showTime % interval == 0)
                        {
                            
                        // For when the loadingDose and oral toggles are on.
                        if (loadingDose.isOn && loadingDoseCounter == 0)
                            {
                                // The GI pool is overwritten, not added to, so any undissolved
                                // remainder of the previous dose is discarded.
                                drugleftinGI = fractionAbsorbedValue * loadingDoseValue;

                                // To keep the loading dose from being called again.
                                loadingDoseCounter++;
                            }

                        else
                            drugleftinGI = fractionAbsorbedValue * doseValue;
                    }

                // Absorption is added every step, even between doses, because the GI pool keeps
                // emptying.
                concentration += oralAbsorption / volDistValue;
                }

                // For the continuous dosing option.
                else if (!oral.isOn && showTime % interval == 0)
                    {
                        // loadingDoseCounter is never reset here, so the loading dose is given
                        // once per run. Turning the toggle off and on again does not repeat it.
                        if (loadingDose.isOn && loadingDoseCounter == 0)
                            {
                                // An IV bolus raises concentration at once by dose / volume.
                                // Example: 20 mg into 50 L adds 0.4 mg/L.
                                concentration += loadingDoseValue / volDistValue;
                                loadingDoseCounter++;
                            }

                        else 
                            concentration += doseValue / volDistValue;
                    }
            }

        // This is to allow you to turn on manual dosing and allow the button input to lead to a dose.
        else if (manualDosing.isOn)
            {
                if (oral.isOn)
                {
                    // The key press is caught in Update and dosed here once.
                    if (gKeyDown)
                        drugleftinGI = fractionAbsorbedValue * doseValue;

                // Runs every step so that a manual oral dose keeps absorbing after the key press.
                concentration += oralAbsorption / volDistValue;
                }

                // When the oral toggle is off.
                else if (!oral.isOn && gKeyDown)
                        concentration += doseValue / volDistValue;
            }
        gKeyDown = false;

        // Converts the concentration to a height in pixels.
        lineHeight = concentration * 350; 
        
        // To show that the data is out of range.
        if (lineHeight * scaleFactor > graphHeight)
            outofRange.text = "Data out of range!";

        // Removes the data outside the x-axis.
        else if (lineHeight < 0)
            {
                // Negative concentration is clamped for drawing only. The concentration field
                // itself stays negative.
                lineHeight = 0;
                outofRange.text = string.Empty;
            }

        else
            outofRange.text = string.Empty;

        // Enqueue follows the Dequeue at the top, so the queue holds at most _amount (700) points
        // and the oldest point scrolls off the left edge.
        _heightsQueue.Enqueue(lineHeight);
        showTime++;
        // Range reads the concentration of this step, after dosing and clamping for display.
        Range();
    }

    // To determine the concentration using the one-compartment pharmacokinetic model.
    void OneCompartmentKinetics()
    {
        // Takes into account a decay constant.
        concentration -= decayConstant * concentration;
    }

    // For determing the concentration of the drug in a two-compartment model.
    void TwoCompartmentKinetics()
    {
        // Converts the string to values.
        float.TryParse(k12Field.text, out k12Hours);
        // Rate constants per hour are converted to per-step fractions with the same 0.12 h step as
        // elimination.
        k12Value = k12Hours * 0.12f;
        float.TryParse(k21Field.text, out k21Hours);
        k21Value = k21Hours * 0.12f;
        
        // The plasma compartment loses drug to elimination and to tissue, and gains the return
        // flow from tissue.
        float plasma = concentration;
        concentration = concentration - (decayConstant + k12Value) * concentration + k21Value * tissueConcentration;
        // Tissue takes up what the plasma lost to it, from the plasma value before this step.
        tissueConcentration = tissueConcentration + k12Value * plasma - k21Value * tissueConcentration;
    }

    // To graph the area under the concentration curve
    void AUC()
    {
        // Converts the string to values
        float.TryParse(timeField1.text, out timeValue1);
        // A blank field parses to 0, which puts that AUC bound at the graph's left edge.
        float.TryParse(timeField2.text, out timeValue2);

        // Converts the hours to x-axis pixels at any given moment.
        xPixels1 = (int)(timeValue1 * 8.3333333f);
        // Hours become queue indexes at 8.333 points per hour. Example: 12 h gives index 99.
        xPixels2 = (int)(timeValue2 * 8.3333333f);

        // Bounds can be entered in either order, and the span is inclusive of both ends.
        aucArray = new float[Mathf.Abs(xPixels2 - xPixels1) + 1];

        // If either bound lies beyond the points drawn so far or before zero, the array stays all
        // zeros and the AUC shows 0.
        if(Mathf.Max(xPixels1, xPixels2) < _heightsQueue.Count && Mathf.Min(xPixels1, xPixels2) >= 0)
            {
                for (int j = 0; j < Mathf.Abs(xPixels2 - xPixels1) + 1; j++)
                    aucArray[j] = _heightsQueue.ElementAt(Mathf.Min(xPixels1, xPixels2) + j);
            }

        // The summed pixel heights are scaled back to concentration × hours by one constant. That
        // constant assumes a scaleFactor of 1 and 350 px per unit.
        aucSum = (aucArray.Sum()) * 0.00034115222f;
        // This truncates to one decimal place rather than rounding. Example: 12.37 becomes 12.3.
        aucValue = ((int)(aucSum * 10)) / 10.0f;

        // Equal bounds show 0 instead of the height of the single sample at that point.
        if(Mathf.Abs(timeValue1 - timeValue2) == 0)
            aucText.text = "h = " + 0 + aucUnits;

        else
            aucText.text = "h = " + aucValue + aucUnits;
    }

    // For keeting track of how many data points are out of the toxic and/or subtherapeutic range
    public void Range()
    {
        // overallScore goes up for each step outside the range and down for each step inside it. A
        // value exactly on a limit changes nothing. The score is never reset.
        if (concentration > toxicValue) 
            overallScore++;

        if( concentration < subtherapeuticValue) 
            overallScore++;

        if (concentration > subtherapeuticValue && concentration < toxicValue) 
            overallScore += -1; 
    }

    public void OnGUI()
    {
        // Gridlines are drawn first, so the curve, the reference lines and the axes paint over
        // them.
        DrawGridlines();
        float xPos = 0;

        foreach (float height in _heightsQueue)
        {
            // Each queued height becomes one 1-pixel-wide column, so the x position equals the
            // queue index.
            float finalXPos = xPos + _bottomLeft.x;

            // Screen Height - bottom of graph - height of line segment
            // C#, at the lowest level (surface area), is measured from the top left.
            // We need to make it relative to the bottom of the container holding the graph.
            // We do this by flipping/reversing it with graph screen height - bottom
            float finalYPos = Screen.height - _bottomLeft.y - Mathf.Min(graphHeight, height * scaleFactor);

            // For setting a visible color on the graph.
            GUI.color = GraphColor;

            // The column is capped at graphHeight, so values out of range are drawn flat at the
            // top.
            GUI.DrawTexture(new Rect(new Vector2(finalXPos, finalYPos), // Sets x-point and y-point of where we want to draw our line segment.
            new Vector2(1, Mathf.Min(graphHeight, height * scaleFactor))),  // The values for the width and height to draw.
            _texture); // We are using Unity's texture to visualize the color.
            xPos++;
        }

        // Reference lines are drawn after the curve so the range markers stay visible over it.
        ReferenceLines();

        DrawAxes();
    }

    // Adds a border to the x and Y axes.
    void DrawAxes()
        {
            // Establishes the color of the axes lines.
            GUI.color = axes;
           
            // This makes the y-axis border of the beginning
            GUI.DrawTexture(new Rect(
                    new Vector2(_bottomLeft.x, -graph.offsetMax.y), // sets point of height and width
                    new Vector2(3, graphHeight) // sets the width and height
                ),
            _texture); // For texture

            // For making the x-axis line
            GUI.color = axes;

            // The x-axis is 20 pixels wider than the data area.
            GUI.DrawTexture(new Rect(
                new Vector2(_bottomLeft.x, Screen.height - _bottomLeft.y - 1),
                    new Vector2(graphWidth + 20, 3)
                ),
            _texture);
        }

    // Adds some vertical lines at every interval marker 
    void DrawGridlines()
        {
            // This is for making a continuous scroll of vertical lines.
            GUI.color = gridlines;
            // The lines stay fixed until 700 points have been drawn. After that, showTime % 700
            // shifts them left in step with the scrolling curve.
            vertGridlineMover = Mathf.Max(showTime, 700);

            // Lines that would scroll past the left edge are held at x = 0 by the Max.
            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 0 - vertGridlineMover % 700), -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 100 - vertGridlineMover % 700), -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 200 - vertGridlineMover % 700), -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 300 - vertGridlineMover % 700), -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 400 - vertGridlineMover % 700), -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 500 - vertGridlineMover % 700), -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 600 - vertGridlineMover % 700), -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Max(0, 700 - vertGridlineMover % 700), -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            // Lines starting to the right of the area enter from the right as the curve scrolls,
            // and are held at x = 700 by the Min.
            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Min(700, 800 - vertGridlineMover % 700), -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Min(700, 900 - vertGridlineMover % 700), -graph.offsetMax.y),
                new Vector2(1, graphHeight)
                ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Min(700, 1000 - vertGridlineMover % 700), -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Min(700, 1100 - vertGridlineMover % 700), -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Min(700, 1200 - vertGridlineMover % 700), -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + Mathf.Min(700, 1300 - vertGridlineMover % 700), -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            // This is for the line at 700 data points
            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 700, -graph.offsetMax.y),
                    new Vector2(1, graphHeight)
                ),
            _texture);

            // This creates the horizontal gridlines that mark 10 percent intervals.
            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - (0.1f * graphHeight)), 
                    new Vector2(graphWidth - 4, 1)
            ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - (0.2f * graphHeight)),
                    new Vector2(graphWidth - 4, 1)
            ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - (0.3f * graphHeight)),
                    new Vector2(graphWidth - 4, 1)
            ),
            _texture);
            
            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - (0.4f * graphHeight)), 
                    new Vector2(graphWidth - 4, 1)
            ), 
            _texture);
            
            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - (0.5f * graphHeight)), 
                    new Vector2(graphWidth - 4, 1)
            ),
            _texture);
            
            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - (0.6f * graphHeight)), 
                new Vector2(graphWidth - 4, 1)
            ), 
            _texture);
            
            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - (0.7f * graphHeight)), 
                new Vector2(graphWidth - 4, 1)
            ),
            _texture);
            
            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - (0.8f * graphHeight)), 
                    new Vector2(graphWidth - 4, 1)
            ), 
            _texture);
            
            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + 2, Screen.height - _bottomLeft.y - (0.9f * graphHeight)), 
                new Vector2(graphWidth - 4, 1)
            ),
            _texture);
            
            // For setting the color of the markers
            GUI.color = markers;

            // These are the x-axis markers that mark each hour of the gridline intervals.
            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + (0.14285715f * graphWidth), Screen.height - _bottomLeft.y), 
                                    new Vector2(2, 6)), 
                            _texture);

            // The x ticks alternate short (6 px) and long (10 px), at sevenths of the width, or
            // every 100 points.
            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + (0.2857143f * graphWidth), Screen.height - _bottomLeft.y), 
                                    new Vector2(2, 10)), 
                            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + (0.42857143f * graphWidth), Screen.height - _bottomLeft.y), 
                                    new Vector2(2, 6)), 
                            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + (0.5714286f * graphWidth), Screen.height - _bottomLeft.y), 
                                    new Vector2(2, 10)), 
                            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + (0.71428573f * graphWidth), Screen.height - _bottomLeft.y), 
                                    new Vector2(2, 6)), 
                            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + (0.85714287f * graphWidth), Screen.height - _bottomLeft.y), 
                                    new Vector2(2, 10)), 
                            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + (1 * graphWidth), Screen.height - _bottomLeft.y), 
                                    new Vector2(2, 6)), 
                            _texture);

            // For the y-axis markers .1 interval
            GUI.DrawTexture(new Rect(
                new Vector2(_bottomLeft.x - 3, Screen.height - _bottomLeft.y - (0.1f * graphHeight)), new Vector2(3, 2)), _texture);

            // The y ticks alternate short (3 px) and long (5 px) at tenths of the height. The long
            // ones line up with the five y-axis labels.
            GUI.DrawTexture(new Rect(
                new Vector2(_bottomLeft.x - 5, Screen.height - _bottomLeft.y - (0.2f * graphHeight)), new Vector2(5, 2)), _texture);

            GUI.DrawTexture(new Rect(
                new Vector2(_bottomLeft.x - 3, Screen.height - _bottomLeft.y - (0.3f * graphHeight)), new Vector2(3, 2)), _texture);

            GUI.DrawTexture(new Rect(
                new Vector2(_bottomLeft.x - 5, Screen.height - _bottomLeft.y - (0.4f * graphHeight)), new Vector2(5, 2)), _texture);

            GUI.DrawTexture(new Rect(
                new Vector2(_bottomLeft.x - 3, Screen.height - _bottomLeft.y - (0.5f * graphHeight)), new Vector2(3, 2)), _texture);

            GUI.DrawTexture(new Rect(
                new Vector2(_bottomLeft.x - 5, Screen.height - _bottomLeft.y - (0.6f * graphHeight)), new Vector2(5, 2)), _texture);

            GUI.DrawTexture(new Rect(
                new Vector2(_bottomLeft.x - 3, Screen.height - _bottomLeft.y - (0.7f * graphHeight)), new Vector2(3, 2)), _texture);

            GUI.DrawTexture(new Rect(
                new Vector2(_bottomLeft.x - 5, Screen.height - _bottomLeft.y - (0.8f * graphHeight)), new Vector2(5, 2)), _texture);

            GUI.DrawTexture(new Rect(
                new Vector2(_bottomLeft.x - 3, Screen.height - _bottomLeft.y - (0.9f * graphHeight)), new Vector2(3, 2)), _texture);

            GUI.DrawTexture(new Rect(
                new Vector2(_bottomLeft.x - 5, Screen.height - _bottomLeft.y - (1 * graphHeight)), new Vector2(5, 2)), _texture);
        }

    // For highlighting if the data is out of the intended therapeutic range
    void ReferenceLines()
        {
            // Converts the strings from the input fields to values.
            float.TryParse(min.text, out subtherapeuticValue);
            // A blank field parses to 0, which draws that limit on the x-axis.
            float.TryParse(max.text, out toxicValue);

            // This makes lines for what is above and below therapeutic markers.
            GUI.color = toxicLevel;
            // These use the same 350 px per unit and scaleFactor as the curve, so the limits line
            // up with the plotted concentration.
            GUI.DrawTexture(new Rect(
                new Vector2(_bottomLeft.x, Screen.height - _bottomLeft.y - (toxicValue * 350 * scaleFactor)), 
                                new Vector2(_amount, 2)), 
                            _texture);

            GUI.color = subtherapeuticLevel;
            GUI.DrawTexture(new Rect(
                new Vector2(_bottomLeft.x, Screen.height - _bottomLeft.y - (subtherapeuticValue * 350 * scaleFactor)), 
                                new Vector2(_amount, 2)), 
                            _texture);

            // For auc gridlines
            GUI.color = auclines;
            // The AUC bounds are drawn from the indexes last computed in AUC, which runs in
            // Update.
            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + xPixels1, -graph.offsetMax.y),
                    new Vector2(2, graphHeight)
                ),
            _texture);

            GUI.DrawTexture(new Rect(new Vector2(_bottomLeft.x + xPixels2, -graph.offsetMax.y),
                    new Vector2(2, graphHeight)
                ),
            _texture);
        }

    // So the toggles are visible if they are off
    void ToggleUnselectedColor()
    {
        // The IV Infusion section.
        if (!ivInfusion.isOn)
            ivInfusionText.color = unselected;
        
        else
            ivInfusionText.color = Color.black;

        // Loading Dose Section
        if (!loadingDose.isOn)
            loadingDoseText.color = unselected;
        
        else
            loadingDoseText.color = Color.black;

        // Manual Dosing Section
        if (!manualDosing.isOn)
        {
            // Manual dosing ignores the interval, so the interval label is shown as unselected
            // while manual dosing is on.
            manualDosingText.color = unselected;
            intervalText.color = Color.black;
        }

        else
        {
            manualDosingText.color = Color.black;
            intervalText.color = unselected;
        }

        // Oral/IV section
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

    // For Mutually Exclusive Toggles
    void MutuallyExlusiveToggles()
    {
        // The checks run in this order. A later check can see toggles that an earlier one has
        // already cleared.
        if (oral.isOn && ivInfusion.isOn)
        {
            oral.isOn = false;
            ivInfusion.isOn = false;
            outofRange.text = "Mutually Exclusive";
        }

        // The three-way case is tested first. Otherwise, one of the pairwise branches would catch
        // it and leave one toggle on.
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

    // Converts the string from input fields to values.
    private void ConvertFieldToValues()
    {
        // Each failed parse leaves its value at 0. A volume that is blank or not above 0, as while
        // it is typed, keeps the last volume, as the concentration updates divide by it.
        float.TryParse(intervalField.text, out intervalValue);
        float.TryParse(doseField.text, out doseValue);
        if (float.TryParse(volDistField.text, out float volDist) && volDist > 0)
            volDistValue = volDist;
        float.TryParse(renalField.text, out renalClearanceValue);
        float.TryParse(hepaticField.text, out hepaticClearanceValue);

        // This is what gets used for the equation to determine the decay constant.
        totalClearanceValue = renalClearanceValue + hepaticClearanceValue;

        // This is the value that is set by the user using a slider.
        fractionAbsorbedValue = fractionAbsorbed.value * 0.1f;
        // Both sliders are scaled by 0.1, so a slider range of 0–10 maps to a fraction of 0–1.
        hepaticExtractionValue = hepaticExtraction.value * 0.1f;
        float.TryParse(absorptionConstantField.text, out absorptionValue);

        // This way the toggle is always correct.
        // It gives way when ug was just turned on, as a toggle group turns mg off with it.
        if (mgLBool != mgLScaler.isOn && (ugLBool || !ugLScaler.isOn))
        {
            // Only the labels and the AUC units change between mg and ug. The numbers are not
            // converted.
            doseText.text = "Dose (mg)";
            therapText.text = "mg/L";
            ivInfusionText.text = "IV Infusion            mg/h";
            loadingDoseText.text = "Loading Dose             mg";
            aucUnits = " mg h/L";
            mgLBool = true;
            mgLScaler.isOn = true;
            ugLBool = false;
            ugLScaler.isOn = false;
        }

        // Switching from ug back to mg goes through the first block.
        if (ugLBool != ugLScaler.isOn)
        {
            doseText.text = "Dose (ug)";
            therapText.text = "ug/L";
            ivInfusionText.text = "IV Infusion            ug/h";
            loadingDoseText.text = "Loading Dose             ug";
            aucUnits = " ug h/L";
            mgLBool = false;
            mgLScaler.isOn = false;
            ugLBool = true;
            ugLScaler.isOn = true;
        }
    }

    // Sets up the graph everytime.
    public void Start()
    {
        // Since we attached the component to the graph element we have access to RectTransform.
        graph = GetComponent<RectTransform>();
        // offsetMin is taken as the screen position of the bottom-left corner. This only holds
        // while the RectTransform is stretched to its parent's corners.
        _bottomLeft = new Vector2(graph.offsetMin.x, graph.offsetMin.y);

        // This overrides the field's initial 100. FixedUpdate's queue limit uses this value.
        _amount = 700; // The x-axis width of 700

        // Takes the height and width.
        graphHeight = Screen.height + graph.offsetMax.y - _bottomLeft.y;
        // Width in pixels equals the number of points kept, one pixel per point.
        graphWidth = _amount;

        _heightsQueue = new Queue<float>();

        // Default values for the input fields.
        intervalField.text = "24";
        doseField.text = "20";
        volDistField.text = "50";
        renalField.text = "2";
        hepaticField.text = "2";
        absorptionConstantField.text = "0.3";
    }

    /// <summary>
    /// Inputs are parsed here as well as in FixedUpdate, so labels and the AUC follow edits even on
    /// frames with no physics step.
    /// </summary>
    public void Update()
    {
        ConvertFieldToValues();
        // A g press waits for the next physics step; presses while paused are not kept.
        if (Input.GetKeyDown("g") && Time.timeScale > 0)
            gKeyDown = true;

        // For placing text on scaling graph.
        hepaticExtractionText.text = "Hepatic Extraction Ratio - " + hepaticExtractionValue;
        fractionAbsorbedText.text = "Fraction Absorbed in GI - " + fractionAbsorbedValue;

        // Varies the graph height based on the variables.
        if(graphScaler.value == -4)
        {
            // Slider values other than the listed integers leave scaleFactor unchanged. Before the
            // first match, it keeps its Inspector value.
            scaleFactor = 0.01f;
        }

        else if(graphScaler.value == -3)
        {
            scaleFactor = 0.02f;
        }

        else if (graphScaler.value == -2)
        {
            scaleFactor = 0.1f;
        }

        else if (graphScaler.value == -1)
        {
            scaleFactor = 0.2f;
        }

        else if (graphScaler.value == 0)
        {
            scaleFactor = 1;
        }

        else if (graphScaler.value == 1)
        {
            scaleFactor = 2;
        }

        else if (graphScaler.value == 2)
        {
            scaleFactor = 10;
        }

        else if (graphScaler.value == 3)
        {
            scaleFactor = 50;
        }

        else if (graphScaler.value == 4)
        {
            scaleFactor = 100;
        }

        // Sets the y-axis text (last five significant figures).
        yValue1 = 0.2f/scaleFactor;
        // The labels divide by scaleFactor, so a larger scale shows smaller concentrations per
        // gridline. Example: at scale 10 the top label reads 0.1.
        yValue2 = 0.4f/scaleFactor;
        yValue3 = 0.6f/scaleFactor;
        yValue4 = 0.8f/scaleFactor;
        yValue5 = 1f/scaleFactor;
        yMarker1.text = yValue1.ToString();
        yMarker2.text = yValue2.ToString();
        yMarker3.text = yValue3.ToString();
        yMarker4.text = yValue4.ToString();
        yMarker5.text = yValue5.ToString();

        // The AUC is recomputed every frame over the current queue, so the value drifts as points
        // scroll off.
        AUC();
        // Toggle conflicts are resolved before the label colours are set, so the colours show the
        // corrected state.
        MutuallyExlusiveToggles();
        ToggleUnselectedColor();
    }
}
