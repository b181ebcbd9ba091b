/*
 * Selectable that carries a click event and references to its right and left neighbouring popup
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MenuOptionPopupButton : Selectable
{
    [SerializeField]
    public UnityEvent onClick;
    [SerializeField]
    public MenuOptionPopupButton OnRightButton;
    [SerializeField]
    public MenuOptionPopupButton OnLeftButton;
}
