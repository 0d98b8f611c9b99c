/*
 * Base for engines, holding the card that derived engines submit actions to.
 */
using UnityEngine;

public class Engine : MonoBehaviour
{
	protected CardComponent card;
}
