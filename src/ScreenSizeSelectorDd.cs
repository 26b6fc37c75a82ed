using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Window size dropdown: the 8.96 x 6.4 unit backdrop at 100, 125 and 150 pixels a unit.
/// </summary>
public class ScreenSizeSelectorDd : MonoBehaviour
{
    public Dropdown itsDropdown;

    readonly (int, int)[] itsSizeTable = { (896, 640), (1120, 800), (1344, 960) };

    void Start()
    {
        // Set without notify so that showing the current size does not set it again.
        for (int theI = 0; theI < itsSizeTable.Length; theI++)
        {
            if (itsSizeTable[theI].Item2 == Screen.height)
            {
                itsDropdown.SetValueWithoutNotify(theI);
            }
        }
    }

    public void ScreenSizeChanged(int theValue)
    {
        (int theWidth, int theHeight) = itsSizeTable[theValue];
        Screen.SetResolution(theWidth, theHeight, false);
    }

    public void SetOperationAvail(bool theValue)
    {
        itsDropdown.interactable = theValue;
    }
}
