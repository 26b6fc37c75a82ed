/*
 * Writes the application version into a text field once, then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerAction : MonoBehaviour
{
    public Text itsTextField;

    private void OnEnable()
    {
        itsTextField.text = Application.version;

        Destroy(this);
    }
}
