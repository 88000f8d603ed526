/*
 * Lets a physics-driven figure be picked up and dragged over the ground, records which placement
 * zones it entered, and sends it back to the spawn point with smoke and a sound when it collides
 * while outside the limits. A drag starts either through Unity's mouse callbacks or from a UI
 * button that sets IsFromUI, after which Update calls OnMouseDrag every frame until the left mouse
 * button is released. Zone results gathered by Inside feed the subclass's Score, and OnEnable
 * replays the subclass's Animation once the game has ended.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Subclasses supply Score and may extend Animation; the runtime type also picks the prompt text
/// and which drag button reappears.
/// </summary>
public abstract class Character : MonoBehaviour, IWorldCanvas
{
    /// <summary>
    /// Set by the UI spawn path so that Update drives dragging without a mouse-down on the object;
    /// cleared on release.
    /// </summary>
    public bool IsFromUI;

    private Rigidbody _rb;
    private Collider2D _other;

    /// <summary>
    /// While true, collisions never send the character back to the spawn point.
    /// </summary>
    public bool IsInsideLimits = true;
    private bool _canBeDragged = true;
    /// <summary>
    /// Captured in Awake; ResetPosition returns here.
    /// </summary>
    private Vector3 _iniPos;

    [SerializeField]
    protected int _nbAngleMort;
    [SerializeField]
    protected bool _isInsidePlacementBox;
    [SerializeField]
    protected bool _isInsideDangerZone;

    [SerializeField]
    private Text _nameText;

    [SerializeField]
    private RectTransform _worldSpaceRect;

    [SerializeField]
    public Image Check;
    [SerializeField]
    public Image Wrong;

    private AudioManager audiomanager;

    private bool _isDragging;

    #region "Particle Effects"
    [Tooltip("Particles Effects")]
    [SerializeField]
    protected GameObject _smokePrefab;
    [Tooltip("Particles Effects")]
    [SerializeField]
    protected GameObject _smiley;
    [Tooltip("Particles Effects")]
    [SerializeField]
    protected GameObject _skull;
    [Tooltip("Particles Effects")]
    [SerializeField]
    protected GameObject _holyAura;
    [Tooltip("Particles Effects")]
    [SerializeField]
    protected GameObject _blackSmokePrefab;
    [Tooltip("Particles Effects")]
    [SerializeField]
    protected GameObject _darkAura;
    [Tooltip("Particles Effects")]
    [SerializeField]
    protected GameObject _exclamation;
    #endregion

    [SerializeField]
    private AudioClip _poof;

    public bool IsInsideDangerZone
    {
        get
        {
            return _isInsideDangerZone;
        }
    }

    /// <summary>
    /// Runs before any placement, so CharReset returns the object to where it sat when it woke, not
    /// where it was last dropped. The child label found here replaces any inspector value.
    /// </summary>
    private void Awake()
    {
        _iniPos = this.transform.position;
        _rb = GetComponent<Rigidbody>();
        _nameText = GetComponentInChildren<Text>();
        if(_rb == null)
        {
            Debug.LogError("There should be a rigidBody attached to a Character");
        }
        _nbAngleMort = 0;
        _isInsidePlacementBox = false;
        _isInsideDangerZone = false;
    }

    private void Start()
    {
        if (_rb == null)
        {
            _rb = GetComponent<Rigidbody>();
        }
        audiomanager = AudioManager.Instance;
    }

    /// <summary>
    /// Hides both result icons, clears zone state, moves back to the initial position and, when an
    /// Animator is present, jumps it straight to "New State".
    /// </summary>
    public void CharReset()
    {
        Check.gameObject.SetActive(false);
        Wrong.gameObject.SetActive(false);
        _isInsidePlacementBox = false;
        _isInsideDangerZone = false;
        _nbAngleMort = 0;

        ResetPosition();

        if(GetComponent<Animator>() != null) //Call last Idle animation
        {
            GetComponent<Animator>().Play("New State");
        }
    }

    public void DisplayName(string name)
    {
        _nameText.text = name;
    }

    public void ResetPosition()
    {
        this.transform.position = _iniPos;
    }

    /// <summary>
    /// The label is re-aimed every frame; a left-button release anywhere on screen ends the drag,
    /// even when the cursor is off the object.
    /// </summary>
    protected virtual void Update()
    {
        NormalToCamera(_worldSpaceRect);
        if (IsFromUI)
        {
            OnMouseDrag();
        }
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            OnMouseUp();
        }

    }

    public void OnMouseDown()
    {
        _rb.useGravity = false;
        // X and then Z rotation are frozen while the character is held.
        _rb.constraints = RigidbodyConstraints.FreezeRotationX;
        _rb.constraints |= RigidbodyConstraints.FreezeRotationZ;
        this.transform.localRotation = Quaternion.identity;
        audiomanager.CharactersSounds();
    }

    /// <summary>
    /// Projects the cursor into the world at the object's current depth from the camera, then keeps
    /// only x and z and pins height to 1. Example: cursor mapped to (4, 7, 2) puts the figure at
    /// (4, 1, 2). The prompt asks for the Dummy to go in the blind spot and any other character in
    /// the driver's view.
    /// </summary>
    public void OnMouseDrag()
    {
        if (_canBeDragged)
        {
            _isDragging = true;
            float distance_to_screen = Camera.main.WorldToScreenPoint(gameObject.transform.position).z;
            Vector3 pos_move = new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance_to_screen);
            Vector3 vect = Camera.main.ScreenToWorldPoint(pos_move);
            Vector3 lastPos = new Vector3(vect.x, 1f, vect.z);
            this.transform.rotation = Quaternion.identity;
            this.transform.position = lastPos;

            if (this.GetType() == typeof(Dummy))
            {
                GameManager.Instance.TurnDisplayManager.SetBoxText("Placer dans l'angle mort!");
            }
            else
            {
                GameManager.Instance.TurnDisplayManager.SetBoxText("Placer à la vue du conducteur!");
            }
        }
    }

    /// <summary>
    /// Restoring gravity lets the figure fall from the drag height of 1 onto the ground; rotation
    /// ends up frozen on all three axes.
    /// </summary>
    void OnMouseUp() 
    {
        _isDragging = false;
        IsFromUI = false;
        _rb.useGravity = true;
        _rb.constraints = RigidbodyConstraints.FreezePositionZ;
        _rb.constraints = RigidbodyConstraints.FreezePositionX;
        _rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

    }

    /// <summary>
    /// Only the x coordinate is compared with the spawn point, within float tolerance.
    /// </summary>
    public bool CharOnSpawn()
    {
        return Mathf.Approximately(this.transform.position.x, GameManager.Instance.CharSpawnPoint.transform.position.x);
    }

    /// <summary>
    /// The spawn-point check stops a character that was just returned from being returned again by
    /// collisions at the spawn point.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if(IsInsideLimits || _isDragging || this.CharOnSpawn())
        {
            return;
        }
        ReturnCharacter();
    }

    /// <summary>
    /// Reuses effect objects found by tag: the first one not playing is moved and replayed; a new
    /// prefab instance is created only when none exist or every one is playing. Example: two
    /// "Smoke" objects both playing means a third is instantiated.
    /// </summary>
    public void PlayParticlesAt(GameObject effectPrefab, Vector3 position, string tag = null)
    {
        List<GameObject> particles = GameObject.FindGameObjectsWithTag(tag).ToList();
        if(particles.Count <= 0)
        {
            GameObject g = GameObject.Instantiate(effectPrefab);
            g.transform.position = position;
            g.GetComponent<ParticleSystem>().Play(true);
        }
        else
        {
            foreach(GameObject p in particles)
            {
                if (!p.GetComponent<ParticleSystem>().isPlaying)
                {
                    p.transform.position = position;
                    p.GetComponent<ParticleSystem>().Play(true);
                    return;
                }
            }
            GameObject g = GameObject.Instantiate(effectPrefab);
            g.transform.position = position;
            g.GetComponent<ParticleSystem>().Play(true);
        }
    }

    /// <summary>
    /// Smoke and sound play at the old position before the teleport, then the drag button matching
    /// the subclass is shown again.
    /// </summary>
    private void ReturnCharacter()
    {
        PlayParticlesAt(_smokePrefab, this.transform.position, "Smoke");
        audiomanager.PlaySFX(audiomanager.SourceCharacters, _poof, 1, 1);

        this.transform.position = GameManager.Instance.CharSpawnPoint.transform.position;

        if (this.GetType() == typeof(Dummy))
        {
            MenuController.Instance.ShowDragDummyButton(true);
        }
        else
        {
            MenuController.Instance.ShowDragSamuButton(true);
        }
    }

    /// <summary>
    /// DeadAngle entries accumulate, so overlapping blind-spot zones each add one; Visible and
    /// Danger only set flags, and other types are ignored.
    /// </summary>
    public void Inside(Zones.ZoneType type)
    {
        switch (type)
        {
            case Zones.ZoneType.DeadAngle:
                _nbAngleMort++;
                break;
            case Zones.ZoneType.Visible:
                _isInsidePlacementBox = true;
                break;
            case Zones.ZoneType.Danger:
                _isInsideDangerZone = true;
                    break;
            default:
                break;
        }

    }

    private IEnumerator CallAnimationAfterXFrame(int nbOfFrame)
    {
        for(int i = 0; i < nbOfFrame; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        Animation();
    }

    /// <summary>
    /// The base waits two frames; overrides yield to it first.
    /// </summary>
    public virtual IEnumerator Animation()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
    }

    public abstract int Score();

    public void EnableDrag(bool b)
    {
        _canBeDragged = b;
    }

    /// <summary>
    /// When enabled after the game has ended, the end animation is scheduled three frames later.
    /// </summary>
    protected void OnEnable()
    {
        if (GameManager.Instance.IsEndGame == true)
        {
            StartCoroutine(CallAnimationAfterXFrame(3));
        }
    }

    /// <summary>
    /// Looking at the point mirrored through the rect from the camera makes the rect's forward
    /// point away from the camera, so world-space text reads the right way round.
    /// </summary>
    public void NormalToCamera(RectTransform worldSpaceRect)
    {
        worldSpaceRect.LookAt(2 * worldSpaceRect.position - Camera.main.transform.position);
    }
}
