/*
 * Drives the main menu. It keeps three settings in PlayerPrefs (Oculus, Kinect and gesture
 * confidence in tenths) and mirrors them to Settings.ini, one integer per line in that order.
 * Start loads the file into PlayerPrefs and the labels, or writes defaults when the file is
 * missing. Each later setting change rewrites the whole file from PlayerPrefs. The button handlers
 * read their target from buttonName, so each button's component carries its own value.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Menu : MonoBehaviour 
{
    /// <summary>
    /// Set per button: a scenario number, a scene index, or the setting name "oculus" or "kinect".
    /// </summary>
    public string buttonName = string.Empty;

    Text labelOculus;
    Text labelKinect;
    Text labelConfidence;


    void Start()
    {
        // get handles to the settings labels
        labelOculus = GameObject.Find("oculus").GetComponentInChildren<Text>();
        labelKinect = GameObject.Find("kinect").GetComponentInChildren<Text>();
        labelConfidence = GameObject.Find("confidenceValue").GetComponentInChildren<Text>();

        // make the mouse pointer visible in the menu
        Cursor.visible = true;

        // read in application settings from file and update
        if (File.Exists("Settings.ini"))
        {
            StreamReader reader = new StreamReader("Settings.ini");
            // Lines are read in the fixed order oculus, kinect, confidence; a file with fewer
            // lines makes ReadLine return null, and Int32.Parse then throws.
            int oculus = Int32.Parse(reader.ReadLine());
            int kinect = Int32.Parse(reader.ReadLine());
            int confidence = Int32.Parse(reader.ReadLine());

            PlayerPrefs.SetInt("oculus", oculus);
            PlayerPrefs.SetInt("kinect", kinect);
            PlayerPrefs.SetInt("confidence", confidence);

            // Confidence is an integer count of tenths: a stored 3 shows as 0.3, the same scaling
            // CustomGestureManager applies before comparing gesture confidence.
            labelConfidence.text = (confidence / 10.0f).ToString();

            // Any value other than 1 is shown as disabled.
            if (oculus == 1)
            {
                labelOculus.text = "Oculus: Enabled";
            }
            else
            {
                labelOculus.text = "Oculus: Disabled";
            }

            if (kinect == 1)
            {
                labelKinect.text = "Kinect: Enabled";
            }
            else
            {
                labelKinect.text = "Kinect: Disabled";
            }

            reader.Close();

        }
        else //  if there is no settings file, create one and use default settings.
        {
            // This branch does not update the labels, so they keep whatever text the scene gives
            // them.
            StreamWriter settings = new StreamWriter("Settings.ini");

            settings.WriteLine("1"); // Oculus on
            settings.WriteLine("1"); // Kinect on
            settings.WriteLine("3"); // Kinect lever pull confidence

            PlayerPrefs.SetInt("oculus", 1);
            PlayerPrefs.SetInt("kinect", 1);
            PlayerPrefs.SetInt("confidence", 3);
        
            settings.Close();
        }
    }
   

	// called from Unity
	public void LoadScenario()
    {
		// get scenario from the button name
        // Parse throws on a non-numeric name, so the -1 check only skips an explicit "-1".
        int scenario = Int32.Parse(buttonName);

        if ( scenario != -1 )
        {
            PlayerPrefs.SetInt("scenario", scenario);
            // The training scene's scripts read "scenario" back from PlayerPrefs in their Start
            // methods.
            SceneManager.LoadScene(1); // load training scene
        }
    }


    // called from Unity
    public void LoadScene()
    {
        // get scene index from the button name
        int index = Int32.Parse(buttonName);

        if (index != -1)
            SceneManager.LoadScene(index); // load selected scene
    }


    // called from Unity
    public void ChangeSettings()
    {
        // Only the named setting is toggled; any other buttonName skips both and still rewrites
        // the file with the current values.
        if (buttonName == "oculus")
            SwitchOculus();

        if (buttonName == "kinect")
            SwitchKinect();

        // The file is replaced in full, in the same three-line order that Start reads.
        File.Delete("Settings.ini" );
        StreamWriter settings = new StreamWriter("Settings.ini");

        settings.WriteLine(PlayerPrefs.GetInt ("oculus"));
        settings.WriteLine(PlayerPrefs.GetInt ("kinect"));
        settings.WriteLine(PlayerPrefs.GetInt ("confidence"));

        settings.Close();
    }


    void SwitchOculus()
    {
        // A missing key reads as 0, so the first toggle enables the setting.
        if (PlayerPrefs.GetInt("oculus") == 1)
        {
            labelOculus.text = "Oculus: Disabled";
            PlayerPrefs.SetInt("oculus", 0);
        }
        else
        {
            labelOculus.text = "Oculus: Enabled";
            PlayerPrefs.SetInt("oculus", 1);
        }
    }


    void SwitchKinect()
    {
        if (PlayerPrefs.GetInt("kinect") == 1)
        {
            labelKinect.text = "Kinect: Disabled";
            PlayerPrefs.SetInt("kinect", 0);
        }
        else
        {
            labelKinect.text = "Kinect: Enabled";
            PlayerPrefs.SetInt("kinect", 1);
        }
    }


    public void IncreaseConfidence()
    {
        int val = PlayerPrefs.GetInt("confidence");
        // Confidence is kept between 1 and 10 (0.1 to 1.0); at 10 the value stays and the file is
        // still rewritten.
        if (val < 10)
        {
            val++;
            PlayerPrefs.SetInt("confidence", val);
            labelConfidence.text = (val / 10.0f).ToString();
        }

        File.Delete("Settings.ini");
        StreamWriter settings = new StreamWriter("Settings.ini");

        settings.WriteLine(PlayerPrefs.GetInt ("oculus"));
        settings.WriteLine(PlayerPrefs.GetInt ("kinect"));
        settings.WriteLine(PlayerPrefs.GetInt ("confidence"));

        settings.Close();
    }


    public void DecreaseConfidence()
    {
        int val = PlayerPrefs.GetInt("confidence");
        // Stops at 1, so the gesture threshold never drops below 0.1.
        if (val > 1)
        {
            val--;
            PlayerPrefs.SetInt("confidence", val);
            labelConfidence.text = (val / 10.0f).ToString();
        }

        File.Delete("Settings.ini");
        StreamWriter settings = new StreamWriter("Settings.ini");

        settings.WriteLine(PlayerPrefs.GetInt ("oculus"));
        settings.WriteLine(PlayerPrefs.GetInt ("kinect"));
        settings.WriteLine(PlayerPrefs.GetInt ("confidence"));

        settings.Close();
    }


    public void Exit()
    {
        // Application.Quit has no effect inside the Unity Editor.
        Application.Quit();
    }
}
