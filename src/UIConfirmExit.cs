/*
 * Exits a paused run to the garage by ending the game and clearing scene objects, then destroying
 * the pause button, the player, this dialog and the pause menu.
 */
using UnityEngine;

public class UIConfirmExit : MonoBehaviour
{

    //exit to garage button
    public void UIOpenGarage()
    {
        GameMechanics.instance.Gameover(0.0f, false, true);
        GameExtensions.instance.RemoveObjectsFromScene();
        Destroy(GameObject.Find("btn_pause"));
        Destroy(PlayerController.instance.gameObject);
        Destroy(gameObject);
        Destroy(FindObjectOfType<UIPause>().gameObject);
    }
}
