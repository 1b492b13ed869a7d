using UnityEngine;

/// <summary>
/// The match view's feedback overlay. The match view holds it but asks nothing of it.
/// </summary>
public class FeedbackOverlay : MonoBehaviour
{
}
