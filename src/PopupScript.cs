/*
 * Shows a modal dialog whose caller fills in the title, the description and up to three button
 * labels and registers a callback. Each of the four button handlers passes its index (0 to 3) to
 * that callback and then destroys the dialog's GameObject. The first press wins, and any later
 * press is ignored.
 */
using UnityEngine;
using TMPro;

public class PopupScript : MonoBehaviour
{
    public TextMeshProUGUI TitleLabel;
    public TextMeshProUGUI SetumeiLabel;
    public TextMeshProUGUI Button1Label;
    public TextMeshProUGUI Button2Label;
    public TextMeshProUGUI Button3Label;

    /// <summary>
    /// This is set through SetButtonCallBack; if it is null, a button press only closes the dialog.
    /// </summary>
    System.Action<int> ParentCallBack;
    /// <summary>
    /// Set on the first press, so a second tap before Destroy takes effect neither calls back nor
    /// destroys again.
    /// </summary>
    bool ButtonTouchFlg;

    // Use this for initialization
    void Start()
    {
        ButtonTouchFlg = false;
    }

    public void SetTitle(string title)
    {
        TitleLabel.text = title;
    }

    public void SetSetumei(string setumei, float fsize = 34.0f)
    {
        SetumeiLabel.text = setumei;
        SetumeiLabel.fontSize = fsize;
    }

    public void SetDialog(string title, string setumei, string b1, string b2, string b3, float fsize = 34.0f)
    {
        TitleLabel.text = title;
        SetumeiLabel.text = setumei;
        // Button labels may be left unassigned and are then skipped, but the title and description
        // labels must be set.
        if (Button1Label != null)
        {
            Button1Label.text = b1;
        }
        if (Button2Label != null)
        {
            Button2Label.text = b2;
        }
        if (Button3Label != null)
        {
            Button3Label.text = b3;
        }
        SetumeiLabel.fontSize = fsize;
    }

    public void SetButtonCallBack(System.Action<int> callBack)
    {
        ParentCallBack = callBack;
    }

    /// <summary>
    /// The callback runs before Destroy, so the caller can still read the dialog while handling the
    /// choice.
    /// </summary>
    public void Button0()
    {
        if (ButtonTouchFlg)
        {
            return;
        }
        ButtonTouchFlg = true;
        if (ParentCallBack != null)
        {
            ParentCallBack(0);
        }

        Destroy(this.gameObject);
    }

    public void Button1()
    {
        if (ButtonTouchFlg)
        {
            return;
        }
        ButtonTouchFlg = true;
        if (ParentCallBack != null)
        {
            ParentCallBack(1);
        }

        Destroy(this.gameObject);
    }

    public void Button2()
    {
        if (ButtonTouchFlg)
        {
            return;
        }
        ButtonTouchFlg = true;
        if (ParentCallBack != null)
        {
            ParentCallBack(2);
        }

        Destroy(this.gameObject);
    }

    public void Button3()
    {
        if (ButtonTouchFlg)
        {
            return;
        }
        ButtonTouchFlg = true;
        if (ParentCallBack != null)
        {
            ParentCallBack(3);
        }

        Destroy(this.gameObject);
    }
}
