using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reports each tap on its button to the analytics log, by the button's name.
/// </summary>
public class GAButtonTracker : MonoBehaviour
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => DebugManager.Log("Analytics Button: " + name));
    }
}
