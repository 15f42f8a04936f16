/*
 * Loads scene index 0 when Escape is pressed, and exposes the same load as a public method.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class LoadMenu : MonoBehaviour
    {
        void Start()
        {
		}

        void Update()
        {
            if(Input.GetKeyDown("escape")) 
            {
                LoadMenuScene();
            }
        }

        public void LoadMenuScene()
        {
            SceneManager.LoadScene (0);
        }
    }
