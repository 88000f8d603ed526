/*
 * Drives each part of the game end to end through the Host's text commands, starting from the menu
 * level that the GameTest constructor loads into a fresh Host. Commands go through Do, which fails
 * the test on any command that Execute rejects. Host.Drag places characters by world coordinates,
 * and Find picks the n-th scene object of a name in scene order. Checks read the live scene, the
 * Players list and current player, animator flags, camera names and the console output that
 * GameTest captures in Output. Because these rest on static singletons and a redirected console,
 * the assembly turns off parallel test runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One short test for each job of the plan, played as a player would.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void Roster_NamesAreTypedRenamedDeletedAndSurviveAReload()
    {
        // Typing on the focused row renames it: focus 2 turns Bob into Bruno, then deleting row 1
        // removes Alice, so the rows read Bruno, Chloe and the blank row for a new name.
        Do("type Alice", "type Bob", "type Chloe", "focus 2", "type Bruno", "click Supprimer 1");
        Assert.Equal(new[] { "Bruno", "Chloe", "" }, NameFields());

        // Two Start clicks reach the buttons where Recharger sits; the names are read again after
        // the reload, so they must outlast it.
        Do("click Start", "click Start", "click Recharger");
        Assert.Equal(new[] { "Bruno", "Chloe", "" }, NameFields());
        Assert.True(Shown("MenuSelection"));
    }

    [Fact]
    public void Menu_StartThenButtonsAndTheCameraToggles()
    {
        // The animator is fetched once before any click, so every later flag is read on that same
        // MenuCamera object.
        Animator animator = Find("MenuCamera").GetComponent<Animator>();
        // With a name typed, the first Start hides the names panel and sets CamToHow; the second
        // Start shows the menu buttons.
        Do("type Alice", "click Start");
        Assert.False(Shown("PlayersPanel"));
        Assert.True(animator.GetBool("CamToHow"));

        Do("click Start");
        Assert.True(Shown("Buttons"));
        Do("click Credits", "click Fondu", "click Interieur", "click Tutoriel");
        Assert.True(Shown("CreditsPanel"));
        Assert.True(Shown("ViewsSelection"));
        Assert.True(Shown("TutoRoom"));
        Assert.True(animator.GetBool("CanvasFadeOut"));
        Assert.True(animator.GetBool("CamToInterior"));
        Assert.True(animator.GetBool("TutoStart"));

        // Choix toggles: one click hides Jouer, and a second brings it back so that it can be
        // clicked.
        Do("click Choix");
        Assert.False(Shown("Jouer"));
        Do("click Choix", "click Jouer");
        Assert.True(animator.GetBool("CamToPlay"));
        Assert.True(Shown("SceneSelection"));

        Do("click Joueurs");
        Assert.True(Shown("PlayersPanel"));
        Assert.False(Shown("Buttons"));
    }

    [Fact]
    public void TutorialDialog_BubbleAfterThreeSecondsClicksAndVisualsThenEnds()
    {
        Do("type Alice", "click Tutoriel");
        DialogManager dialog = Find("TutoRoom").GetComponent<DialogManager>();
        Do("click", "wait 2.5");
        Assert.Equal(0, dialog.CurrentLine);
        Assert.False(Shown("Passer"));

        Do("wait 0.6");
        Assert.True(Shown("Passer"));
        Assert.Equal(dialog.DialogLines[0], TextOf("Bulle"));
        for (int i = 0; i < 6; i++)
            Do("click");
        Assert.Equal(dialog.DialogLines[6], TextOf("Bulle"));
        Assert.True(Shown("Visuel1"));
        Do("click", "click", "click");
        Assert.False(Shown("Visuel1"));
        Assert.True(Shown("Visuel2"));

        // Passer ends the dialog at once and marks the tutorial over on the menu camera's
        // AnimatorManager.
        Do("click Passer");
        Assert.True(Find("MenuCamera").GetComponent<AnimatorManager>().TutoOver);
        Assert.False(Shown("Passer"));
    }

    [Fact]
    public void InteriorViews_VehicleCamerasAndLooks()
    {
        // The views open on the car camera; picking another vehicle shows its camera alone and
        // hides Center.
        Do("type Alice", "click Start", "click Start", "click Interieur");
        Assert.True(Shown("CameraVoiture"));
        Do("click Camion");
        Assert.True(Shown("CameraCamion"));
        Assert.False(Shown("CameraVoiture"));
        Assert.False(Shown("Center"));

        // Left sets ToLeft on the current vehicle's camera and hides the vehicle buttons; after
        // Return, the motorbike camera starts with ToLeft off.
        Do("click Left");
        Assert.True(Find("CameraCamion").GetComponent<Animator>().GetBool("ToLeft"));
        Assert.False(Shown("Vehicules"));
        Do("click Return", "click Moto");
        Assert.False(Find("CameraMoto").GetComponent<Animator>().GetBool("ToLeft"));
        Assert.True(Shown("CameraMoto"));

        Do("click Right", "click BackMenu");
        Assert.False(Shown("ViewsSelection"));
        Assert.False(Find("MenuCamera").GetComponent<AnimatorManager>().CamToInterior);

        // Opened again, the views look ahead with the mirrors' buttons back.
        Do("click Interieur");
        Assert.True(Shown("Right"));
        Assert.False(Find("ViewsSelection").GetComponent<InteriorViews>().ToRight);
    }

    [Fact]
    public void SituationChoice_PreviewsAndTheChosenSituationIsSetUp()
    {
        // Picking Scene3 copies Description3's text into the shared Description and shows Apercu3
        // in place of Apercu1.
        Do("type Alice", "type Bob", "click Start", "click Start", "click Jouer", "click Scene3");
        Assert.Equal(TextOf("Description3"), TextOf("Description"));
        Assert.True(Shown("Apercu3"));
        Assert.False(Shown("Apercu1"));
        // Closed and opened again, the panel shows the first preview alone.
        MenuCamera.Instance.Scenes();
        MenuCamera.Instance.Scenes();
        Assert.True(Shown("Apercu1"));
        Assert.False(Shown("Apercu3"));
        // Scene3 is picked again because reopening the panel went back to the first preview.
        Do("click Scene3");

        Do("click Choisir");
        // Choisir makes the preview camera main and takes the spawn and police points from the
        // third objects of those names in scene order; only that situation's Sol stays active.
        Assert.Equal("Apercu3", Camera.main.name);
        Assert.Same(Find("CharSpawn", 3), GameManager.Instance.CharSpawnPoint);
        Assert.Same(Find("PoliceArrival", 3), GameManager.Instance.PoliceArrival);
        Assert.True(Find("Sol", 3).activeSelf);
        Assert.False(Find("Sol", 2).activeSelf);
        Assert.Equal(2, Players.Count);
        Assert.Equal(new[] { "Alice", "Bob" }, Find("Scores").GetComponentsInChildren<ScoreDisplay>().Select(s => s.NameText.text).OrderBy(n => n));
        Assert.False(Shown("SceneSelection"));
    }

    [Fact]
    public void TurnCycle_WaitPlayTimeIsUpNextPlayerAndEnd()
    {
        ChooseSituation(1, "Alice", "Bob");
        // Attente10 and Tour30 set a 10 s wait and a 30 s turn, which the Timer text shows as 0:10
        // and 0:30.
        Do("click Attente10", "click Tour30", "click Commencer");
        string first = Current.Name;
        Assert.Equal("Au tour de " + first, TextOf("TexteTour"));
        Assert.Equal("0:10", TextOf("Timer"));

        // The wait does not count down until Chrono is clicked: 2 s later it still reads 0:10.
        Do("wait 2");
        Assert.Equal("0:10", TextOf("Timer"));
        Do("click Chrono", "wait 10.2");
        Assert.Equal(first + " joue", TextOf("TexteTour"));
        Assert.True(Shown("DragDummy"));
        Assert.Equal("0:30", TextOf("Timer"));

        // Running out the 30 s turn shows the time's-up message and hides the current player's
        // dummy; about 4 s later the other player's wait begins at 0:10.
        Do("wait 30");
        Assert.Equal("Temps écoulé !", TextOf("Boite"));
        Assert.True(Shown("FinDuTemps"));
        Assert.False(Current.Dummy.gameObject.activeSelf);
        // Chrono pressed while the message shows has no time left to count.
        Do("click Chrono", "wait 4");
        Assert.NotEqual(first, Current.Name);
        Assert.Equal("Au tour de " + Current.Name, TextOf("TexteTour"));
        Assert.Equal("0:10", TextOf("Timer"));

        Do("click Chrono", "wait 10.2");
        Assert.Equal(Current.Name + " joue", TextOf("TexteTour"));
        // 34.3 s covers the 30 s turn and the 4 s message with a margin; with both players done
        // the game ends.
        Do("wait 34.3");
        Assert.True(GameManager.Instance.IsEndGame);
        Assert.False(Shown("TexteTour"));
        Assert.True(Shown("FinDePartie"));
    }

    [Fact]
    public void Placing_ByMouseAndFromTheDragButton_OutsideTheLimitsGoesBackToTheSpawn()
    {
        ChooseSituation(1, "Alice");
        Do("click Attente10", "click Commencer");
        // The spawn is read before any drag so that later checks can tell a placement that was
        // sent back from one that moved.
        Vector3 spawn = GameManager.Instance.CharSpawnPoint.transform.position;
        // Dragged while the wait still runs, the dummy stays on the spawn.
        Host.Drag("dummy", 2, 2);
        Assert.Equal(spawn, Current.Dummy.transform.position);
        Do("click Chrono", "wait 10.2");
        // Once playing, a drag to x 5, z 1 puts the dummy at (5, 0, 1), on the ground.
        Host.Drag("dummy", 5, 1);
        Assert.Equal(new Vector3(5, 0, 1), Current.Dummy.transform.position);

        // Holding the button hides it; dropping at (40, 10), outside the limits, sends the samurai
        // back to the spawn with IsInsideLimits true again, brings the button back, plays Pouf and
        // starts the Smoke particles.
        Do("hold DragSamu");
        Assert.False(Shown("DragSamu"));
        Do("drop 40 10");
        Assert.Equal(spawn, Current.Samurai.transform.position);
        Assert.True(Current.Samurai.IsInsideLimits);
        Assert.True(Shown("DragSamu"));
        Assert.Contains("[son] Pouf", Output.ToString());
        Assert.True(GameObject.FindGameObjectWithTag("Smoke").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void EndAndScores_ZonesResultsTableRoxanneAndReturn()
    {
        ChooseSituation(2, "Alice", "Bob");
        // Placements in these tests put situation n around x = 100·(n − 1); here one dummy goes to
        // (105, 0) with its samurai at (100, 10), the other to (110, −12) and (94, 0).
        PlayTurns((105, 0, 100, 10), (110, -12, 94, 0));
        // Players are told apart by the dummy's x of 105 rather than by list order.
        Student good = Players.First(p => p.Dummy.transform.position.x == 105);
        Student bad = Players.First(p => p != good);
        Assert.True(Find("AngleMort", 2).activeSelf);
        // 4 s into the end, the result names the good player, hides the bad samurai and plays Hit
        // and Jump.
        Do("wait 4");
        Assert.Equal(good.Name, TextOf("Boite"));
        Assert.False(bad.Samurai.gameObject.activeSelf);
        Assert.Equal("Hit", good.Dummy.GetComponent<Animator>().CurrentState);
        Assert.Equal("Jump", good.Samurai.GetComponent<Animator>().CurrentState);

        Do("wait 9");
        Assert.Equal("die1", bad.Samurai.GetComponent<Animator>().CurrentState);
        Assert.Equal("Tous les joueurs", TextOf("Boite"));
        Assert.True(good.Samurai.Check.gameObject.activeSelf);
        Assert.True(bad.Dummy.Wrong.gameObject.activeSelf);
        ScoreDisplay[] rows = Find("Scores").GetComponentsInChildren<ScoreDisplay>(true);
        Assert.Equal(2, rows.Length);
        // Each row's child 1, first child, is shown for the bad player's row only.
        Assert.All(rows, row => Assert.Equal(row.Student == bad, row.transform.GetChild(1).GetChild(0).gameObject.activeSelf));
        Assert.True(Shown("Roxanne"));

        // 3 s more show RetourMenu and print the samurai warning; Zones then hides situation 2's
        // Carrosserie.
        Do("wait 3");
        Assert.True(Shown("RetourMenu"));
        Assert.Contains("Attention! Certains samouraïs", Output.ToString());
        Do("click Zones");
        Assert.False(Find("Carrosserie", 2).activeSelf);
    }

    [Fact]
    public void BackToMenu_ResetsTheSituationAndTheNextRoundPrefersNewPlayers()
    {
        // With one place per level, only one of the two players plays this round.
        PlayersManager.Instance.NbPlayerPerLevel = 1;
        ChooseSituation(2, "Alice", "Bob");
        Student first = Players[0];
        PlayTurns((105, 0, 100, 10));
        Do("wait 12", "click RetourMenu");

        // Going back hides the dummy, returns the samurai to the spawn, hides the zones and
        // ground, stops every HolyAura and clears the spawn point.
        Assert.False(first.Dummy.gameObject.activeSelf);
        Assert.Equal(Find("CharSpawn", 2).transform.position, first.Samurai.transform.position);
        Assert.False(Find("AngleMort", 2).activeSelf);
        Assert.False(Find("Sol", 2).activeSelf);
        Assert.False(GameObject.FindGameObjectsWithTag("HolyAura").Any(p => p.GetComponent<ParticleSystem>().isPlaying));
        Assert.Equal("MenuCamera", Camera.main.name);
        Assert.True(Shown("SceneSelection"));
        Assert.Null(GameManager.Instance.CharSpawnPoint);

        // Choosing again picks the player who has not played yet.
        Do("click Choisir");
        Assert.NotSame(first, Players.Single());
    }

    [Fact]
    public void SituationCameras_NextViewSkipAndNextPositionOfTheChosenSituation()
    {
        // Near x 400, each VueSuivante steps on: the driver camera at z 0, then z 30, then the
        // preview at (400, 40, 15).
        ChooseSituation(5, "Alice");
        Do("click VueSuivante");
        Assert.Equal("CameraConducteur (400.00, 0.00, 0.00)", Cameras());
        Do("click VueSuivante");
        Assert.Equal("CameraConducteur (400.00, 0.00, 30.00)", Cameras());
        Do("click VueSuivante");
        Assert.Equal("Apercu5 (400.00, 40.00, 15.00)", Cameras());

        Do("click VueSuivante", "click Passer");
        Assert.Equal("Apercu5 (400.00, 40.00, 15.00)", Cameras());
        // One Position click moves the preview to (400, 20, −20), and three clicks end on the same
        // place as one.
        Do("click Position");
        Assert.Equal("Apercu5 (400.00, 20.00, -20.00)", Cameras());
        Do("click Position", "click Position");
        Assert.Equal("Apercu5 (400.00, 20.00, -20.00)", Cameras());

        Do("click VueSuivante");
        PlayTurns((405, 0, 400, 10));
        Assert.Equal(new Vector3(405, 0, 0), Players.Single().Dummy.transform.position);
        Do("wait 12", "click RetourMenu");
        Assert.Equal("MenuCamera", Camera.main.name);
        Assert.DoesNotContain("CameraConducteur", Cameras());
        // Back in scene 5, three VueSuivante clicks now end on the driver camera at z 30, not on
        // the preview as they did the first time.
        Do("click Scene5", "click Choisir", "click VueSuivante", "click VueSuivante", "click VueSuivante");
        Assert.Equal("CameraConducteur (400.00, 0.00, 30.00)", Cameras());
        PlayTurns((395, 0, 400, 10));
        Assert.Equal(new Vector3(395, 0, 0), Players.Single().Dummy.transform.position);
        // Scene 2 puts the driver camera at x 100 and the preview at (100, 40, 15): the scene 5
        // places shifted by 300 in x.
        Do("wait 12", "click RetourMenu", "click Scene2", "click Choisir", "click VueSuivante");
        Assert.Equal("CameraConducteur (100.00, 0.00, 0.00)", Cameras());
        Do("click Passer");
        Assert.Equal("Apercu2 (100.00, 40.00, 15.00)", Cameras());
    }

    /// <summary>
    /// Takes the text after the camera label in Host.Look's output; without that label, index 1
    /// throws.
    /// </summary>
    string Cameras()
    {
        return Host.Look().Split("Caméra : ")[1].Trim();
    }

    [Fact]
    public void Levels_LoadByIndexByNameMenuNextReloadAndQuit()
    {
        // Each of the four buttons reloads level 0 and replaces PlayersCanvas with a new object.
        Do("type Alice", "click Start", "click Start");
        foreach (string button in new[] { "Recharger", "Niveau0", "Menu", "SceneMenu" })
        {
            GameObject canvas = Find("PlayersCanvas");
            Do("click " + button);
            Assert.NotSame(canvas, Find("PlayersCanvas"));
            // The old canvas compares equal to null once destroyed, even though the variable still
            // holds it, as with Unity's Object equality.
            Assert.True(canvas == null);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        }
        Do("type Bob", "click Jouer", "click Scene4", "click Choisir");
        PlayTurns((305, 0, 300, 10), (305, 0, 300, 10));
        Do("wait 16");
        Assert.True(Shown("RetourMenu"));
        // The second round comes back through SceneMenu, which reloads level 0, and then through
        // Jouer and Choisir.
        Do("click RetourMenu", "click SceneMenu", "click Jouer", "click Choisir");
        PlayTurns((305, 0, 300, 10), (305, 0, 300, 10));
        Do("wait 16");
        Assert.True(Shown("RetourMenu"));

        GameObject kept = Find("PlayersCanvas");
        // Suivant loads nothing from this level: the canvas stays the same object and the
        // last-scene message is printed.
        Do("click Suivant");
        Assert.Same(kept, Find("PlayersCanvas"));
        Assert.Contains("you are at the last scene", Output.ToString());

        // Execute returns false for Quitter, so the call skips Do, which would fail on it.
        Assert.False(Host.Execute("click Quitter"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Sounds_ClicksPickUpPoofMasterAndWind()
    {
        Do("type Alice");
        Assert.Contains("[son] Normal", Output.ToString());
        // The master's voice comes with the tutorial's first bubble, 3.1 s in.
        Do("click Tutoriel", "wait 3.1");
        Assert.Contains("[son] Voix du maître", Output.ToString());

        // ChooseSituation adds no names here because Alice is already typed.
        ChooseSituation(1);
        Do("click Attente10", "click Commencer", "click Chrono", "wait 10.2", "hold DragDummy");
        Assert.Contains("[son] Ramasser", Output.ToString());
        Do("drop 25 0");
        Assert.Contains("[son] Pouf", Output.ToString());

        // WindSpeed, called directly, plays Vent; Retour plays only with Quitter.
        AudioManager.Instance.WindSpeed();
        Assert.Contains("[son] Vent", Output.ToString());
        Assert.DoesNotContain("[son] Retour", Output.ToString());
        Assert.False(Host.Execute("click Quitter"));
        Assert.Contains("[son] Retour", Output.ToString());
    }

    [Fact]
    public void ListBankAndPlayer_PublicCalls()
    {
        Assert.Equal("1", ListBank.Instance.getListContent(0));
        Assert.Equal(10, ListBank.Instance.getListLength());

        ChooseSituation(2, "Alice");
        Do("click Commencer");
        Current.Dummy.Inside(Zones.ZoneType.DeadAngle);
        Current.Samurai.Inside(Zones.ZoneType.Visible);
        GameManager.Instance.CheckZones();
        // A Player built from the current pair scores 2 after CheckZones, and Reset takes that to
        // 0.
        var player = new Player { Dummy = Current.Dummy, Samurai = Current.Samurai };
        Assert.Equal(2, player.GetScore());
        player.Reset();
        Assert.Equal(0, player.GetScore());
    }
}
