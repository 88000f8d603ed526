/*
 * Holds one player's score as the sum of its Samurai and Dummy scores. Reset clears both
 * characters and the score.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Player
{

    public int Score;
    public Text ScoreText;
    public Dummy Dummy;
    public Samurai Samurai;

    public void ScoreUpdate()
    {
        Score = Samurai.Score() + Dummy.Score();
    }

    public int GetScore()
    {
        // Recalculates first, so the returned score reflects both characters' current totals.
        ScoreUpdate();
        return Score;
    }

    public void Reset()
    {
        Dummy.CharReset();
        Samurai.CharReset();
        Score = 0;
    }
}
