/*
 * Declares an empty component with no fields or behavior of its own.
 */
using UnityEngine;

namespace Assets.Scripts.UnityExtension.GameObjectExtension
{
	public class SetParent : MonoBehaviour {
	}
}
