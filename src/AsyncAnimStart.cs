/*
 * Jumps the plantLoop animation to a random point within its clip.
 */
using UnityEngine;

public class AsyncAnimStart : MonoBehaviour {
	void Start () {
        transform.animation["plantLoop"].time = Random.Range(0f, transform.animation["plantLoop"].clip.length);
	}
}
