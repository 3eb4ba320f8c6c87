/*
 * Tests account creation, login, profile upload and high scores against the shared game server by
 * driving the host's UI commands, then reading both the local ES3 save files and the server's
 * folder. The helpers build on each other: Create types a name and password and presses the
 * button, and NewAccount does this with a random name and waits until the server has answered and
 * written the profile. Uploaded checks that the server's copy of a profile holds given text.
 * Server replies arrive in real time, so tests poll with Until instead of waiting a fixed number
 * of frames.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class accountTests : gameTest
{
    // The server answers in real time while frames run faster: frames are run until it has
    void Until(Func<bool> done)
    {
        // Up to 500 rounds of a 10 ms sleep plus a 0.02 s frame step give the server about five
        // seconds of wall time.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Thread.Sleep(10);
            game.Wait(0.02f);
        }
        // Asserting after the loop turns a timeout into a test failure instead of a silent pass.
        Assert.True(done());
    }

    string Profile(string name)
    {
        // The server keeps each account's save under its own folder, so the file can be compared
        // with the local player.es3.
        return Path.Combine(server.folder, "Profiles", name, "GameSaves", "PSLStand", "player.es3");
    }

    bool Uploaded(string name, string text)
    {
        // Existence is checked first, so polling before the first upload returns false instead of
        // throwing.
        return File.Exists(Profile(name)) && File.ReadAllText(Profile(name)).Contains(text);
    }

    void Create(string name, string password = "pw")
    {
        game.Type("createUser", "userName", name);
        game.Type("createUser", "password", password);
        game.Press("createUser", "CreateUser");
    }

    string NewAccount()
    {
        // Ten hex characters of a fresh GUID keep the name apart from accounts left by earlier
        // tests, because one server serves the whole run.
        string name = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);
        Create(name);
        // Both conditions are needed: the message shows the client accepted the reply, and the
        // file shows the upload finished.
        Until(() => game.messages.Contains("Initiating Profile!") && File.Exists(Profile(name)));
        return name;
    }

    [Fact]
    public void CreatingAnAccountNeedsANameAndAPasswordThenRegistersItAndUploadsTheProfile()
    {
        Start();
        string name = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);
        // An empty password and then an empty name; half a second later neither attempt may log in
        // or produce any message.
        Create(name, "");
        Create("", "pw");
        game.Wait(0.5f);
        Assert.False(ES3.FileExists("logged.es3"));
        Assert.Empty(game.messages);

        Create(name);
        Until(() => game.messages.Contains("Initiating Profile!") && File.Exists(Profile(name)));
        Assert.Equal(name, ES3.Load<string>("username", "logged.es3"));
        // The quoted password must not appear in logged.es3, which holds only the name.
        Assert.DoesNotContain("\"pw\"", File.ReadAllText(Path.Combine(data, "logged.es3")));
        Assert.Equal(name, manager.userName);
        // Right after creation, the uploaded profile equals the local player.es3 exactly.
        Assert.Equal(File.ReadAllText(Path.Combine(data, "player.es3")), File.ReadAllText(Profile(name)));
        // accounts.txt is tab separated; matching the name between tabs keeps it from matching
        // part of a longer name.
        Assert.Contains("\t" + name + "\t", File.ReadAllText(Path.Combine(server.folder, "accounts.txt")));

        // A taken name is refused and leaves the player logged out
        Create(name);
        Until(() => game.messages.Contains("Name taken"));
        Assert.False(ES3.FileExists("logged.es3"));
        Assert.Equal("", manager.userName);
    }

    [Fact]
    public void LoggingInRefusesAWrongPasswordThenDownloadsTheProfileAndReloadsTheSave()
    {
        // The first player creates the account and saves 77 in another folder
        string other = data + "other";
        // A host on a separate folder plays the first device; deleting that folder afterwards
        // means the later login can only get money 77 from the server.
        game = new host(other, server.url);
        string name = NewAccount();
        manager.money = 77;
        manager.save.SaveMoney();
        Until(() => Uploaded(name, "\"money\":77"));
        Assert.Empty(Loop.errors);
        Directory.Delete(other, true);

        Start();
        game.Type("login", "user", name);
        game.Type("login", "pass", "wrong");
        // Login is pressed on the "database" target, while its fields belong to "login".
        game.Press("database", "Login");
        Until(() => game.messages.Contains("Wrong name or password"));
        Assert.False(ES3.FileExists("logged.es3"));

        game.Type("login", "pass", "pw");
        game.Press("database", "Login");
        Until(() => manager.money == 77);
        Assert.Equal(77f, ES3.Load<float>("money", "player.es3"));
        Assert.Equal(name, ES3.Load<string>("username", "logged.es3"));
        Assert.DoesNotContain("\"pw\"", File.ReadAllText(Path.Combine(data, "logged.es3")));
        Assert.Equal(name, manager.userName);
        // Logging in to an existing account must not go through the new-profile path.
        Assert.DoesNotContain("Initiating Profile!", game.messages);
    }

    [Fact]
    public void SavesUploadOnlyWhenLoggedInAndALaterStartUploadsAsTheSavedAccount()
    {
        Start();
        manager.save.SaveMoney();
        // Without a logged-in account, saving starts no upload.
        Assert.False(Get<uploadHS>().downloader.IsUploading);

        string name = NewAccount();
        // A restart on the same folder restores the user from logged.es3, so the next save uploads
        // under that name.
        Start();
        Assert.Equal(name, manager.userName);
        manager.money = 66;
        manager.save.SaveMoney();
        Until(() => Uploaded(name, "\"money\":66"));
    }

    [Fact]
    public void HighScoresListBestFirstWithRankColoursAndShowAPostedProfitNextTime()
    {
        // Two negative scores sort to the bottom; with profits listed best first, "b" at -1000000
        // lands just above "a".
        File.AppendAllText(Path.Combine(server.folder, "scores.txt"), "a\t-1000001\nb\t-1000000\n");
        Start();
        string name = NewAccount();
        manager.totalRevenue = 5000000;
        manager.save.SaveMoney();
        Until(() => File.ReadAllText(Path.Combine(server.folder, "scores.txt")).Contains(name + "\t5000000"));

        Start();
        highscore table = Get<highscore>();
        Until(() => table.tabs.Count >= 3);
        game.Wait(0.02f);
        // Back colours for ranks 0, 1 and 2; Math.Min gives every slot from rank 2 on the third
        // colour.
        Color[] colours = { new Color(0.8f, 0.6f, 0.4f, 1), new Color(0.7f, 0.7f, 0.7f, 1), new Color(0.35f, 0.35f, 0.1f, 1) };
        int previous = int.MaxValue;
        for (int i = 0; i < table.tabs.Count; i++)
        {
            scoreSlot slot = table.tabs[i].GetComponent<scoreSlot>();
            int profit = int.Parse(slot.scoreText.text);
            Assert.True(profit <= previous);
            previous = profit;
            Assert.Equal(i, slot.id);
            // The user text shows only the first character of the username.
            Assert.Equal(slot.username[0].ToString(), slot.userText.text);
            Assert.Equal(colours[Math.Min(i, 2)], slot.backImage.color);
        }
        Assert.Equal(name, table.tabs[0].GetComponent<scoreSlot>().username);
        Assert.Equal("5000000", table.tabs[0].GetComponent<scoreSlot>().scoreText.text);
        Assert.Equal("b", table.tabs[table.tabs.Count - 2].GetComponent<scoreSlot>().username);
    }
}
