/*
 * Scores a dummy and plays its end-of-game reaction. A score of 1 needs it within the limits and
 * inside at least one blind-spot zone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Dummy : Character
{
    private Animator _animator;
    [SerializeField]
    private GameObject _ninja;

    private HitDummy _hitDummy;

    private void Awake()
    {
        _hitDummy = GetComponent<HitDummy>();
        _animator = GetComponent<Animator>();
    }

    public override int Score()
    {
        // Example: inside limits with _nbAngleMort 2 gives 1; with _nbAngleMort 0 gives 0.
        return IsInsideLimits && _nbAngleMort > 0 ? 1 : 0;
    }

    /// <summary>
    /// A zero score shows a skull and dark aura and stops. Otherwise a smiley and holy aura play,
    /// the ninja appears in black smoke, attacks one second later with a hay burst and hit
    /// reaction, then vanishes after another second.
    /// </summary>
    public override IEnumerator Animation()
    {
        yield return base.Animation();
        if (this.Score() <= 0)
        {
            PlayParticlesAt(_skull, transform.position + Vector3.up * 1.5f, "Skull");
            PlayParticlesAt(_darkAura, transform.position, "DarkAura");
            yield break;
        }
        PlayParticlesAt(_smiley, transform.position + Vector3.up * 1.5f, "Smiley");
        PlayParticlesAt(_holyAura, transform.position, "HolyAura");

        _ninja.SetActive(true);
        PlayParticlesAt(_blackSmokePrefab, _ninja.transform.position, "BlackSmoke");
        yield return new WaitForSeconds(1);
        _ninja.GetComponent<Animator>().Play("atk2");
        PlayParticlesAt(_hitDummy.hay, this.transform.position, "Hay");
        GetComponent<HitDummy>().OnHit();
        yield return new WaitForSeconds(1);
        PlayParticlesAt(_blackSmokePrefab, _ninja.transform.position, "BlackSmoke");
        _ninja.SetActive(false);
        yield return new WaitForSeconds(0.4f);
    }
}
