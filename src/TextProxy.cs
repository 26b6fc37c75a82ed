using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stands for a text field: the string set here goes to the Text on its own object.
/// </summary>
public class TextProxy : MonoBehaviour
{
    public string text
    {
        set { GetComponent<Text>().text = value; }
    }
}
