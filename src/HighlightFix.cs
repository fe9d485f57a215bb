/*
 * Keeps mouse hover and keyboard or controller selection in step on a UI Selectable: hovering
 * selects it, and losing selection forces a pointer exit so the hover highlight clears.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Selectable))]
public class HighlightFix : MonoBehaviour,IPointerEnterHandler, IDeselectHandler
{

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Skipped while the EventSystem is already in the middle of a selection, because it does
        // not accept a nested SetSelectedGameObject.
        if (!EventSystem.current.alreadySelecting)
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    // Cuando el selectable es seleccionado sin actualizar el mouse primero
    public void OnDeselect(BaseEventData eventData)
    {
        GetComponent<Selectable>().OnPointerExit(null);
    }
}
