/*
 * Holds a name, a transform, an object and a card reference.
 */
using UnityEngine;

public class UniqueCardOverlay : MonoBehaviour {
	public string Name;
	public Transform Transform;
	public GameObject GameObject;
	public Card User;
}
