/*
 * Holds one student's name, played flag, and the `Samurai` and `Dummy` characters created for them
 * on first use. Later spawns reset and move the same two objects instead of creating new ones. The
 * score is the sum of the two characters' scores. Showing the characters also sets a check or
 * wrong mark from each one's score. `Reset`, `EnableChar` and `EnableDrag` skip a character not
 * created yet, while `Score` and `CheckPosition` need both.
 */
using UnityEngine;

[System.Serializable]
public class Student
{
    private int _score;
    public string Name;

    public Samurai Samurai;
    public Dummy Dummy;
    public bool AlreadyPlayed;
    private Color32 _color;

    public Student(string name)
    {
        Name = name;
        _score = 0;
    }

    /// <summary>
    /// Both characters must exist; the sum is also stored in `_score`.
    /// </summary>
    public int Score()
    {
        _score = Samurai.Score() + Dummy.Score();
        return _score;
    }

    /// <summary>
    /// The characters end up draggable but hidden.
    /// </summary>
    public void Reset()
    {
        if (Dummy != null)
            Dummy.CharReset();
        if (Samurai != null)
        Samurai.CharReset();

        _score = 0;
        EnableDrag(true);
        EnableChar(false);
    }

    /// <summary>
    /// Hiding turns off the character and both marks. Showing turns on the character and exactly
    /// one mark: Check when its score is above 0, Wrong otherwise. For example, a samurai in the
    /// danger zone scores 0 and shows Wrong.
    /// </summary>
    public void EnableChar(bool isEnabled)
    {
        if (Dummy != null)
        {
            if (isEnabled == false)
            {
                Dummy.Check.gameObject.SetActive(isEnabled);
                Dummy.Wrong.gameObject.SetActive(isEnabled);
                Dummy.gameObject.SetActive(isEnabled);
            }

            else
            {
                Dummy.gameObject.SetActive(isEnabled);
                if (Dummy.Score() > 0)
                {
                    Dummy.Check.gameObject.SetActive(isEnabled);
                    Dummy.Wrong.gameObject.SetActive(!isEnabled);
                }
                else
                {
                    Dummy.Wrong.gameObject.SetActive(isEnabled);
                    Dummy.Check.gameObject.SetActive(!isEnabled);
                }
            }
        }

        if (Samurai != null)
        {
            if (!isEnabled)
            {
                Samurai.Check.gameObject.SetActive(isEnabled);
                Samurai.Wrong.gameObject.SetActive(isEnabled);
                Samurai.gameObject.SetActive(isEnabled);
            }
            else
            {

                Samurai.gameObject.SetActive(isEnabled);
                if (Samurai.Score() > 0)
                {
                    Samurai.Check.gameObject.SetActive(isEnabled);
                    Samurai.Wrong.gameObject.SetActive(!isEnabled);
                }
                else
                {
                    Samurai.Wrong.gameObject.SetActive(isEnabled);
                    Samurai.Check.gameObject.SetActive(!isEnabled);
                }
            }
        }
    }

    /// <summary>
    /// The first call creates the dummy from the prefab, with no rotation, and labels it with the
    /// name. Later calls reset, reactivate and move the same object.
    /// </summary>
    public void InstantiateDummy(GameObject dummyPrefab, Vector3 positionDummy)
    {
        if (Dummy == null)
        {
            Dummy = UnityEngine.Object.Instantiate(dummyPrefab, positionDummy, Quaternion.identity).GetComponent<Dummy>();
            Dummy.DisplayName(Name);
        }
        else
        {
            Dummy.CharReset();
            Dummy.gameObject.SetActive(true);
            Dummy.transform.SetPositionAndRotation(positionDummy, Quaternion.identity);
        }
    }

    /// <summary>
    /// Works like `InstantiateDummy`, for the samurai.
    /// </summary>
    public void InstantiateSamurai(GameObject samuraiPrefab, Vector3 positionSamurai)
    {
        if (Samurai == null)
        {
            Samurai = UnityEngine.Object.Instantiate(samuraiPrefab, positionSamurai, Quaternion.identity).GetComponent<Samurai>();
            Samurai.DisplayName(Name);
        }
        else
        {
            Samurai.CharReset();
            Samurai.gameObject.SetActive(true);
            Samurai.transform.SetPositionAndRotation(positionSamurai, Quaternion.identity);
        }
    }

    /// <summary>
    /// Both characters must exist; the result is true only if each is inside its limits.
    /// </summary>
    public bool CheckPosition()
    {
        return Dummy.IsInsideLimits && Samurai.IsInsideLimits;
    }

    public void EnableDrag(bool b)
    {
        // A character not created yet is skipped, as in EnableChar.
        if (Dummy != null)
            Dummy.EnableDrag(b);
        if (Samurai != null)
            Samurai.EnableDrag(b);
    }
}
