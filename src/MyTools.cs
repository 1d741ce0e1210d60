/*
 * Draws a corner button that wipes all saved PlayerPrefs when clicked.
 */
using UnityEngine;

public class MyTools : MonoBehaviour
{
    private void OnGUI()
    {
        if (GUI.Button(new Rect(0f, 0f, 100f, 100f), "Delete PP"))
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
