/*
 * Slides the main console between its placed position and a rest position 0.4 units below it.
 * Around each slide, it switches its buttons and the selector components on this GameObject on or
 * off. GameOpen slides the console in and then enables the controls; GameQuit disables the
 * controls and then slides it out, and each also starts the SubConsoleManager's own sequence.
 * RefBusy is true from creation until the open sequence ends, and again from GameQuit until the
 * quit sequence ends. GameStart and GameEnd only toggle the start button.
 */
using System.Collections;
using UnityEngine;

public class ConsoleManager : MonoBehaviour
{
    [SerializeField] private SubConsoleManager itsSubConsole;
    [SerializeField] private UiButtonSwitcher itsStartButton;
    [SerializeField] private UiButtonSwitcher itsHelpButton;
    [SerializeField] private UiButtonSwitcher itsQuitButton;
    private Transform itsTransform;
    private CardTypeSelector itsCardTypeSelector;
    private AudioVolumeSettingSd itsAudioVolumeSetting;
    private ScreenSizeSelectorDd itsScreenSizeSelector;
    private Vector3 itsBasePosition;
    private Vector3 itsRestPosition;
    private bool itsBusyFlag = true;

    private void Awake()
    {
        itsTransform = this.transform;
        itsCardTypeSelector = this.GetComponent<CardTypeSelector>();
        itsAudioVolumeSetting = this.GetComponent<AudioVolumeSettingSd>();
        itsScreenSizeSelector = this.GetComponent<ScreenSizeSelectorDd>();
        itsBasePosition = itsTransform.position;
        // Awake parks the console at the rest position, so it starts away from its base until
        // GameOpen runs.
        itsRestPosition = itsBasePosition - new Vector3(0, 0.4f, 0);
        itsTransform.position = itsRestPosition;
    }

    public void GameOpen()
    {
        StartCoroutine(GameOpenSequence());
    }

    private IEnumerator GameOpenSequence()
    {
        var thePastTime = 0.0f;
        yield return null;
        itsSubConsole.GameOpen();
        var theStartTime = Time.time;
        // The slide lasts 0.4 seconds and the position is set at the top of each pass. The last
        // pass may stop short of 1, so the line after the loop snaps the console to the base.
        while (thePastTime < 0.4f)
        {
            itsTransform.position = Vector3.Lerp(itsRestPosition, itsBasePosition, thePastTime / 0.4f);
            yield return null;
            thePastTime = Time.time - theStartTime;
        }
        itsTransform.position = itsBasePosition;
        yield return new WaitForSeconds(0.1f);
        itsStartButton.SetInteractable(true);
        itsHelpButton.SetInteractable(true);
        itsQuitButton.SetInteractable(true);
        itsCardTypeSelector.SetOperationAvail(true);
        itsAudioVolumeSetting.SetOperationAvail(true);
        itsScreenSizeSelector.SetOperationAvail(true);
        yield return null;
        itsBusyFlag = false;
    }

    public void GameStart()
    {
        itsStartButton.SetInteractable(false);
    }

    public void GameEnd()
    {
        itsStartButton.SetInteractable(true);
    }

    public void GameQuit()
    {
        // Busy is raised here rather than inside the coroutine, so a RefBusy check in the same
        // frame already sees it.
        itsBusyFlag = true;
        StartCoroutine(GameQuitSequence());
    }

    private IEnumerator GameQuitSequence()
    {
        var thePastTime = 0.0f;
        yield return null;
        itsSubConsole.GameQuit();
        itsStartButton.SetInteractable(false);
        itsHelpButton.SetInteractable(false);
        itsQuitButton.SetInteractable(false);
        itsCardTypeSelector.SetOperationAvail(false);
        itsAudioVolumeSetting.SetOperationAvail(false);
        itsScreenSizeSelector.SetOperationAvail(false);
        yield return new WaitForSeconds(0.1f);
        var theStartTime = Time.time;
        while (thePastTime < 0.4f)
        {
            itsTransform.position = Vector3.Lerp(itsBasePosition, itsRestPosition, thePastTime / 0.4f);
            yield return null;
            thePastTime = Time.time - theStartTime;
        }
        itsTransform.position = itsRestPosition;
        yield return null;
        itsBusyFlag = false;
    }

    public bool RefBusy()
    {
        return itsBusyFlag;
    }

}
