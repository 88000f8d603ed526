using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the menu's animation flags and pushes each of them every frame as the bool parameter of
/// the same name on its Animators.
/// </summary>
public class AnimatorManager : MonoBehaviour
{
    public bool FadetoBlack;
    public bool TutoStart;
    public bool TutoOver;
    public bool Speeding;
    public bool CanvasFadeOut;
    public bool CamToPlay;
    public bool CamToHow;
    public bool CamToInterior;
    public bool DActive;

    [SerializeField] private List<Animator> _animators = new List<Animator>();

    void Update()
    {
        foreach (Animator animator in _animators)
        {
            animator.SetBool(nameof(FadetoBlack), FadetoBlack);
            animator.SetBool(nameof(TutoStart), TutoStart);
            animator.SetBool(nameof(TutoOver), TutoOver);
            animator.SetBool(nameof(Speeding), Speeding);
            animator.SetBool(nameof(CanvasFadeOut), CanvasFadeOut);
            animator.SetBool(nameof(CamToPlay), CamToPlay);
            animator.SetBool(nameof(CamToHow), CamToHow);
            animator.SetBool(nameof(CamToInterior), CamToInterior);
            animator.SetBool(nameof(DActive), DActive);
        }
    }
}
