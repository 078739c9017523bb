/*
 * Mutes or unmutes the attached AudioSource on each MusicMute call, swaps the button's sprite to
 * match, and plays a click clip loaded from Resources through Click.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AudioManager : MonoBehaviour
{
    private AudioSource audioSource;
    public Button MuteBtn;
    public Sprite unMute;
    public Sprite Mute;
    public static bool unmute;
    public static AudioClip btnClick;

    // Start is called before the first frame update
    void Start()
    {
        // The flag and the sprite stay in step with audioSource.mute only if the source starts
        // unmuted.
        unmute = true;
        audioSource = GetComponent<AudioSource>();
        btnClick = Resources.Load<AudioClip>("click");
    }

    public void MusicMute()
    {
        audioSource.mute = !audioSource.mute;

        if (unmute)
        {
            MuteBtn.image.overrideSprite = Mute;
            unmute = false;
        }
        else
        {
            MuteBtn.image.overrideSprite = unMute;
            unmute = true;
        }

    }

    public void Click()
    {
        audioSource.PlayOneShot(btnClick);
    }
}
