/*
 * Replaces this object's Text content with the string entered for the device's system language,
 * chosen once in Start from ten supported languages. Unsupported languages, and languages whose
 * field is left empty, keep the text already set on the component, which acts as the fallback.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLocalizer : MonoBehaviour {
  [UnityEngine.MultilineAttribute()]
  public string English;

  [UnityEngine.MultilineAttribute()]
  public string Japanese;

  [UnityEngine.MultilineAttribute()]
  public string Arabic;

  [UnityEngine.MultilineAttribute()]
  public string Spanish;

  [UnityEngine.MultilineAttribute()]
  public string German;

  [UnityEngine.MultilineAttribute()]
  public string Korean;

  [UnityEngine.MultilineAttribute()]
  public string French;

  [UnityEngine.MultilineAttribute()]
  public string Russian;

  [UnityEngine.MultilineAttribute()]
  public string ChineseSimplified;

  [UnityEngine.MultilineAttribute()]
  public string ChineseTraditional;

  void Start(){
    //Textコンポーネント取得
    Text text = GetComponent<Text>();

    // Starts empty so that languages without a case fall through to the check below.
    string textByLang = string.Empty;
    switch(Application.systemLanguage){
      case SystemLanguage.English:
        textByLang = English;
        break;
      case SystemLanguage.Japanese:
        textByLang = Japanese;
        break;
      case SystemLanguage.Arabic:
        textByLang = Arabic;
        break;
      case SystemLanguage.Spanish:
        textByLang = Spanish;
        break;
      case SystemLanguage.German:
        textByLang = German;
        break;
      case SystemLanguage.French:
        textByLang = French;
        break;
      case SystemLanguage.Russian:
        textByLang = Russian;
        break;
      case SystemLanguage.Korean:
        textByLang = Korean;
        break;
      case SystemLanguage.ChineseSimplified:
        textByLang = ChineseSimplified;
        break;
      case SystemLanguage.ChineseTraditional:
        textByLang = ChineseTraditional;
        break;
    }



    // Empty means there is no translation for this language, so the existing text is left
    // untouched.
    if (textByLang != string.Empty)
    {
      text.text = textByLang;
    }

  }
}
