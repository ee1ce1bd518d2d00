/*
 * MonoBehaviour with no fields or methods; adding it does nothing.
 */
using UnityEngine;

public class EditorLevelInitializer : MonoBehaviour {
}
