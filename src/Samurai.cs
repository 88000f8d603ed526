/*
 * Scores a samurai as zero when it is in the danger zone, outside the placement box, has a
 * positive `_nbAngleMort`, or is outside its limits. Otherwise the score is the `GameManager` zone
 * count. The animation runs the base animation to completion, then plays one of three outcomes.
 */
using System.Collections;
using UnityEngine;

public class Samurai : Character
{
    [SerializeField] private GameObject _ninja;
    public override int Score()
    {
        if (_isInsideDangerZone || !_isInsidePlacementBox || _nbAngleMort > 0 || !IsInsideLimits)
            return 0;
        return GameManager.Instance.NbRelevantVehiculesActivatedZone;
    }

    public override IEnumerator Animation()
    {
        // Unity runs a yielded `IEnumerator` as a nested coroutine, so the outcome waits for the
        // base animation.
        yield return base.Animation();

        Animator animator = GetComponent<Animator>();
        if (animator == null)
        {
            Debug.LogError("No animator attached to the character " + name);
            yield break;
        }

        // The danger zone is checked first, so it wins even though `Score` already returns 0
        // there.
        if (_isInsideDangerZone)
        {
            Debug.Log(name + "je suis en danger");
            animator.Play("die1");
            PlayParticlesAt(_exclamation, transform.position + Vector3.up * 1.5f, "!");
            PlayParticlesAt(_darkAura, transform.position, "DarkAura");
        }
        else if (Score() > 0)
        {
            PlayParticlesAt(_smiley, transform.position + Vector3.up * 1.5f, "Smiley");
            PlayParticlesAt(_holyAura, transform.position, "HolyAura");
            Debug.Log(name + "je suis au bon endroit");
            animator.Play("Jump");
        }
        else
        {
            // Zero score outside the danger zone: a ninja appears and attacks after 1 s, vanishes
            // 1 s later, and the coroutine ends after 0.4 s more, about 2.4 s in all.
            PlayParticlesAt(_skull, transform.position + Vector3.up * 1.5f, "Skull");
            PlayParticlesAt(_darkAura, transform.position, "DarkAura");

            _ninja.SetActive(true);
            PlayParticlesAt(_blackSmokePrefab, _ninja.transform.position, "BlackSmoke");

            yield return new WaitForSeconds(1f);


            _ninja.GetComponent<Animator>().Play("atk2");
            animator.Play("die2");

            yield return new WaitForSeconds(1f);

            PlayParticlesAt(_blackSmokePrefab, _ninja.transform.position, "BlackSmoke");
            _ninja.SetActive(false);

            yield return new WaitForSeconds(0.4f);




            Debug.Log(name + "je suis au mauvais endroit");
        }
    }
}
