/*
 * Singleton that runs a situation's turn cycle and its scene setup. StartGame enters a waiting
 * phase; each time the Timer's TimerElapsed event fires, the GameState stored in the timer's event
 * args picks the next step. WAITING starts a player's turn, and PLAYING shows an end-of-timer
 * message and then calls EndTurn. EndTurn either waits for the next player or ends the game.
 * InitializeSituation walks a situation holder's hierarchy by tag to fill the vehicle list, spawn
 * point, police arrival and drop area, and ResetSituation clears them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GameManager : MonoBehaviour
{
    public bool IsSituationPlaying { get; private set; }
    /// <summary>
    /// Counts the listed vehicles whose zone reports activated. It needs the vehicle list to be
    /// set, and ResetSituation nulls that list until InitializeSituation builds a new one.
    /// </summary>
    public int NbRelevantVehiculesActivatedZone
    {
        get
        {
            int count = 0;
            foreach (Vehicule vehicule in _vehiculeRelevantInScene)
            {
                if (vehicule.IsZoneActivated())
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Set by the first Awake; other scripts reach the manager through it.
    /// </summary>
    public static GameManager Instance;

    [SerializeField] private EndGame _endGame;
    /// <summary>
    /// Set by EndGame and cleared by Start and ResetSituation.
    /// </summary>
    public bool IsEndGame = false;

    public Timer Timer;
    /// <summary>
    /// Passed to Timer.SetTimerMinutes for a playing turn, so it is in minutes; SetTurnTime
    /// converts from seconds.
    /// </summary>
    public float TimeOfTurn;
    /// <summary>
    /// Duration of the waiting phase before each turn, in the same unit as TimeOfTurn.
    /// </summary>
    public float WaitingTime;
    public GameObject Warning;

    [SerializeField] TurnDisplayManager _turnDisplayManager;
    public TurnDisplayManager TurnDisplayManager { get => _turnDisplayManager; }

    [SerializeField] EndSituationDisplayManager _endGameDisplay;

    [SerializeField] ScoreDisplayer _scoreDisplayer;

    /// <summary>
    /// The vehicles whose zones are shown and counted; InitializeSituation rebuilds it and
    /// ResetSituation sets it to null.
    /// </summary>
    [SerializeField] List<Vehicule> _vehiculeRelevantInScene;

    [SerializeField] GameObject _charSpawnPoint;
    public GameObject CharSpawnPoint { get => _charSpawnPoint; }
    [SerializeField] GameObject _policeArrival;
    public GameObject PoliceArrival { get => _policeArrival; }
    [SerializeField] GameObject _characterDropArea;

    [SerializeField] GameObject _situationUIHolder;
    [SerializeField] GameObject _endOfTimerHolder;
    /// <summary>
    /// Tags that the hierarchy search collects; FetchFromTagDict can only look up these keys.
    /// </summary>
    private List<string> _tags;
    private int _playerIndex;

    private void Awake()
    {
        // A second manager destroys its own object and returns before DontDestroyOnLoad, so only
        // the first one survives scene loads.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Filled in Start, so InitializeSituation must not run before Start has run.
        _tags = new List<string>
        {
            "Vehicule",
            "CharSpawn",
            "CharacterDropArea",
            "PoliceArrival",
        };

        // When no Timer is assigned in the inspector, falls back to the object tagged Timer.
        if (Timer == null)
        {
            Timer = GameObject.FindGameObjectWithTag("Timer").GetComponent<Timer>();
            if (Timer == null)
            { Debug.LogError("There must be a Timer associated with the GameManager in the scene or at least an object tagged as Timer with the componenent Timer"); }
        }

        // A value of zero or less becomes 0.25, so a missing inspector value still gives a short
        // phase instead of an instant one.
        WaitingTime = (WaitingTime > 0.0f) ? WaitingTime : 0.25f;
        TimeOfTurn = (TimeOfTurn > 0.0f) ? TimeOfTurn : 0.25f;

        // Abonner le GameManager à l'événement de fin de de jeu du Timer
        if (Timer != null)
        {
            // Without this subscription the turn cycle never advances past the first waiting
            // phase.
            Timer.TimerElapsed += OnTimerElapsedEventHandler;
        }

        if (_scoreDisplayer == null)
        {
            _scoreDisplayer = GameObject.FindGameObjectWithTag("ScoreDisplayer").GetComponent<ScoreDisplayer>();
            if (_scoreDisplayer == null)
            { Debug.LogError("There must be a ScoreDisplayer associated with the GameManager in the scene or at least an object tagged as ScoreDisplayer with the component ScoreDisplayer"); }
        }

        if (_turnDisplayManager == null)
        { Debug.LogError("There must be a TurnDisplayManager (see prefabs) associated with the GameManager"); }

        if (_endGameDisplay == null)
        { Debug.LogError("There must be a holder of the element that manages the end game display associated with the manager"); }

        if (_endOfTimerHolder == null)
        { Debug.LogError("There must be a endOfTimerHolder aka a game object that will be activated when the timer ellapsed to say : eyh your turn ended or smth like that, it must be linked to this manager"); }

        IsEndGame = false;
        // Same player and scoreboard start-up that InitializeSituation performs for a new
        // situation.
        PlayersManager.Instance.StartGame();
        _scoreDisplayer.gameObject.SetActive(true);
        _scoreDisplayer.Create();
    }

    public void StartGame()
    {
        Timer.transform.parent.gameObject.SetActive(true);
        // The waiting state is set before WaitForNextTurn so the handler treats the first expiry
        // as the end of the wait.
        Timer.TimerEventArgs.GameState = State.WAITING;
        IsSituationPlaying = true;

        _scoreDisplayer.gameObject.SetActive(false);
        // Starts the wait whose expiry leads to the first PlayerTurn.
        WaitForNextTurn();
    }

    public void SetTurnTime(int seconds)
    {
        // Converts seconds to minutes for SetTimerMinutes; 90 seconds gives 1.5.
        TimeOfTurn = (float)seconds / 60;
    }

    public void SetWaitTime(int seconds)
    {
        WaitingTime = (float)seconds / 60;
    }

    public void OnTimerElapsedEventHandler(object sender, TimerElapsedEventArgs e)
    {
        // The state recorded in the args before the timer ran decides the next phase; DEFAULT and
        // any other value do nothing.
        switch (e.GameState)
        {
            case State.DEFAULT:
                break;
            case State.PLAYING:
                // A 4-second message comes first, and the coroutine then calls EndTurn.
                StartCoroutine(DisplayMsgTimerEllapsed(4.0f));
                break;
            case State.WAITING:
                PlayerTurn();
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Ends the players' turn at once, shows the end-of-timer holder for timeOfDisplay seconds,
    /// hides it again and then advances through EndTurn.
    /// </summary>
    IEnumerator DisplayMsgTimerEllapsed(float timeOfDisplay)
    {
        //DISABLE ALL VISIBILITY ASK TO PLAYERS
        PlayersManager.Instance.EndTurn();

        _turnDisplayManager.OnTimerEllapseSpecialDisplay();
        _endOfTimerHolder.gameObject.SetActive(true);

        yield return new WaitForSeconds(timeOfDisplay);
        _endOfTimerHolder.gameObject.SetActive(false);

        EndTurn();
    }

    private void WaitForNextTurn()
    {
        // Prepares the next player at the spawn point's position, so _charSpawnPoint must be set
        // by InitializeSituation.
        PlayersManager.Instance.NewWaitTurn(_charSpawnPoint.transform.position);
        _turnDisplayManager.WaitForNextTurn();
        Timer.TimerEventArgs.GameState = State.WAITING;
        // Only sets the duration; the expiry is later routed to PlayerTurn because the state is
        // WAITING.
        Timer.SetTimerMinutes(WaitingTime);

    }

    public void EndTurn()
    {
        PlayersManager.Instance.EndTurn();
        // A null NextPlayer means every player has played, so the situation ends instead of
        // waiting again.
        if (PlayersManager.Instance.NextPlayer != null)
        {
            WaitForNextTurn();
        }
        else
        {
            EndGame();
        }
    }

    public void PlayerTurn()
    {
        MenuController.Instance.ShowDragDummyButton(true);
        MenuController.Instance.ShowDragSamuButton(true);
        // PLAYING is set before the timer starts, so this turn's expiry routes to the end-of-timer
        // message.
        Timer.TimerEventArgs.GameState = State.PLAYING;
        Timer.SetTimerMinutes(TimeOfTurn);
        Timer.StartStop();
        PlayersManager.Instance.PlayTurn();
        _turnDisplayManager.PlayerTurn();
    }

    public void CheckZones()
    {
        foreach (Vehicule vehicule in _vehiculeRelevantInScene)
        {
            vehicule.ActivateZones();
        }
    }

    public void SwitchZoneDisplay()
    {
        foreach (Vehicule vehicule in _vehiculeRelevantInScene)
        {
            vehicule.SwitchShowAndOnlyShowZones();
        }
    }
    /// <summary>
    /// Must be run with StartCoroutine. Waiting for a fixed update lets a physics step pass before
    /// the scores are shown, then the scoreboard stays visible for 2 seconds and is hidden.
    /// </summary>
    public IEnumerator CalculateAndShowScore()
    {
        yield return new WaitForFixedUpdate();

        _scoreDisplayer.gameObject.SetActive(true);
        _scoreDisplayer.ShowScores(true);
        yield return new WaitForSeconds(2.0f);

        _scoreDisplayer.gameObject.SetActive(false);
    }

    private void EndGame()
    {
        // Set first so other scripts reading IsEndGame see the end state during the steps that
        // follow.
        IsEndGame = true;

        //On ne souhaite pas que le joueur puisse continuer la partie en reset la scene après le message de fin
        _endGame = (_endGame == null) ? GetComponent<EndGame>() : _endGame;
        _endGame.ReturnMenuButton.gameObject.SetActive(false);

        //On rend les zones verte et rouge visbles pour jouer le jeu 
        CheckZones();

        //On désactive les messages de tours pour afficher plus clairement les messages de fin de partie
        _turnDisplayManager.TurnOff();

        //On désactive le timer
        Timer.transform.parent.gameObject.SetActive(false);

        //On active l'affichage de fin de partie
        _endGameDisplay.gameObject.SetActive(true);

        // Players are told the game ended only after the end display is active.
        PlayersManager.Instance.EndGame();

        // The conclusion runs as a coroutine on this manager, so disabling this object would stop
        // it.
        StartCoroutine(_endGame.StartConclusion());
    }

    //fonction à appeler à chaque changement de scene (pour ne pas regler de bugs inatendu, je reset tout le niveau)
    public void ResetSituation()
    {
        // Clears every per-situation reference so the next InitializeSituation starts from empty.
        IsEndGame = false;

        //on enlève les zones rouges/vertes de chacun des véhicules :
        if (_vehiculeRelevantInScene != null)
        {
            foreach (Vehicule vehicule in _vehiculeRelevantInScene)
            {
                vehicule.DisableZones();
            }
        }

        _vehiculeRelevantInScene = null;


        if (_characterDropArea != null)
        {
            // The drop area is hidden before the reference is dropped, otherwise it would stay
            // active with nothing pointing to it.
            _characterDropArea.SetActive(false);
            _characterDropArea = null;
        }

        _charSpawnPoint = null;
        _policeArrival = null;

        // Uses the assigned _endGame component; EndGame falls back to the one on this object when
        // none is assigned.
        _endGame.Rox.gameObject.SetActive(false);
    }

    public void BackToMenu()
    {
        //Eteindre tout les particules
        List<GameObject> particlesDark = GameObject.FindGameObjectsWithTag("DarkAura").ToList();
        // Each object tagged DarkAura or HolyAura is expected to carry a ParticleSystem.
        foreach (GameObject particle in particlesDark)
        {
            particle.GetComponent<ParticleSystem>().Stop();
        }
        List<GameObject> particlesHoly = GameObject.FindGameObjectsWithTag("HolyAura").ToList();
        foreach (GameObject particle in particlesHoly)
        {
            particle.GetComponent<ParticleSystem>().Stop();
        }

        // Cleared before the reset so that IsSituationPlaying already reads false while it runs.
        IsSituationPlaying = false;

        //Reset la situation
        ResetSituation();

        PlayersManager.Instance.QuitSituation();

        //On disable l'UI de selection des situations 
        _situationUIHolder.SetActive(false);
        MenuCamera.Instance.SwitchCamera(null);
        MenuCamera.Instance.CameraToPlay(true);
    }

    /// <summary>
    /// Setup order is reset, collect references from the holder's descendants, activate the drop
    /// area, start the players, then show the situation UI and the scoreboard.
    /// </summary>
    public void InitializeSituation(Transform situationHolder)
    {
        // On commence par désactiver l'ui de fin de partie et déterminer la situation dans laquelle on est
        ResetSituation();

        //on va prendre les vehicules dans la situation et les mettres dans la liste
        _vehiculeRelevantInScene = new List<Vehicule>();
        // Objects tagged Vehicule without a Vehicule component are skipped.
        foreach (GameObject vehicule in FetchFromTagDict("Vehicule", situationHolder))
        {
            Vehicule vh = vehicule.GetComponent<Vehicule>();
            if (vh != null)
            {
                _vehiculeRelevantInScene.Add(vh);
            }

        }
        if (_vehiculeRelevantInScene.Count <= 0)
        { Debug.LogError("On n'a pas trouvé de vehicules et il en faut au moins 1"); }


        //Assigne le characterspawn et le policearrival

        if (FetchFromTagDict("CharSpawn", situationHolder).Count == 1)
        {
            // Each FetchFromTagDict call walks the whole holder hierarchy again, so a single match
            // here costs two walks and several matches cost three.
            _charSpawnPoint = FetchFromTagDict("CharSpawn", situationHolder)[0];
        }
        else if (FetchFromTagDict("CharSpawn", situationHolder).Count > 1)
        {
            Debug.LogWarning("We found more than one CharSpawn we take one, but be carefull it's the one you wanted");
            // When several match, the first found in depth-first order is used.
            _charSpawnPoint = FetchFromTagDict("CharSpawn", situationHolder)[0];
        }
        else { Debug.LogError("We didn't found any CharSpawn that's bad"); }


        if (FetchFromTagDict("PoliceArrival", situationHolder).Count == 1)
        {
            _policeArrival = FetchFromTagDict("PoliceArrival", situationHolder)[0];
        }
        else if (FetchFromTagDict("PoliceArrival", situationHolder).Count > 1)
        {
            Debug.LogWarning("We found more than one PoliceArrival we take one, but be carefull it's the one you wanted");
            _policeArrival = FetchFromTagDict("PoliceArrival", situationHolder)[0];
        }
        else { Debug.LogError("We didn't found any PoliceArrival and that's bad"); }

        //si la situation a un Characterdrop area on l'active (sinon null)
        if (FetchFromTagDict("CharacterDropArea", situationHolder).Count == 1)
        {
            _characterDropArea = FetchFromTagDict("CharacterDropArea", situationHolder)[0];
        }
        else if (FetchFromTagDict("CharacterDropArea", situationHolder).Count > 1)
        {
            Debug.LogWarning("We found more than one character drop area we take one, but be carefull we don't support multipleCharacterDropArea");
            _characterDropArea = FetchFromTagDict("CharacterDropArea", situationHolder)[0];
        }
        else { Debug.LogError("We didn't find any character drop area and we need one !"); }

        // When no drop area was found, the field stays null from the reset and nothing is
        // activated.
        if (_characterDropArea != null)
        {
            _characterDropArea.SetActive(true);
        }

        PlayersManager.Instance.StartGame();

        //on enable l'UI
        _situationUIHolder.SetActive(true);
        _endGameDisplay.gameObject.SetActive(false);

        //On active le score 
        _scoreDisplayer.gameObject.SetActive(true);
        _scoreDisplayer.Create();

        // The end-of-timer message starts hidden for the new situation.
        _endOfTimerHolder.SetActive(false);
    }

    private List<GameObject> FetchFromTagDict(string tag, Transform situation)
    {
        Dictionary<string, List<GameObject>> foundObjets = FindObjectWithTags(_tags, situation);
        // The tag must be one of _tags or the lookup throws; a tag with no matches gives an empty
        // list.
        return foundObjets[tag];
    }

    /// <summary>
    /// Méthode recursive permettant de trouver les objets de certains tag
    /// Pour l'instant on parcour tout les tags sur chaque object de la scène
    /// </summary>
    /// <param name="tags"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    Dictionary<string, List<GameObject>> FindObjectWithTags(List<string> tags, Transform parent)
    {
        // Every requested tag gets an empty list first, so looking up a tag with no matches still
        // succeeds.
        Dictionary<string, List<GameObject>> foundObjets = new Dictionary<string, List<GameObject>>();
        foreach (string tag in tags)
        {
            foundObjets.Add(tag, new List<GameObject>());
        }

        PopulateDict(foundObjets, parent);
        return foundObjets;
    }

    void PopulateDict(Dictionary<string, List<GameObject>> dict, Transform parent)
    {

        // Only descendants are checked and never the parent itself. The order is depth-first, and
        // a child is added before its own children.
        foreach (Transform child in parent)
        {
            if (dict.ContainsKey(child.tag))
            {
                dict[child.tag].Add(child.gameObject);
            }

            if (child.childCount > 0)
            {
                // Children of a tagged object are searched too, so nested tagged objects are all
                // collected.
                PopulateDict(dict, child.transform);
            }
        }
    }
}
