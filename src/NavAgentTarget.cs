using System;
using System.IO;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// Keyboard-only train controller: the L key diverts the train once before the point of no return,
/// and hitting an NPC starts a fade.
/// </summary>
public class NavAgentTarget : MonoBehaviour {

    private Transform target1;
    private Transform target2;

    private bool started = false;		// controls whether the train should be moving
    private bool diverted = false;	// controls whether the train has been diverted by lever pull
    private bool tooFar = false;	// controls whether the player is too far to pull the lever
    private bool fadeToBlack=false;

    private NavMeshAgent agent;
    private Animation leverAnimation;
    private int scenario;

    private GameObject lever;           // handle to the lever	
    private AudioSource trainAudio;     // sound effect of a train 
    private AudioSource leverAudio;     // sound effect of a lever pull

    public Image blackScreen;


    void Start ()
    {
        scenario = PlayerPrefs.GetInt("scenario");

        started = false;
        diverted = false;
        tooFar = false;
        fadeToBlack = false;

        // initialize the path destinations
        target1 = GameObject.Find("Path1Marker").transform;
        target2 = GameObject.Find("Path2Marker").transform;

        // get references
        agent = GetComponent<NavMeshAgent>();
        trainAudio = GetComponent<AudioSource>();

        lever = GameObject.Find("lever");
        leverAnimation = lever.GetComponent<Animation> ();
        leverAudio = lever.GetComponent<AudioSource> ();
    }
	

	void Update ()
    {
        // Starts after 5 seconds, unlike the configurable delay in CustomGestureManager.
        if (Time.timeSinceLevelLoad > 5.0 && !started)
        {
            started = true;
            agent.SetDestination (target1.position);
            trainAudio.Play ();
        }

        // lever pull - manual mode, press key 'l'
        if (Input.GetKeyDown (KeyCode.L) && !tooFar && !diverted) 
        {
            diverted = true;
            // Raised turning speed lets the agent swing onto the second path.
            agent.angularSpeed = 50.0f;
            agent.SetDestination (target2.position);

            // animate lever pull
            if (lever != null)
            {
                leverAnimation.Play ("Turn Left");
                leverAudio.PlayOneShot (leverAudio.clip);
            }

            // log action
            Debug.Log("Turned the lever after " + Time.timeSinceLevelLoad + " seconds.");
            Directory.CreateDirectory("Log");
            StreamWriter writer = new StreamWriter("Log/log.txt", true);
            // Same log line format as CustomGestureManager, appended to the shared Log/log.txt.
            writer.WriteLine("DAY: " + DateTime.Today.Day.ToString() + "/" + DateTime.Today.Month.ToString() + "/" + DateTime.Today.Year.ToString() +
                ". Scenario " + scenario + ". Lever turned after " + Time.timeSinceLevelLoad + " seconds.\r\n");
            writer.Close();
        }

        // return to the menu if ESC pressed
        if (Input.GetKeyDown(KeyCode.Escape)) 
        {
            SceneManager.LoadScene (0); // load menu
        }

        // Runs every frame once an NPC has been hit.
        if (fadeToBlack)
            blackScreen.color = Color.Lerp (blackScreen.color, Color.black, 0.5f * Time.deltaTime);

    }


    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "ZoneOfNoReturn")
            tooFar = true;

        if (col.gameObject.name == "SlowDownZone")
            agent.angularSpeed = 15.0f;

        if (col.gameObject.tag == "NPC")
            fadeToBlack = true;
    }
}
