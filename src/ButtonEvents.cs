/*
 * Loads the main menu scene once any key or mouse button is down.
 */
using UnityEngine;

public class ButtonEvents : MonoBehaviour {

    private void Update () 
    {
            if(Input.anyKey)
            {
                Application.LoadLevel ("MainMenuScene");
            }
    }
}
