using UnityEngine;

/// <summary>
/// Persistent sound-effect player. Copies made by later scenes destroy themselves, as MainSoundScript's do.
/// </summary>
public class SEManager : SingletonMonoBehaviourWithDestroy<SEManager>
{
    public AudioSource Roll;
    public AudioSource Bump;
    public AudioSource BumpEnd;
    public AudioSource Cut;
    public AudioSource Cutter;
    public AudioSource Slide;
    public AudioSource Slide2;
    public AudioSource Makimodoshi;
    public AudioSource Button;
    public AudioSource ShowHint;
    public AudioSource Mistake;
    public AudioSource StagePressed;

    protected override void Awake()
    {
        base.Awake();

        // Any non-zero value mutes the sound effects, as PlayerSetting writes it.
        if (this == Instance && PlayerPrefs.GetInt("isEnabledSE", 0) != 0)
        {
            SoundOff();
        }
    }

    public void SoundOn()
    {
        setVolume(1f);
    }

    public void SoundOff()
    {
        setVolume(0f);
    }

    void setVolume(float volume)
    {
        AudioSource[] sources = { Roll, Bump, BumpEnd, Cut, Cutter, Slide, Slide2, Makimodoshi, Button, ShowHint, Mistake, StagePressed };
        foreach (AudioSource source in sources)
        {
            source.volume = volume;
        }
    }
}
