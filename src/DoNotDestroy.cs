/*
 * Keeps one GameMusic object alive across scene loads, and a duplicate that appears later destroys
 * itself.
 */
using UnityEngine;

public class DoNotDestroy : MonoBehaviour 
{
    void Awake()
    {
        if(GameObject.FindGameObjectsWithTag("GameMusic").Length > 1)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }
}
