/*
 * Tests the first launch and the character choice. A first Start saves player.es3 and opens the
 * selection screen. Axis input and the Select, Cancel and ConfirmSelection presses change the
 * choice and store it, and a second Start acts as a relaunch that reads it back. The last test
 * follows the opening cinematic through its click and hold controls and its replay after idling.
 */
using UnityEngine;
using Xunit;

public class startTests : gameTest
{
    [Fact]
    public void FirstRunWritesTheSaveAndShowsTheChoiceThenALaterRunLoadsIt()
    {
        // With no earlier selection, Start writes player.es3 with a starting money of 20. It opens
        // the character choice instead of the main menu, and the cinematic stays off.
        Start();
        Assert.True(ES3.FileExists("player.es3"));
        Assert.Equal(20f, ES3.Load<float>("money", "player.es3"));
        var select = Get<characterSelect>();
        Assert.True(select.root.activeSelf);
        Assert.False(manager.menu.mainRoot.activeSelf);
        Assert.False(select.cine.activeSelf);

        // Axis(1) points at Mia, and the confirm stores that choice. The money set afterwards is
        // written separately through SaveMoney, so the next Start can show that both came back.
        game.Axis(1);
        game.Press("characterSelect", "ConfirmSelection");
        manager.money = 33;
        manager.save.SaveMoney();

        // Acting as a relaunch, the saved selection keeps the choice screen shut. The main menu
        // opens and the Mia avatar is spawned under the recipe actor root.
        Start();
        select = Get<characterSelect>();
        Assert.False(select.root.activeSelf);
        Assert.True(manager.menu.mainRoot.activeSelf);
        Assert.Equal(33f, manager.money);
        Assert.Equal("Mia", manager.playerName);
        Assert.Equal("avatarMia(Clone)", manager.recipe.actor1.GetChild(0).gameObject.name);
    }

    [Fact]
    public void AxisAndSelectAskThenConfirmSavesPlacesTheAvatarsAndStartsTheCinematic()
    {
        Start();
        var select = Get<characterSelect>();
        game.Axis(1);
        Assert.Equal("Play as Mia?", select.characterText.text);
        // A push of -0.05 leaves selection at 1 (Mia), so small stick movement is ignored. Only
        // the full -1 switches the choice to Maya.
        game.Axis(-0.05f);
        Assert.Equal(1, select.selection);
        game.Axis(-1);
        Assert.Equal("Play as Maya?", select.characterText.text);
        Assert.True(select.confirmRoot.activeSelf);
        // Within a second the chosen character's second image has fully faded in and the other's
        // has faded out.
        game.Wait(1);
        Assert.True(select.mayaImages[1].color.a >= 1);
        Assert.True(select.miaImages[1].color.a <= 0);
        game.Press("characterSelect", "Cancel");
        Assert.False(select.confirmRoot.activeSelf);
        game.Wait(1);
        Assert.True(select.mayaImages[0].color.a <= 0);

        // Index 0 is Maya and 1 is Mia, as the saved characterSelection of 0 and the Maya avatars
        // show. The later Select wins.
        game.Press("characterSelect", "Select", "1");
        game.Press("characterSelect", "Select", "0");
        game.Press("characterSelect", "ConfirmSelection");
        Assert.Equal(0, ES3.Load<int>("characterSelection", "player.es3"));
        Assert.False(select.root.activeSelf);
        Assert.True(manager.menu.mainRoot.activeSelf);
        // The same avatar is placed under both the recipe and dialogue roots. The dialogue's body
        // and its first script's actor1 point at what the selection screen holds.
        foreach (Transform root in new[] { manager.recipe.actor1, manager.dialogue.actor1Root })
            Assert.Equal("avatarMaya(Clone)", root.GetChild(0).gameObject.name);
        Assert.Same(manager.dialogue.actor1Root.GetChild(0), manager.dialogue.actor1Body);
        Assert.Same(select.actors[0], manager.dialogue.dialogueList[0].script.actor1);
        // The first showing of the opening cinematic cannot be skipped.
        Assert.True(select.cine.activeSelf && select.opening.gameObject.activeSelf);
        Assert.False(select.opening.skippable);
    }

    [Fact]
    public void CinematicAdvancesSkipsOnAHoldAndReplaysSkippableAfterIdling()
    {
        Start();
        game.Axis(1);
        game.Press("characterSelect", "ConfirmSelection");
        var cine = Get<openingCinematic>();
        // After a click and 15 seconds the cinematic is on scene 1, with its third clip shown and
        // its second hidden, while the game UI stays hidden.
        game.Click();
        game.Wait(15);
        Assert.False(cine.fade);
        Assert.Equal(1, cine.curScene);
        Assert.True(cine.dialogueClips[2].activeSelf && !cine.dialogueClips[1].activeSelf);
        Assert.False(cine.uiRoot.activeSelf);
        Assert.Equal(cine.actorSprite[1], cine.actor.sprite);

        // Holding input for 2 seconds starts the fade. 11 seconds later the cinematic is off and
        // the UI and camera are back.
        game.Hold(2);
        Assert.True(cine.fade);
        game.Wait(11);
        Assert.False(cine.gameObject.activeSelf);
        Assert.True(cine.uiRoot.activeSelf && cine.camRoot.gameObject.activeSelf);

        // The click between the two 30-second waits restarts the idle count, so the cinematic is
        // still off. After 51 seconds with no input it replays from scene 0, now skippable, and
        // one click ends it.
        game.Wait(30);
        game.Click();
        game.Wait(30);
        Assert.False(cine.gameObject.activeSelf);
        game.Wait(21);
        Assert.True(cine.gameObject.activeSelf && cine.skippable);
        Assert.Equal(0, cine.curScene);
        game.Wait(1);
        game.Click();
        game.Wait(11);
        Assert.False(cine.gameObject.activeSelf);

        // The test expects no further replay in the 103 seconds after the skipped replay.
        game.Wait(51);
        game.Wait(52);
        Assert.False(cine.gameObject.activeSelf);
    }
}
