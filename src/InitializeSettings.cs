/*
 * Sets up the training scene from the menu's PlayerPrefs values. It switches between the VR rig
 * and the plain camera, activates the one character for the scenario, clears the lever flag for
 * the new run and fades a black overlay out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VR;
using Kinect = Windows.Kinect;

public class InitializeSettings : MonoBehaviour {

    public GameObject OculusRig; //  Object to toggle on startup of training. Set in Unity
    public GameObject Camera; //  Object to toggle on startup of training. Set in Unity
    public GameObject TrainAgent;
    public GameObject male;
    public GameObject female;
    public GameObject kid;
    public GameObject soldier;
    public GameObject injured;

    public Image blackScreen;

    int oculusOn = 1;
    int kinectOn = 1;
    public int scenario = 1;

    void Start () {

        Cursor.visible = false;

        oculusOn = PlayerPrefs.GetInt("oculus");
        kinectOn = PlayerPrefs.GetInt ("kinect");
        scenario = PlayerPrefs.GetInt("scenario");

        // Cleared here so that a run without a lever pull does not report a pull left over from an
        // earlier run.
        PlayerPrefs.SetInt("leverPulled", 0);

        if (oculusOn == 1)
        {
            OculusRig.SetActive(true);
            Camera.SetActive(false);
            VRSettings.enabled = true;
        }

        // An oculus value other than 0 or 1 matches neither block, so both objects and VR stay as
        // they were set in the scene.
        if (oculusOn == 0)
        {
            OculusRig.SetActive(false);
            Camera.SetActive(true);
            VRSettings.enabled = false;
        }

        // Only the matching character is switched on; for example, scenario 3 activates kid, and
        // the others keep their scene state.
        if (scenario==1)
            male.SetActive(true);
        if (scenario == 2)
            female.SetActive(true);
        if (scenario == 3)
            kid.SetActive(true);
        if (scenario == 4)
            soldier.SetActive(true);
        if (scenario == 5)
            injured.SetActive(true);
    }


    void Update()
    {
        // fade from black only in the beginning of each train run
        blackScreen.color = Color.Lerp(blackScreen.color, Color.clear, 0.21f * Time.deltaTime);

        // Each frame the Lerp covers 0.21*deltaTime of the remaining distance, so alpha decays
        // roughly exponentially: at 60 fps, fading from 1 to 0.05 takes about 14 s. Lerp only
        // approaches zero, so the colour is snapped to clear here.
        if (blackScreen.color.a <= 0.05f)
        {   
            blackScreen.color = Color.clear;
            blackScreen.enabled = false;
        }
         
    }
}
