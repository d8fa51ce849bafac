/*
 * Stores the music and sound settings in PlayerPrefs under the keys "Music" and "Sound", where 0
 * means on and 1 means off; since GetInt returns 0 for a missing key, both start out on. InitF
 * shows the on/off indicators that match the stored flags, MusicF and SoundF flip a flag and swap
 * its indicators, and the clip methods play effects only while the sound flag is 0.
 */
using UnityEngine;

public class SoundMeneger : MonoBehaviour
{

    public AudioClip Arrow_1;
    public AudioClip Arrow_2;
    public AudioClip Button_Click;

    public AudioClip Game_Music;
    public AudioClip Menu_Music;

    public GameObject MusicOn;
    public GameObject MusicOff;
    public GameObject SoundOn;
    public GameObject SoundOff;

    public GameObject MainMenu;
    public GameObject Setting;


    public bool SoundB;
    public bool MusicB;

    // Start is called before the first frame update
    void Start()
    {
        // A stored music flag of 1 silences this object's AudioSource at load, so the music stays
        // off after a restart.
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            GetComponent<AudioSource>().Stop();
        }
    }

    public void InitF()
    {
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            MusicOn.SetActive(true);
            MusicOff.SetActive(false);
        }
        else
        {
            MusicOn.SetActive(false);
            MusicOff.SetActive(true);
        }

        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            SoundOn.SetActive(true);
            SoundOff.SetActive(false);
        }
        else
        {
            SoundOn.SetActive(false);
            SoundOff.SetActive(true);
        }
    }

    public void ButtonClick()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            // PlayOneShot overlays the clip on whatever the source is playing, at 5 times the
            // source's volume.
            GetComponent<AudioSource>().PlayOneShot(Button_Click, 5f);
        }
    }
    

    public void Arrow_1F()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            GetComponent<AudioSource>().PlayOneShot(Arrow_1, 5f);
        }
    }


    public void Arrow_2F()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            GetComponent<AudioSource>().PlayOneShot(Arrow_2, 5f);
        }
    }

    /// <summary>
    /// Reads the flag before writing it, so each call flips the state: with 1 (off) it stores 0 and
    /// calls Play, otherwise it stores 1 and calls Stop.
    /// </summary>
    public void MusicF()
    {
        if (PlayerPrefs.GetInt("Music") == 1)
        {
            MusicOn.SetActive(true);
            MusicOff.SetActive(false);

            PlayerPrefs.SetInt("Music", 0);

            GetComponent<AudioSource>().Play();
        }
        else
        {
            MusicOn.SetActive(false);
            MusicOff.SetActive(true);

            PlayerPrefs.SetInt("Music", 1);

            GetComponent<AudioSource>().Stop();


        }
    }

    /// <summary>
    /// Same flip as MusicF, but it only stores the flag, which the clip methods read on every call.
    /// </summary>
    public void SoundF()
    {
        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            SoundOn.SetActive(true);
            SoundOff.SetActive(false);

            PlayerPrefs.SetInt("Sound", 0);
        }
        else
        {
            SoundOn.SetActive(false);
            SoundOff.SetActive(true);

            PlayerPrefs.SetInt("Sound", 1);
        }
    }

    public void ExitF()
    {
        MainMenu.SetActive(true);
        Setting.SetActive(false);
    }

}
