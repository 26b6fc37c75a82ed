/*
 * Keeps a dropdown in step with the card sheet index: Start shows the saved index without firing
 * the change event, CardTypeChanged forwards only new values to the sprite provider, and
 * SetOperationAvail enables or disables the dropdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardTypeSelector : MonoBehaviour
{
    public CardSpriteProvider itsSpriteProvider;
    public Dropdown itsDropdown;

    int itsCardType;

    void Start()
    {
        itsCardType = itsSpriteProvider.RefTextureIndex();

        itsDropdown.SetValueWithoutNotify(itsCardType);
    }

    public void CardTypeChanged(int theValue)
    {
        if (theValue != itsCardType)
        {
            itsCardType = theValue;
            itsSpriteProvider.SetTextureIndex(itsCardType);
        }
    }

    public void SetOperationAvail(bool theValue)
    {
        itsDropdown.interactable = theValue;
    }
}
