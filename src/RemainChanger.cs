using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Editor control for the number of cuts a stage allows. The number never goes below one with the buttons.
/// </summary>
public class RemainChanger : MonoBehaviour
{
    public static RemainChanger Instance;

    [SerializeField]
    private Text remainText;

    private int remain = 1;

    void Awake()
    {
        Instance = this;
    }

    public void ChangeRemain(int n)
    {
        remain = n;
        remainText.text = "" + remain;
        SpriteSlicer2DDemoManager.Instance.ChangeRemain(remain);
    }

    public void Plus()
    {
        SEManager.Instance.Button.Play();
        ChangeRemain(remain + 1);
    }

    public void Minus()
    {
        SEManager.Instance.Button.Play();
        if (remain > 1)
        {
            ChangeRemain(remain - 1);
        }
    }
}
