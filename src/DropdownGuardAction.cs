/*
 * Keeps this guard object active until the most recently registered DropdownGuardTrigger is
 * destroyed. A call while busy only replaces the trigger being waited on.
 */
using System.Collections;
using UnityEngine;

public class DropdownGuardAction : MonoBehaviour
{
    private DropdownGuardTrigger itsTrigger;
    private bool itsBusyFlag;

    public void ActiveGuard(DropdownGuardTrigger theTrigger)
    {
        if (!itsBusyFlag)
        {
            itsBusyFlag = true;
            itsTrigger = theTrigger;
            gameObject.SetActive(true);
            StartCoroutine("ActiveGuardSequence");
        }
        else itsTrigger = theTrigger;
    }

    private IEnumerator ActiveGuardSequence()
    {
        // Disabling the trigger does not end the wait; only its destruction does.
        yield return new WaitWhile(() => itsTrigger);
        gameObject.SetActive(false);
        itsBusyFlag = false;
    }
}
