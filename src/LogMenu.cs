/*
 * Copies log messages into a UI Text, with errors, exceptions and asserts in red rich text.
 * Warnings and empty messages are skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LogMenu : MonoBehaviour

{
    // ログを表示するテキスト
    [SerializeField]
    private Text m_textUI = null;


    private void Awake()
    {
        // ログがデバッグ コンソールに書き込まれるたびにハンドラ OnLogMessage が呼ばれる
        Application.logMessageReceived += OnLogMessage;
    }

    /// <summary>
    /// Unsubscribing keeps the log event from calling a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        // ハンドラ OnLogMessage の登録を解除する
        Application.logMessageReceived -= OnLogMessage;
    }

    private void OnLogMessage(string i_logText, string i_stackTrace, LogType i_type)
    {
        if (string.IsNullOrEmpty(i_logText)) { return; }

        switch (i_type)
        {
            // エラー
            case LogType.Error:
            case LogType.Exception:
            case LogType.Assert:
                //赤文字に
                i_logText = string.Format("<color=red>{0}</color>", i_logText);
                break;
            // 警告
            case LogType.Warning:
                return;
            default:
                break;
        }
        // UI にログのテキストを追加。
        m_textUI.text = m_textUI.text + i_logText + Environment.NewLine;
        



    }

}
