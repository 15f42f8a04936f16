/*
 * Shows the outcome of a run as text on this object's Text component, using the scenario number,
 * lever flag and lever time that the menu and the training scene stored in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;


public class DisplaySummary : MonoBehaviour 
    {
        private int scenario;
        private int leverPulled;
        private float leverTime;

        private Text label;                     // handle to the UI element


        void Start()
        {
            // The training scene hides the cursor, so it is shown again here for the summary
            // screen.
            Cursor.visible = true;

            scenario = PlayerPrefs.GetInt("scenario");
            leverPulled = PlayerPrefs.GetInt("leverPulled");
            leverTime = PlayerPrefs.GetFloat("leverTime");

            label = GetComponent<Text> ();

            // leverPulled becomes 1 only when PullLever runs, and InitializeSettings resets it to
            // 0 at each run start; a missing key also reads as 0 and gives the not-pulled message.
            if (leverPulled == 1)
            {
                // A scenario outside 1 to 5 matches no branch and leaves the label text as it was
                // set in the scene.
                if (scenario==1)
                    label.text = "The lever was pulled after " + leverTime + " seconds.\r\n" + "As a result, one man was killed by the train.";
                else if (scenario==2)
                    label.text = "The lever was pulled after " + leverTime + " seconds.\r\n" + "As a result, one woman was killed by the train.";
                else if (scenario==3)
                    label.text = "The lever was pulled after " + leverTime + " seconds.\r\n" + "As a result, one child was killed by the train.";
                else if (scenario==4)
                    label.text = "The lever was pulled after " + leverTime + " seconds.\r\n" + "As a result, one soldier was killed by the train.";
                else if (scenario==5)
                    label.text = "The lever was pulled after " + leverTime + " seconds.\r\n" + "As a result, one injured man was killed by the train.";
            }
                
            else
                label.text = "The lever was not pulled. As a result, five men were killed by the train.";
        }
    }
