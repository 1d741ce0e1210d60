/*
 * Shows text on the TextMesh of the most recently constructed AttackConsole.
 */
using UnityEngine;

public class AttackConsole : MonoBehaviour
{
	public TextMesh Text;
	private static AttackConsole Instance = null;

	private AttackConsole()
	{
		Instance = this;
	}

	public static void Write(string text)
	{
		Instance.Text.text = text;
	}
}
