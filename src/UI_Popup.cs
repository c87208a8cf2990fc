/*
 * Records and logs the last popup opened; m_open stays null until one opens.
 */
using Gokit;
using UnityEngine;

public class UI_Popup : Singleton<UI_Popup>
{
    public enum PopupState { Shop_Alarm }
    public PopupState? m_open;

    public void OpenPopup(PopupState state)
    {
        m_open = state;
        Debug.Log("Popup: " + state);
    }
}
