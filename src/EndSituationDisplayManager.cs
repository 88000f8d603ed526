using UnityEngine;

/// <summary>
/// Holder of the end-of-situation display, shown and hidden by GameManager.
/// </summary>
public class EndSituationDisplayManager : MonoBehaviour
{
}
