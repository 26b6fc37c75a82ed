using UnityEngine;

/// <summary>
/// Takes the clicks that MouseClickDispatcher hands on and passes them to the object's
/// MouseClick(int theButton) while its target type lets them through.
/// </summary>
public class MouseClickReceiver : MonoBehaviour
{
    /// <summary>
    /// 1 lets clicks through, 0 ignores them.
    /// </summary>
    int itsTargetType;

    public void SetTargetType(int theType)
    {
        itsTargetType = theType;
    }

    public void ReceiveClick(int theButton)
    {
        if (itsTargetType == 1)
        {
            SendMessage("MouseClick", theButton);
        }
    }
}
