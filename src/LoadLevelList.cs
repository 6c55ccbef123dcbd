/*
 * Loads the level named by the UIPopupList on the same object. A mouse selection loads while the
 * list is open and joystick mode is off; a click loads when the list is closed.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Game/Load Level List")]
public class LoadLevelList : MonoBehaviour
{
    UIPopupList _popUpList;

    void Awake()
    {
        _popUpList = GetComponent<UIPopupList>();
    }

    public void OnMouseValueSelect()
    {
        if (_popUpList.isOpen && !Game.instance.joystickMenuInput.isJoystickMode)
        {
            Level.instance.LoadLevel(_popUpList.value);
        }
    }

    void OnClick()
    {
        if (!_popUpList.isOpen)
        {
            Level.instance.LoadLevel(_popUpList.value);
        }
    }
}
