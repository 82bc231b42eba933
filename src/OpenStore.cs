/*
 * Button handlers that leave the app through Application.OpenURL. One opens a prefilled feedback
 * email in the device mailer. The others open the store review page, the developer's app list and
 * a Twitter page. The handlers share no state and can be called in any order.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenStore : MonoBehaviour
{
    private const string MAIL_ADRESS = "support@studio.example"; // メールアドレス
    private const string NEW_LINE_STRING = "\n"; // 改行用文字
    private const string CAUTION_STATEMENT = "------------------\n"; // 注意文

    public void OpenMailer()
    {
        // 件名
        string subject = "Opinions of Slash/Dots";

        // 日本語表記
        if(Application.systemLanguage == SystemLanguage.Japanese)
        {
            subject = "スラッシュドッツへのご意見";
        }

        string deviceModel = SystemInfo.deviceModel;

        // 本文
        string body = NEW_LINE_STRING + NEW_LINE_STRING + CAUTION_STATEMENT + NEW_LINE_STRING;
        // The body starts with blank lines and a divider, leaving room for the user's message
        // above the device details appended below it.
        body += "Device   : " + deviceModel + NEW_LINE_STRING;
        body += "OS       : " + SystemInfo.operatingSystem + NEW_LINE_STRING;
        body += "Language : " + Application.systemLanguage.ToString() + NEW_LINE_STRING;

        // エスケープ処理
        body = System.Uri.EscapeDataString(body);
        // Both parts are percent-encoded so spaces and line breaks survive inside the mailto URL;
        // for example, each newline becomes %0A.
        subject = System.Uri.EscapeDataString(subject);

        // メーラー起動
        Application.OpenURL("mailto:" + MAIL_ADRESS + "?subject=" + subject + "&body=" + body);
    }

    // レビューするためにアプリストアを開く
    public void ReviewStore()
    {
        string packageName = "com.examplestudio.game";

        // The hl=ja parameter asks for the Japanese store page whatever the device language is.
        Application.OpenURL ("https://play.google.com/store/apps/details?id=" + packageName + "&hl=ja");
    }

    // 開発者の他アプリを開く
    public void OtherApp()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=ExampleStudio");
    }

    // 開発者のTwitterページを開く
    public void DevTwitter()
    {
        Application.OpenURL("https://twitter.com/example_studio");
    }

}
