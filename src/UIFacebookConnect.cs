using UnityEngine;
using Facebook;
using UnityEngine.UI;

/// <summary>
/// Popup that connects or disconnects Facebook; the button label follows the current login state.
/// </summary>
public class UIFacebookConnect : MonoBehaviour
{
    [SerializeField] Text buttonText;

    void Awake()
    {
        // change "Connect" text of a button if a user is already connected to fb
        if (FB.IsLoggedIn)
        {
            buttonText.text = "Disconnect";
        }
    }

    void Start()
    {
        // Every time this window opens, the Facebook feature counter goes back to 0.
        PlayerPrefs.SetInt("fbgamescounter", 0); //shows how much fb features has been show. (limit is a half of the total features)
    }

    // handles a login to Facebook
    public void Connect()
    {
        if (!FB.IsLoggedIn) //is this user connected?
        {
            FBHolder.instance.Login(); //login or relogin
        }
        else
        {
            FB.Logout(); //logout
            GetComponent<PopupWindow>().CloseWindow(); //close current window
        }
    }

    void loginCallback(FBResult result) // a login callback
    {
        // "socialButton" only exists on the main screen, so it decides which auth callback is
        // used.
        if (GameObject.Find("socialButton")) //if we are on a main screen
        {
            FBHolder.instance.FBLogin(new FacebookDelegate(MainMenu.instance.FBAuthCallback)); //login in with mainoptions callback
        }
        else //if we are not on a main screen
        {
            FBHolder.instance.FBLogin(new FacebookDelegate(FBHolder.instance.AuthCallback)); //login in with fbholder callback
        }
    }
    void CloseWindow()
    {
        GetComponent<PopupWindow>().CloseWindow();
    }
}
