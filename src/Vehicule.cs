using UnityEngine;

/// <summary>
/// A vehicle of a situation. Its zones are the Zones below it, hidden until they are activated.
/// </summary>
public class Vehicule : MonoBehaviour
{
    [SerializeField] private GameObject _body;
    private bool _isZoneActivated;

    public void ActivateZones()
    {
        ShowZones(true);
    }

    public void DisableZones()
    {
        ShowZones(false);
    }

    public bool IsZoneActivated()
    {
        return _isZoneActivated;
    }

    /// <summary>
    /// Switches between the vehicle with its zones and its zones alone.
    /// </summary>
    public void SwitchShowAndOnlyShowZones()
    {
        _body.SetActive(!_body.activeSelf);
    }

    private void ShowZones(bool show)
    {
        foreach (Zones zone in GetComponentsInChildren<Zones>(true))
        {
            zone.gameObject.SetActive(show);
        }
        _isZoneActivated = show;
    }
}
