/*
 * At Start, asks the MusicManager for the chosen music state and, unless the flag is cleared, also
 * records it as the scene's default state.
 */
using UnityEngine;

public class RequestMusicOnStart : MonoBehaviour
{
    public MusicManager.MusicState music;
    public bool setMusicAsSceneDefault = true;

    // Use this for initialization.
    void Start() 
    {
        MusicManager musicMan = Toolbox.FindRequiredComponent<MusicManager>();
        musicMan.Request( music ); 
        if( setMusicAsSceneDefault )
        {
            musicMan.SetDefaultMusicState( music );
        }
    }
}
