using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Unity controller for window size, graph scale, pause state, scene reloads and click-to-log
/// readings; expects a PlayerLog on the same GameObject.
/// </summary>
public class Configurations : MonoBehaviour
{
    public bool paused;

    public Text pauseText;

    public Slider graphScaler;
    public float scaleFactor;

    public Toggle mgLScaler;
    public Toggle ugLScaler;

    private PlayerLog eventLog;

    // Start is called before the first frame update.
    void Start()
    {
        int width = 1000;
        int height = 650;
        bool fullScreen = false;
        int preferredRefreshRate = 60;

        Screen.SetResolution(width, height, fullScreen, preferredRefreshRate);

        eventLog = GetComponent<PlayerLog>();

        // The simulation starts frozen; Update enforces timeScale 0 until the pause button is
        // clicked.
        paused = true;
    }
    void Update()
    {
        // The slider must hold whole steps from -4 to 4; any other value leaves scaleFactor
        // unchanged.
        if (graphScaler.value == -4)
        {
            scaleFactor = 0.01f;
        }
        else if (graphScaler.value == -3)
        {
            scaleFactor = 0.02f;
        }
        else if (graphScaler.value == -2)
        {
            scaleFactor = 0.1f;
        }
        else if(graphScaler.value == -1)
        {
            scaleFactor = 0.2f;
        }
        else if(graphScaler.value == 0)
        {
            scaleFactor = 1;
        }
        else if(graphScaler.value == 1)
        {
            scaleFactor = 2;
        }
        else if(graphScaler.value == 2)
        {
            scaleFactor = 10;
        }
        else if(graphScaler.value == 3)
        {
            scaleFactor = 50;
        }
        else if(graphScaler.value == 4)
        {
            scaleFactor = 100;
        }
        // Re-applied every frame while paused, so timeScale stays 0 even if something else changes
        // it.
        if (paused == true)
        {
            Time.timeScale = 0;
        }
    }

    public void OnPauseButtonClick()
    {    // Handles pause and unpause
        if (paused == false) // Pauses the game when button is clicked
        {
            Time.timeScale = 0;
            paused = true;
            pauseText.text = "Unpause";
        }
        else if (paused == true) // Unpauses the game when button is clicked
        {
            Time.timeScale = 1;
            paused = false;
            pauseText.text = "Pause";
        }
    }
    public void OnRestartButtonClick()
    {    // Restarts the scene
        // Reloading the active scene resets every value, including paused, back to the Start
        // state.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void OnMouseClickGraph()
    {
        // Need to divide by 10 to get x hour value at whole number and tenths place
        // ie 3 and everything in between 3 and 3.9
        float getMouseX = Mathf.Round((Input.mousePosition.x - 272f) / 8.333333f * 10f) / 10f;

        // getMouseY divides by 350 so values below 1 can be given to the function
        // but at the cost of a little accuracy in the decimal places
        float getMouseY = Mathf.Round(((Input.mousePosition.y - 272) / (350 * scaleFactor)) * 1000) / 1000;

        // Only the unit label changes; the number is computed the same way for both units.
        if (mgLScaler.isOn)
        {
            eventLog.AddEvent(getMouseY.ToString() + " mg/L at " + getMouseX.ToString() + " h");
        }
        else
        {
            eventLog.AddEvent(getMouseY.ToString() + " ug/L at " + getMouseX.ToString() + " h");
        }
    }   // End method
    
    public void OnMouseClickGraphBasic()
    {
        // Need to divide by 10 to get x hour value at whole number and tenths place
        // ie 3 and everything in between 3 and 3.9
        float getMouseX = Mathf.Round((Input.mousePosition.x - 272f) / 8.333333f * 10f) / 10f;

        // getMouseY divides by 350 so values below 1 can be given to the function
        // but at the cost of a little accuracy in the decimal places
        float getMouseY = Mathf.Round((Input.mousePosition.y - 272) / (350 * scaleFactor) * 1000) / 1000;

        // The basic view always labels readings in mg/L.
        eventLog.AddEvent(getMouseY.ToString() + " mg/L at " + getMouseX.ToString() + " h");
    }   // End method

    public void OnAdvancedButtonClick() // Loads the Advanced scene
    {
        SceneManager.LoadScene("PK Graph - Advanced");
    }

    public void OnBasicButtonClick() // Loads the Basic scene
    {
        SceneManager.LoadScene("PK Graph - Basic");
    }
}
