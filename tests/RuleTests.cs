/*
 * Checks single rules by reaching below the menu flow: besides Host commands, these tests call
 * GameManager, Timer, Dummy, Samurai and Roxanne members directly, build situations from new
 * GameObjects and read warnings and errors from the captured console. Several follow a direct call
 * with wait 0.1 before asserting, so that the game's updates during that time are included.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void Names_EmptyIgnored_TakenWarns_RenameOntoTakenPutBack_DeleteRenumbers()
    {
        // Empty names are dropped: the two blank entries leave three names and one blank row.
        Do("type ", "type Alice", "type Bob", "type Chloe", "type ");
        Assert.Equal(new[] { "Alice", "Bob", "Chloe", "" }, NameFields());

        // Row 3 holds Chloe, so Bob is refused there: the field keeps Chloe and a warning names
        // Bob for about 3 s.
        Do("focus 3", "type Bob");
        Assert.Equal(new[] { "Alice", "Bob", "Chloe", "" }, NameFields());
        Assert.True(Shown("Avertissement"));
        Assert.Equal("Le nom Bob est déjà pris. Veuillez en choisir un autre", Find("Avertissement").GetComponentInChildren<Text>().text);
        Do("wait 3.1");
        Assert.False(Shown("Avertissement"));

        // Deleting row 2 renumbers the rest as 1 and 2, and the blank row keeps index 0.
        Do("click Supprimer 2");
        Assert.Equal(new[] { "Alice", "Chloe", "" }, NameFields());
        Assert.Equal(new[] { 1, 2, 0 }, PlayersManager.Instance.PlayersPanel.GetComponentsInChildren<NameInput>().Select(n => n.Index));
        // On the blank row, a name that is taken stays in the field and the warning shows again.
        Do("focus 2", "type Denis", "focus 3", "type Alice");
        Assert.Equal(new[] { "Alice", "Denis", "Alice" }, NameFields());
        Assert.True(Shown("Avertissement"));

        // The blank row that kept a rejected name is still the new-name row after a deletion.
        Do("click Supprimer 1", "focus 2", "type Paul");
        Assert.Equal(new[] { "Denis", "Paul", "" }, NameFields());
        Assert.Equal(new[] { 1, 2, 0 }, PlayersManager.Instance.PlayersPanel.GetComponentsInChildren<NameInput>().Select(n => n.Index));
    }

    [Fact]
    public void Pick_FewerNamesThanPlacesEveryonePlays()
    {
        // Three names are fewer than the places, so all three play.
        ChooseSituation(1, "Alice", "Bob", "Chloe");
        Assert.Equal(new[] { "Alice", "Bob", "Chloe" }, Players.Select(p => p.Name).OrderBy(n => n));
    }

    [Fact]
    public void Pick_UnplayedFirst_AndWhenTheCycleStartsAgainTheCurrentPlayersAreThePlayedOnes()
    {
        // With eight names and four places (four score rows), round 2 takes the four who have not
        // played; in round 3 everyone has played, so the first four come back with their flag
        // cleared while round 2's four stay marked.
        ChooseSituation(1, "A", "B", "C", "D", "E", "F", "G", "H");
        var first = Players.ToList();
        Transform situation = Find("Situation1").transform;
        GameManager.Instance.InitializeSituation(situation);
        var second = Players.ToList();
        Assert.Empty(second.Intersect(first));
        Do("wait 0.1");
        Assert.Equal(4, Find("Scores").GetComponentsInChildren<ScoreDisplay>().Length);

        GameManager.Instance.InitializeSituation(situation);
        Do("wait 0.1");
        Assert.Equal(first.OrderBy(p => p.Name), Players.OrderBy(p => p.Name));
        Assert.All(second, p => Assert.True(p.AlreadyPlayed));
        Assert.All(first, p => Assert.False(p.AlreadyPlayed));
    }

    [Fact]
    public void Timer_CountsDownStartsAndStopsAndElapsesOnce()
    {
        ChooseSituation(1, "Alice");
        int elapses = 0;
        GameManager.Instance.Timer.TimerElapsed += (sender, e) => elapses++;
        // The 10 s wait, counted for 3 s, reads 0:07; Chrono pauses it for 2 s; resumed, 7.1 s run
        // it out, raising TimerElapsed once with PLAYING in its args.
        Do("click Attente10", "click Commencer", "click Chrono", "wait 3");
        Assert.Equal("0:07", TextOf("Timer"));
        Do("click Chrono", "wait 2");
        Assert.Equal("0:07", TextOf("Timer"));
        Do("click Chrono", "wait 7.1");
        Assert.Equal(1, elapses);
        Assert.Equal(State.PLAYING, GameManager.Instance.Timer.TimerEventArgs.GameState);
        // One more second raises nothing more, and the timer has restarted for the turn.
        Do("wait 1");
        Assert.Equal(1, elapses);
        Assert.Equal("0:14", TextOf("Timer"));
    }

    [Fact]
    public void Scores_DummyNeedsABlindSpotInsideTheLimits_SamuraiTheVisibleZoneAloneTimesTheVehicles()
    {
        ChooseSituation(5, "Alice");
        Do("click Commencer");
        GameManager.Instance.CheckZones();
        Do("wait 0.1");
        Dummy dummy = Current.Dummy;
        Samurai samurai = Current.Samurai;
        Assert.Equal(0, dummy.Score());
        Assert.Equal(0, samurai.Score());

        // A blind spot gives the dummy 1, but only inside the limits.
        dummy.Inside(Zones.ZoneType.DeadAngle);
        Assert.Equal(1, dummy.Score());
        dummy.IsInsideLimits = false;
        Assert.Equal(0, dummy.Score());

        // The visible zone gives the samurai 2 inside the limits; adding the blind spot, or the
        // danger zone after CharReset, gives 0.
        samurai.Inside(Zones.ZoneType.Visible);
        Assert.Equal(2, samurai.Score());
        samurai.IsInsideLimits = false;
        Assert.Equal(0, samurai.Score());
        samurai.IsInsideLimits = true;
        samurai.Inside(Zones.ZoneType.DeadAngle);
        Assert.Equal(0, samurai.Score());
        samurai.CharReset();
        samurai.Inside(Zones.ZoneType.Visible);
        samurai.Inside(Zones.ZoneType.Danger);
        Assert.Equal(0, samurai.Score());
    }

    [Fact]
    public void Zones_RevealedZonesMarkTheCharactersStandingInThem()
    {
        ChooseSituation(1, "Alice");
        Do("click Attente10", "click Commencer", "click Chrono", "wait 10.2");
        // Dummy at (5, 0) and samurai at (−6, 0) score nothing until CheckZones runs; 0.1 s later
        // the dummy scores 1 and the samurai is in danger.
        Host.Drag("dummy", 5, 0);
        Host.Drag("samurai", -6, 0);
        Assert.Equal(0, Current.Dummy.Score());
        GameManager.Instance.CheckZones();
        Do("wait 0.1");
        Assert.Equal(1, Current.Dummy.Score());
        Assert.True(Current.Samurai.IsInsideDangerZone);
    }

    [Fact]
    public void Roxanne_WalksAlongOneAxisToTheSecondPointOnDanger_AndStaysOnSuccess()
    {
        ChooseSituation(1, "Alice");
        EndGame endGame = GameManager.Instance.GetComponent<EndGame>();
        Roxanne roxanne = endGame.Rox;
        Transform start = new GameObject("Debut").transform;
        Transform end = new GameObject("Fin").transform;
        start.position = new Vector3(0, 0, 3);
        end.position = new Vector3(8, 0, 3);
        roxanne.gameObject.SetActive(true);
        roxanne.X0 = start;
        roxanne.X1 = end;

        // With true Roxanne stays at the origin; with false she walks, and within 9 s she reaches
        // x 8 to within 0.1, then stops and waves.
        endGame.StartCoroutine(roxanne.Animation(true));
        Do("wait 1");
        Assert.Equal(Vector3.zero, roxanne.transform.position);

        endGame.StartCoroutine(roxanne.Animation(false));
        Do("wait 1");
        Assert.True(roxanne.GetComponent<Animator>().GetBool("Walk"));
        Do("wait 8");
        Assert.True(Mathf.Abs(roxanne.transform.position.x - 8) <= 0.1f);
        Assert.False(roxanne.GetComponent<Animator>().GetBool("Walk"));
        Assert.True(roxanne.GetComponent<Animator>().GetBool("Wave"));
    }

    [Fact]
    public void SituationLookUps_NoSpawnIsAnError_TwoSpawnsWarnAndTakeTheFirst()
    {
        Do("wait 0.1");
        // A situation with a vehicle but no CharSpawn logs an error and leaves the spawn unset.
        Transform situation = new GameObject("Essai").transform;
        GameObject vehicle = new GameObject("Voiture");
        vehicle.tag = "Vehicule";
        vehicle.AddComponent<Vehicule>();
        vehicle.transform.SetParent(situation);
        GameManager.Instance.InitializeSituation(situation);
        Assert.Contains("Error: We didn't found any CharSpawn that's bad", Output.ToString());
        Assert.Null(GameManager.Instance.CharSpawnPoint);

        // With two CharSpawn children a warning is printed and the first one is used.
        GameObject first = new GameObject("Spawn1");
        first.tag = "CharSpawn";
        first.transform.SetParent(situation);
        GameObject second = new GameObject("Spawn2");
        second.tag = "CharSpawn";
        second.transform.SetParent(situation);
        GameManager.Instance.InitializeSituation(situation);
        Assert.Contains("Warning: We found more than one CharSpawn", Output.ToString());
        Assert.Same(first, GameManager.Instance.CharSpawnPoint);
    }

    [Fact]
    public void Host_ACommandThatFailsIsPrintedAndTheNextRuns()
    {
        Do("type Alice", "click Start", "click Start", "click Jouer", "click Choisir");
        // Run takes one command a line: the failing drag is printed as an error and look still
        // runs after it.
        Host.Run(new System.IO.StringReader("drag dummy 5 0\nlook\n"));
        Assert.Contains("Error: System.ArgumentOutOfRangeException", Output.ToString());
        Assert.Contains("Caméra : Apercu1", Output.ToString());
    }

    [Fact]
    public void Levels_AnUnknownNameLoadsNothing()
    {
        GameObject canvas = Find("PlayersCanvas");
        // An unknown scene name prints an error and loads nothing, so PlayersCanvas stays the same
        // object.
        Find("LevelManager").GetComponent<LevelManager>().LoadScene("Inconnue");
        Do("wait 0.1");
        Assert.Contains("Error: There is no scene named Inconnue", Output.ToString());
        Assert.Same(canvas, Find("PlayersCanvas"));
    }
}
