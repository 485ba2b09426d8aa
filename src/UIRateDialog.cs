using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rate buttons both pass through RateDialogButton.
/// </summary>
public class UIRateDialog : MonoBehaviour
{
    public enum RateDialogButtonTypes { yes, no };

    void Start()
    {
    }

    public void RateDialogButton(RateDialogButtonTypes buttonType)
    {
        if (buttonType == RateDialogButtonTypes.yes)
            Application.OpenURL("market://details?id=" + Application.identifier);

        GetComponent<PopupWindow>().CloseWindow();
    }

    #region Rate dialog buttons

    public void RateYes() //Rate the app at Google Play Store button
    {
        RateDialogButton(RateDialogButtonTypes.yes);
    }

    public void RateNo() //Do not rate a game, just close the window
    {
        RateDialogButton(RateDialogButtonTypes.no);
    }
    #endregion
}
