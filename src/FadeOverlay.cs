using UnityEngine;

/// <summary>
/// The scene's fade overlay; Manager only holds it.
/// </summary>
public class FadeOverlay : MonoBehaviour {
}
