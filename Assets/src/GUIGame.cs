using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the "Game_UI" prefab and names the text that shows the card's question.
/// </summary>
public class GUIGame : MonoBehaviour
{
	public Text textFiled;
}
