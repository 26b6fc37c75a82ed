using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands a left-button press that is not over UI to the MouseClickReceiver of the collider under
/// the pointer, while dispatching is on.
/// </summary>
public class MouseClickDispatcher : MonoBehaviour
{
    /// <summary>
    /// Off at first, as the game master starts busy.
    /// </summary>
    bool itsActiveFlag;

    public void SetActive(bool theValue)
    {
        itsActiveFlag = theValue;
    }

    private void Update()
    {
        if (itsActiveFlag && Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            var theCollider = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));

            if (theCollider)
            {
                var theReceiver = theCollider.GetComponent<MouseClickReceiver>();

                if (theReceiver)
                {
                    theReceiver.ReceiveClick(0);
                }
            }
        }
    }
}
