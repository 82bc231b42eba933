/*
 * Keeps one background-music player alive across scene loads. The first instance to wake stores
 * itself and persists, and later copies destroy their own GameObject. Play switches to a clip from
 * BGMS by index and resets timeScale. SoundOn and SoundOff set the volume, and a non-zero
 * "isEnabledBGM" value mutes at start. On Android and in the macOS editor, Escape (the Android
 * back button) is handled by active scene name. Home and Title get an exit dialog, UserStage,
 * Editor and Cleared_Editor get their managers' back handlers, and every other scene fades back to
 * Home.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainSoundScript : MonoBehaviour
{
    public AudioSource AS;

    public AudioClip[] BGMS;
    private static MainSoundScript instance = null;

    public static MainSoundScript Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // The duplicate check comes before the rest of Awake, so a copy placed in a later scene
        // neither replaces the instance nor marks itself persistent.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        
        AS = GetComponent<AudioSource>();
        
        // Any non-zero stored value starts with volume 0. A missing key reads as 0 and leaves the
        // volume unchanged.
        int bgmMuted = PlayerPrefs.GetInt("isEnabledBGM", 0);
        
        if (bgmMuted != 0)
        {

            AS.volume = 0f;
        }

        DontDestroyOnLoad(gameObject);
    }

    public void Play(int i)
    {
        // timeScale is reset even when the requested clip is already playing, so calling Play also
        // resumes a paused game.
        Time.timeScale = 1.0f;

        // A request for the current clip does not restart it, so music carries on across scenes
        // that use the same track. i must be a valid BGMS index.
        if (AS.clip == BGMS[i])
        {
            return;
        }

        AS.clip = BGMS[i];
        AS.Play();
    }

    public void SoundOn()
    {
        AS.volume = 1f;
    }

    public void SoundOff()
    {
        AS.volume = 0f;
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.OSXEditor)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                escapePressed();
            }
        }
    }

    private void escapePressed()
    {
        string sceneName = SceneManager.GetActiveScene().name;

        if (sceneName == "Home" || sceneName == "Title")
        {
            dialogOpen();
        }
        else if (sceneName == "UserStage")
        {
            // Each handler is skipped silently when that scene's manager is absent.
            if (UserStageManager.Instance)
            {
                UserStageManager.Instance.BackToHome();
            }
        }
        else if (sceneName == "Editor")
        {
            if (StageEdditorManager.Instance)
            {
                StageEdditorManager.Instance.BackButtonPressed();
            }
        }
        else if (sceneName == "Cleared_Editor")
        {
            if (CleaedEditorManager.Instance)
            {
                CleaedEditorManager.Instance.AndroidBack();
            }
        }
        else
        {
            // Any other scene, such as a level like "3_2", returns to Home through the fade
            // manager.
            FadeManager.Instance.LoadLevel("Home");
        }
    }

    private void dialogOpen()
    {
        // These English labels are kept for every system language without a case below.
        string message = "Exit App";
        string btnYesName = "Yes";
        string btnNoName = "No";

        switch (Application.systemLanguage)
        {
            case SystemLanguage.Japanese:
                message = "アプリを終了しますか？";
                btnYesName = "はい";
                btnNoName = "いいえ";
                break;
            case SystemLanguage.Arabic:
                message = "إنهاء التطبيق؟";
                btnYesName = "نعم فعلا";
                btnNoName = "لا";
                break;
            case SystemLanguage.Spanish:
                message = "¿Salir de la aplicación?";
                btnYesName = "Sí";
                btnNoName = "No";
                break;
            case SystemLanguage.German:
                message = "Beenden Sie die Anwendung?";
                btnYesName = "Ja";
                btnNoName = "Nein";
                break;
            case SystemLanguage.French:
                message = "Quittez l'application?";
                btnYesName = "Oui";
                btnNoName = "Non";
                break;
            case SystemLanguage.Russian:
                message = "Выйти из приложения?";
                btnYesName = "да";
                btnNoName = "нет";
                break;
            case SystemLanguage.Korean:
                message = "응용 프로그램을 종료 하시겠습니까?";
                btnYesName = "예";
                btnNoName = "아니";
                break;
            case SystemLanguage.ChineseSimplified:
                message = "退出应用程序？";
                btnYesName = "是";
                btnNoName = "没有";
                break;
            case SystemLanguage.ChineseTraditional:
                message = "退出應用程序？";
                btnYesName = "是";
                btnNoName = "沒有";
                break;
        }

        DialogManager.Instance.SetLabel(btnYesName, btnNoName, "Close");

        DialogManager.Instance.ShowSelectDialog(message, (result) =>
        {
            Debug.Log("result:" + result);

            // Only a true result quits; Application.Quit has no effect in the editor.
            if (result)
            {
                Application.Quit();
            }
        });
    }
}
