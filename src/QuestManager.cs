/*
 * An empty component that the battle scene adds to the gameplay object.
 */
using UnityEngine;

public class QuestManager : MonoBehaviour {
}
