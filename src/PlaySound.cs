/*
 * Loads the "drop" and "win" clips from Resources and plays them through one shared AudioSource,
 * whose mute is toggled at start when AudioManager.unmute is false; the static Play and Win need
 * Start to have run first.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    public static AudioClip drop, win;
    static AudioSource audioSrc;
    void Start()
    {
        drop = Resources.Load<AudioClip>("drop");
        win = Resources.Load<AudioClip>("win");
        audioSrc = GetComponent<AudioSource>();

        if (AudioManager.unmute == false)
        {
            audioSrc.mute = !audioSrc.mute;
        }

 
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public static void Play()
    {
        audioSrc.PlayOneShot(drop);
    }
    public static void Win()
    {
        audioSrc.PlayOneShot(win);
    }
}
