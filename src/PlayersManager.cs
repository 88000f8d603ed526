/*
 * Keeps a roster of students, lets it be edited through a column of name rows, and draws the
 * students who play each round. The manager persists across scene loads as a single instance. The
 * roster `_allPlayers` and the rows `_namesInput` are kept in step by position: roster entry k is
 * edited by the row at position k, whose index is k+1. A row with index 0 is the blank new-entry
 * row. `StartGame` must run before any turn. It records who has already played, draws and shuffles
 * the new round, and resets the turn counter. Each `NewWaitTurn` then spawns the next student's
 * characters, and `PlayTurn` and `EndTurn` toggle dragging and visibility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayersManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first `Awake` to run; later copies destroy themselves, so every caller shares
    /// this one roster.
    /// </summary>
    public static PlayersManager Instance;

    /// <summary>
    /// `UpdateIndexes` and `DeletePlayer` address this list by roster position, so its first
    /// `_allPlayers.Count` rows must stay in roster order.
    /// </summary>
    [SerializeField] private List<NameInput> _namesInput = new List<NameInput>();

    [SerializeField] private List<Student> _allPlayers = new List<Student>();
    /// <summary>
    /// Rebuilt by `StartGame` and shuffled; turns walk through it in order.
    /// </summary>
    [SerializeField] private List<Student> _currentPlayers = new List<Student>();

    /// <summary>
    /// Round size; with a smaller roster, everyone plays.
    /// </summary>
    public int NbPlayerPerLevel = 4;

    public GameObject DummyPrefab;
    public GameObject SamuraiPrefab;
    public GameObject PlayersPanel;
    private int _currentNameIndex;
    [SerializeField] private GameObject _noDoublePlease;
    public GameObject NameInputPrefab;
    /// <summary>
    /// Starts at -1 because `NewWaitTurn` increments it before use, so the first turn reads entry
    /// 0.
    /// </summary>
    private int _idOfCurrentPlayer = -1;

    public List<Student> CurrentPlayers => _currentPlayers;
    /// <summary>
    /// Valid only between a `NewWaitTurn` and the next `StartGame`; at -1 or past the end, the list
    /// indexer throws `ArgumentOutOfRangeException`.
    /// </summary>
    public Student CurrentPlayer => _currentPlayers[_idOfCurrentPlayer];

    /// <summary>
    /// Returns null when the current student is the last of the round.
    /// </summary>
    public Student NextPlayer
    {
        get
        {
            if (_idOfCurrentPlayer + 1 < _currentPlayers.Count)
                return _currentPlayers[_idOfCurrentPlayer + 1];
            return null;
        }
    }




    /// <summary>
    /// A manager arriving with a later scene is destroyed, so the roster held by the first one
    /// survives scene changes.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

    }

    /// <summary>
    /// Collects the rows already present in the panel and focuses the first.
    /// </summary>
    void Start()
    {
        _namesInput = PlayersPanel.GetComponentsInChildren<NameInput>().ToList();
        if (_namesInput.Count > 0)
            AutoSelectInputField(_namesInput[0].Input);
    }

    /// <summary>
    /// Focuses the field by sending it a synthetic pointer click. It then scrolls to normalized
    /// position 0, the bottom of the scroll view, where new rows are appended.
    /// </summary>
    private void AutoSelectInputField(InputField inputField)
    {
        // Select the text box
        UnityEngine.EventSystems.PointerEventData pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        inputField.OnPointerClick(pointer);

        PlayersPanel.GetComponent<PlayersPanelFeeder>().MoveScrollRect(0);
    }



    /// <summary>
    /// Create the UI 
    /// </summary>
    public void FeedPlayerPanel()
    {
        // Numbering starts at 1 because 0 marks the blank row; roster entry k gets index k+1.
        int index = 1;
        _namesInput.Clear();
        foreach (Student player in _allPlayers)
        {
            var go = CreateNameInput(player.Name, index, PlayersPanel.GetComponentInChildren<VerticalLayoutGroup>().transform);
            _namesInput.Add(go.GetComponent<NameInput>());
            index++;
        }
        // The trailing new-entry row gets no `SetIndex` call, unlike the roster rows above it.
        var g = Instantiate(NameInputPrefab, PlayersPanel.GetComponentInChildren<VerticalLayoutGroup>().transform);
        _namesInput.Add(g.GetComponent<NameInput>());
        AutoSelectInputField(PlayersPanel.GetComponentsInChildren<NameInput>().ToList().Last().Input);
    }

    public GameObject CreateNameInput(string name, int index, Transform transform)
    {
        var go = Instantiate(NameInputPrefab, transform);
        NameInput nameIp = go.GetComponent<NameInput>();
        nameIp.SetIndex(index);
        go.GetComponentInChildren<InputField>().text = name;
        return go;
    }

    /// <summary>
    /// A row with a nonzero index renames its roster entry. The row with index 0 adds a student,
    /// but only if the text is non-empty and unused. The filled row then stays in place as that
    /// student's row, and a fresh blank row is appended below it and focused.
    /// </summary>
    public void SetPlayerName(NameInput nameInput)
    {
        if (nameInput.Index != 0)
        {
            ModifyPlayerName(nameInput);
            return;
        }

        string newName = nameInput.Input.text;
        // An empty name is ignored without a warning; a duplicate shows one through
        // `NameAvailable`.
        if (newName == String.Empty || !NameAvailable(newName))
            return;

        _allPlayers.Add(new Student(newName));

        // Renumbering gives the just-filled row its index; only the roster's rows are numbered, so
        // the trailing blank row stays at 0.
        UpdateIndexes();

        var g = Instantiate(NameInputPrefab, PlayersPanel.GetComponentInChildren<VerticalLayoutGroup>().transform);
        _namesInput.Add(g.GetComponent<NameInput>());

        AutoSelectInputField(g.GetComponentInChildren<InputField>());
    }

    /// <summary>
    /// Uses culture-sensitive `CompareTo`, so names that differ only in case both pass. As a side
    /// effect, it starts the duplicate warning on a clash and hides the warning otherwise. The
    /// panel component may be absent, in which case no warning is shown.
    /// </summary>
    private bool NameAvailable(string name)
    {
        var warningPanel = PlayersPanel.GetComponent<PlayersPanelFeeder>();
        foreach (Student student in _allPlayers)
        {
            if (student.Name.CompareTo(name) == 0)
            {
                if (warningPanel != null)
                    StartCoroutine(warningPanel.DisplayWarningNameInDouble(name));
                Debug.Log("Il y a deux joueurs ayant le nom : " + name);
                return false;
            }
        }
        if (warningPanel != null)
            warningPanel.HideWarning();
        return true;
    }

    /// <summary>
    /// Returns at once when the text equals the stored name, so a student never clashes with its
    /// own name. A taken name puts the old name back in the row. The rename edits the `Student`
    /// object itself, so `_currentPlayers`, which holds the same objects, sees it too.
    /// </summary>
    private void ModifyPlayerName(NameInput nameInput)
    {
        if (string.Compare(nameInput.Input.text, _allPlayers[nameInput.Index - 1].Name) == 0)
            return;

        if (!NameAvailable(nameInput.Input.text))
        {
            nameInput.Input.text = _allPlayers[nameInput.Index - 1].Name;
            return;
        }

        Debug.Log("Changing " +
        _allPlayers[nameInput.Index - 1].Name + " to " + nameInput.Input.text);
        Student st = _allPlayers[nameInput.Index - 1];
        st.Name = nameInput.Input.text;
    }

    /// <summary>
    /// The blank row (index 0) cannot be deleted. For example, deleting index 2 from [A,B,C]
    /// removes B and its row, then renumbers A and C to 1 and 2.
    /// </summary>
    public void DeletePlayer(NameInput ni)
    {
        Debug.Log("Deleting player " + ni.Index);
        if (ni.Index > 0)
        {
            _allPlayers.RemoveAt(ni.Index - 1);
            Debug.Log(_allPlayers.Count + " Players remaining");
            _namesInput.RemoveAt(ni.Index - 1);
            Destroy(ni.gameObject);
            UpdateIndexes();
        }
    }

    /// <summary>
    /// Only rows up to the roster count are renumbered, so the trailing blank row keeps its index.
    /// </summary>
    private void UpdateIndexes()
    {
        for (int index = 0; index < _allPlayers.Count; index++)
        {
            _namesInput[index].SetIndex(index + 1);
        }
    }

    /// <summary>
    /// The order matters. The transfer reads and updates the `AlreadyPlayed` flags that
    /// `BuildCurrentPlayers` draws from, and it clears the previous round first.
    /// </summary>
    public void StartGame()
    {
        TransferCurrentPlayersToAlreadyPlayed();
        BuildCurrentPlayers();
        _idOfCurrentPlayer = -1;
    }

    public void NewWaitTurn(Vector3 spawnPos)
    {
        _idOfCurrentPlayer++;
        if (_idOfCurrentPlayer < _currentPlayers.Count)
        {
            CurrentPlayer.InstantiateDummy(DummyPrefab, spawnPos);
            CurrentPlayer.InstantiateSamurai(SamuraiPrefab, spawnPos);
        }
        else
            Debug.LogError("Il y a un problème avec l'incrémentation de _idOfCurrentPlayer vu qu'il dépasse les indexes accessibles et qu'on devrait jamais arriver là");
        // The characters are placed but stay fixed until `PlayTurn` enables dragging.
        CurrentPlayer.EnableDrag(false);
    }

    public void PlayTurn()
    {
        CurrentPlayer.EnableDrag(true);
    }

    public void EndTurn()
    {
        CurrentPlayer.EnableDrag(false);
        CurrentPlayer.EnableChar(false);
    }

    /// <summary>
    /// Showing the characters also sets each one's check or wrong mark from its score.
    /// </summary>
    public void EndGame()
    {
        ShowAllStudentsChar(true);
    }

    public void QuitSituation()
    {
        foreach (Student student in _currentPlayers)
        {
            student.Reset();
        }
    }

    /// <summary>
    /// The previous round's players are still unplayed when this runs, so `l` includes them. For
    /// example, 10 students with none played and 4 current gives 10 &gt; 4, so only those 4 become
    /// played and 6 remain for later rounds.
    /// </summary>
    private void TransferCurrentPlayersToAlreadyPlayed()
    {
        List<Student> l = BuildHasPlayedList(false);
        if (l.Count > _currentPlayers.Count)
        {
            foreach (Student student in _currentPlayers)
            {
                student.AlreadyPlayed = true;
            }
        }
        else
        {
            // Otherwise the cycle starts again: everyone becomes unplayed but the current players,
            // who are marked as played. For example, 5 students with 4 picked and 1 unplayed gives
            // 1 > 4 false, so only those 4 stay played.
            foreach (Student student in _allPlayers)
            {
                student.AlreadyPlayed = false;
            }
            foreach (Student student in _currentPlayers)
            {
                student.AlreadyPlayed = true;
            }
        }
        _currentPlayers.Clear();
    }

    public void ShowAllStudentsChar(bool show = true)
    {
        foreach (Student student in _currentPlayers)
        {
            student.EnableChar(show);
        }
    }

    /// <summary>
    /// Waits three end-of-frames. It then starts every current player's dummy and samurai
    /// animations side by side without waiting for them to finish.
    /// </summary>
    public IEnumerator Animation()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        foreach (Student student in _currentPlayers)
        {
            Debug.Log("je déclenche les animations");
            StartCoroutine(student.Dummy.Animation());
            StartCoroutine(student.Samurai.Animation());
        }
    }

    /// <summary>
    /// Returns a new list, so `PickX` can remove from it without touching `_allPlayers`.
    /// </summary>
    private List<Student> BuildHasPlayedList(bool b)
    {
        List<Student> l = new List<Student>();
        foreach (Student player in _allPlayers)
        {
            if (player.AlreadyPlayed == b)
            {
                l.Add(player);
            }
        }
        return l;
    }

    /// <summary>
    /// The comparison is strict, so a roster exactly the round size takes the second path. For
    /// example, with `NbPlayerPerLevel` 4 and 6 students of whom 2 are unplayed, 2 &gt; 4 fails.
    /// The round then gets both unplayed students plus 2 drawn at random from the 4 played.
    /// </summary>
    private void BuildCurrentPlayers()
    {
        System.Random rng = new System.Random();

        if (NbPlayerPerLevel > _allPlayers.Count)
        {
            _currentPlayers = new List<Student>(_allPlayers);
            int n = _currentPlayers.Count;
            // Fisher–Yates shuffle: each step swaps position n with a random position in [0, n].
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                Student value = _currentPlayers[k];
                _currentPlayers[k] = _currentPlayers[n];
                _currentPlayers[n] = value;
            }
            return;
        }

        List<Student> l = BuildHasPlayedList(false);
        if (l.Count > NbPlayerPerLevel)
        {
            _currentPlayers = PickX(NbPlayerPerLevel, l);
        }
        else
        {
            List<Student> l2 = PickX(NbPlayerPerLevel - l.Count, BuildHasPlayedList(true));
            _currentPlayers = new List<Student>(l);
            foreach (Student student in l2)
            {
                _currentPlayers.Add(student);
            }
        }

        int m = _currentPlayers.Count;
        while (m > 1)
        {
            m--;
            int k = rng.Next(m + 1);
            Student value = _currentPlayers[k];
            _currentPlayers[k] = _currentPlayers[m];
            _currentPlayers[m] = value;
        }
    }

    /// <summary>
    /// Removes each picked student from `list` and stops early when it runs out, so the result can
    /// hold fewer than `nbToPick`.
    /// </summary>
    private List<Student> PickX(int nbToPick, List<Student> list)
    {
        List<Student> l = new List<Student>();
        for (int i = 0; i < nbToPick && list.Count > 0; i++)
        {
            l.Add(PickOne(list));
        }
        return l;
    }

    private Student PickOne(List<Student> list)
    {
        // The integer `Range` excludes its maximum, so `ind` is always a valid index.
        int ind = UnityEngine.Random.Range(0, list.Count);
        Student s = list[ind];
        list.RemoveAt(ind);
        return s;
    }
}
