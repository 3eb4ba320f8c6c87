/*
 * Tests the story layer: the day-one dialogue with its paging, inline |...| commands and reward
 * callback, and the tutorial pages with their saved flags. It also covers scene life such as
 * birds, customer outfits, one-shot effects and avatar walking. Waits are polled in small steps
 * with a cap, so an event that never comes fails instead of hanging. Progress is checked both on
 * live objects and in keys saved to player.es3.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class storyTests : gameTest
{
    [Fact]
    public void DayOneDialoguePagesItsLinesRunsCommandsAndCallbacksAndIsSaved()
    {
        NewGame();
        OpenDay();
        // The stat display marks the end of the opened day, after which EndDay leads into the
        // day-one dialogue.
        for (int i = 0; i < 90 && !manager.statDisplay.activeSelf; i++) game.Wait(1);
        float money = manager.money;
        game.Press("manager", "EndDay");
        dialogueManager d = manager.dialogue;
        textAnimator text = d.textAnim;
        var pages = new List<string>();
        for (int i = 0; i < 300 && !d.root.activeSelf; i++) game.Wait(0.1f);
        Assert.Equal(3, d.dialogue.Length);
        SpriteRenderer visitor = d.actor2Body.GetComponent<SpriteRenderer>();
        // The visitor's sprite is mirrored while the day-one dialogue runs and goes back once it
        // ends.
        Assert.True(visitor.flipX);
        for (int page = 0; page < 3; page++)
        {
            // Each page is read once the continue arrow shows. The $50 is already paid on the
            // first page and not again on later pages, so the reward callback runs before paging
            // starts.
            for (int i = 0; i < 100 && !d.continueArrow.activeSelf; i++) game.Wait(0.1f);
            pages.Add(text.text);
            Assert.Equal(money + 50, manager.money);
            game.Click();
        }
        // Commands are stripped from the shown text, and the double space on the first page is
        // where one expanded to nothing. Colour tags stay in the text.
        Assert.Equal(new[] { "Hi Maya! Here you go  for", "the stand.", "She waves <#FF8200>wave<#FFFFFF> hello" }, pages);
        Assert.Contains("You got $50!", game.messages);
        game.Wait(0.1f);
        Assert.False(visitor.flipX);
        // The last click closes the dialogue and opens the house upgrade panel. The played flag
        // and its key dialoguePlayed0 are set within 3 seconds.
        Assert.True(manager.repairs.upgradeRoot.activeSelf);
        game.Wait(3);
        Assert.True(d.dialogueList[0].hasPlayed);
        Assert.True(ES3.Load<bool>("dialoguePlayed0", "player.es3"));
        game.Press("manager", "OpenPlay");
        // OpenPlay leaves no dialogue current, with curDialogue at -1.
        Assert.Equal(-1, d.curDialogue);
    }

    [Fact]
    public void TutorialPagesHoldTenWordsAdvanceOnClickAndCloseSavedThenClear()
    {
        NewGame();
        tutorial tut = Get<tutorial>();
        // Every tutorial page must hold between 1 and 10 words.
        Assert.All(tut.tutorials.SelectMany(t => t.pages), p => Assert.InRange(p.information.Split(' ').Length, 1, 10));
        game.Press("manager", "OpenPlay");
        TMPro.TextMeshProUGUI label = tut.tutorials[1].rootPanel.text;
        Assert.True(tut.tutorialRoot.activeSelf);
        Assert.Equal("This is the prep menu. Set a recipe, buy stock...", label.text);
        game.Click();
        Assert.Equal("and open the stand for the day when you are...", label.text);
        // Four pages in all: the click on the last one closes the panel and saves tutorial1, so a
        // second OpenPlay shows nothing.
        for (int i = 0; i < 3; i++) game.Click();
        Assert.False(tut.tutorialRoot.activeSelf);
        Assert.True(ES3.Load<bool>("tutorial1", "player.es3"));
        game.Press("manager", "OpenPlay");
        Assert.False(tut.tutorialRoot.activeSelf);

        // ClearTutorial removes the tutorial1 key from the save.
        game.Press("tutorial", "ClearTutorial");
        Assert.False(ES3.KeyExists("tutorial1", "player.es3"));
    }

    [Fact]
    public void TheWelcomePageShowsOnceTheCinematicIsOverAndAClickClosesItForGood()
    {
        Start();
        tutorial tut = Get<tutorial>();
        game.Wait(1);
        // Axis(-1) picks Maya. The welcome page waits until the cinematic, skipped here by a
        // 2-second hold, has faded out.
        game.Axis(-1);
        game.Press("characterSelect", "ConfirmSelection");
        Assert.False(tut.tutorialRoot.activeSelf);
        game.Hold(2);
        game.Wait(11);
        // activeInHierarchy is checked so the page must really be visible, not just switched on
        // under a hidden parent.
        Assert.True(tut.tutorialRoot.activeInHierarchy);
        Assert.Equal("Welcome to your coffee stand.", tut.tutorials[0].rootPanel.text.text);
        game.Click();
        Assert.False(tut.tutorialRoot.activeSelf);
        // Closing the page saves tutorial0, so the next Start does not show it.
        Assert.True(ES3.Load<bool>("tutorial0", "player.es3"));

        Start();
        game.Wait(1);
        Assert.False(Get<tutorial>().tutorialRoot.activeSelf);
    }

    [Fact]
    public void ClearedTutorialsPlayAgainInThisSessionAndAfterARestart()
    {
        NewGame();
        game.Press("tutorial", "ClearTutorial");
        game.Press("manager", "OpenPlay");
        for (int i = 0; i < 4; i++) game.Click();
        // After clearing and paging through the prep tutorial, tutorial0 still reads false.
        Assert.False(ES3.Load<bool>("tutorial0", "player.es3"));

        game.Press("tutorial", "ClearTutorial");
        // After another clear, Start runs with save.init false, and the prep tutorial shows again
        // on OpenPlay.
        Start();
        Assert.False(manager.save.init);
        game.Press("manager", "OpenPlay");
        Assert.True(Get<tutorial>().tutorialRoot.activeSelf);
    }

    [Fact]
    public void EveryCommandOnADialogueLineRuns()
    {
        NewGame();
        textAnimator text = manager.dialogue.textAnim;
        // Each |...| command runs and is replaced in the text: NAME becomes the player's name and
        // both boosts become empty. BOOSTMILK2 sets milk to 2, and BOOSTPOPULARITY5 leaves a
        // popularity buffer of 0.5.
        text.text = "|NAME| got |BOOSTPOPULARITY5| and |BOOSTMILK2|";
        text.Init();
        Assert.Equal("Maya got  and ", text.text);
        Assert.Equal((2f, 0.5f), (manager.milk, manager.popularityBuffer));
    }

    [Fact]
    public void BirdsCrossAndReturnToThePoolAndCustomersWearTheirSheets()
    {
        NewGame();
        floatSpawner birds = Get<floatSpawner>();
        floatBehaviour bird = birds.birds[birds.curSpawn];
        // A bird flies unparented and appears between 1.3 and 1.46 units from x = 0 on either
        // side. 11 seconds later it is inactive and back under the pool root.
        for (int i = 0; i < 100 && !bird.gameObject.activeSelf; i++) game.Wait(0.1f);
        Assert.Null(bird.transform.parent);
        Assert.InRange(Mathf.Abs(bird.transform.position.x), 1.3f, 1.46f);
        game.Wait(11);
        Assert.False(bird.gameObject.activeSelf);
        Assert.Same(birds.root, bird.transform.parent);

        OpenDay();
        // Prepping recipe 0 on an open day brings customers, and the first one with hair
        // substitutes is checked.
        game.Press("recipeHandler", "Prep", "0");
        outfitAnimator outfit = null;
        for (int i = 0; i < 300 && outfit == null; i++)
        {
            game.Wait(0.1f);
            outfit = Live<outfitAnimator>().FirstOrDefault(o => o.hairSubs != null);
        }
        Assert.Equal(outfit.hairRend.sprite.texture.name, outfit.hairSubs[0].texture.name);
        Assert.Same(outfit.hairSubs[0], outfit.hairRend.sprite);
        // The hair shows hairSubs[0]. After the body sprite is replaced by one named 1, within one
        // update the top shows topsSubs[1].
        outfit.bodyRend.sprite = new Sprite { name = "1" };
        game.Wait(0.02f);
        Assert.Same(outfit.topsSubs[1], outfit.topsRend.sprite);
        Assert.Equal(2, outfit.shoeSubs.Length);
    }

    [Fact]
    public void AvatarsWalkFaceTheirWayUnlessLockedAndOneShotEffectsEnd()
    {
        Start();
        // The first active sound player destroys itself within 1.1 seconds, so Unity's
        // destroyed-object check makes it false.
        sfxPlayer sound = Live<sfxPlayer>().First(s => s.gameObject.activeInHierarchy);
        game.Wait(1.1f);
        Assert.False(sound);
        animDestroy steam = Get<animDestroy>();
        // With onEnd set to Disable, the steam effect switches itself off after its animation
        // instead of being destroyed.
        steam.onEnd = animDestroy.OnEnd.Disable;
        game.Wait(2);
        Assert.False(steam.gameObject.activeSelf);

        game.Press("characterSelect", "ConfirmSelection");
        Transform root = manager.recipe.actor1;
        avatarAnimator player = root.GetChild(0).GetComponent<avatarAnimator>();
        // Moving the actor root either way plays walk, yet the sprite is never flipped because
        // facing is locked here. One still step returns it to idle.
        foreach (float step in new[] { 0.1f, -0.1f })
        {
            root.position += new Vector3(step, 0, 0);
            game.Wait(0.02f);
            Assert.Equal("walk", player.anim.state);
            Assert.False(player.rend.flipX);
        }
        game.Wait(0.02f);
        Assert.Equal("idle", player.anim.state);
    }
}
