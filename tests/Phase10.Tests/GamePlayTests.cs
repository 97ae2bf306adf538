/*
 * Plays the game through PlayerSession, which takes text commands ("click", "drag A, B", "slider",
 * "toggle", "key", "wait") in Do and returns the current scene as text from Show or from a
 * trailing "show". Each test asserts on labels in that text and on the GameState behind it: State
 * for the whole game and Local for player 0. StartGame can take a callback that rewrites the
 * state, and the statically imported C builds cards with fixed ids so drags can name them. A new
 * PlayerSession given an earlier session's DataDir reads what that session stored, which is how
 * the tests model a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Phase10;
using UnityEngine;
using Xunit;
using static PlayerSession;

// The game played through the Player's scenes and commands, one test for each part.
public class GamePlayTests
{
    [Fact]
    public void MainMenuShowsVersionHidesResumeWithoutSavedGameAndQuits()
    {
        var s = new PlayerSession();
        string menu = s.Show();

        Assert.Contains("Version: 1.0", menu);
        Assert.Contains("New game [New Game]", menu);
        Assert.Contains("Statistics [Game stats]", menu);
        // A new session has no saved game, so Resume is hidden, and it stays hidden after opening
        // Statistics and leaving with Escape.
        Assert.DoesNotContain("Resume", menu);
        Assert.DoesNotContain("Resume", s.Do("click Statistics", "key Escape", "show"));

        s.Do("click Exit");
        Assert.True(EngineHost.QuitRequested);
        // The flag is cleared here so that the Escape check below proves on its own that Escape on
        // the main menu also quits.
        EngineHost.QuitRequested = false;
        s.Do("key Escape");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void GameSettingsAreRememberedAndPlayStartsTheGame()
    {
        var s = new PlayerSession();
        string settings = s.Do("click New game", "slider Players 3", "slider Difficulty 40", "show");
        Assert.Contains("Players label: Number of players: 3", settings);

        s.Do("click Play");
        Assert.Contains("== Game ==", s.Show());
        Assert.Equal(3, s.State.PlayerStates.Count);
        Assert.Equal(40f, s.State.gameSettings.Difficulty);
        // One press of Play in a new session makes the games_started counter read 1.
        Assert.Equal(1, PlayerPrefs.GetInt("games_started"));

        // This second session uses the same data directory, so finding 3 players and difficulty 40
        // shows the settings outlived the first session.
        var again = new PlayerSession(s.DataDir);
        settings = again.Do("click New game", "show");
        Assert.Contains("Players: 3", settings);
        Assert.Contains("Difficulty: 40", settings);
        Assert.Contains("== MainMenu ==", again.Do("key Escape", "show"));
    }

    [Fact]
    public void DrawOnceATurnFromTheDiscardPileOrTheStock()
    {
        var s = new PlayerSession();
        s.StartGame(2);
        Card top = s.State.discardPile.Peek();

        // The second draw is refused: the hand grows only from 10 to 11, and the one card on the
        // discard pile is the card taken.
        s.Do("click Discard", "click Stock");

        Assert.Equal(11, s.Local.HandCards.Count);
        Assert.Contains(top, s.Local.HandCards);
        Assert.Equal(0, s.State.discardPile.Count);
        // Splitting at "Player 1" keeps only the screen text before player 1's section. The
        // trailing space keeps a card such as Id=12 from matching Id=123.
        Assert.Contains("Card Id=" + top.Id + " ", s.Show().Split(new[] { "Player 1" }, 2, StringSplitOptions.None)[0]);
    }

    [Fact]
    public void DraggingACardWithinTheHandReordersIt()
    {
        var s = new PlayerSession();
        s.StartGame(2);
        List<Card> hand = s.Local.HandCards.ToList();

        s.Do("drag Id=" + hand[0].Id + ", Id=" + hand[2].Id + ",");

        Assert.True(s.Local.HandCards.IndexOf(hand[0]) > s.Local.HandCards.IndexOf(hand[2]));
        Assert.Equal(hand.Skip(1), s.Local.HandCards.Where(c => c != hand[0]));
    }

    [Fact]
    public void LayingBothGroupsAsksToCompleteThePhase()
    {
        var s = new PlayerSession();
        // The hand holds three 5s, three 7s and a 9 with id 1006 that fits neither group.
        s.StartGame(2, state => state.GetPlayerState(0).HandCards = new List<Card>
        {
            C(1000, 5), C(1001, 5, 2), C(1002, 5, 3), C(1003, 7), C(1004, 7, 2), C(1005, 7, 3), C(1006, 9)
        });

        // Card 1006 is put on goal 2 and dragged back to the hand before the 7s are laid. Only the
        // two sets are on the table when the dialog is expected.
        s.Do("drag Id=1000, Player 0 goal 1", "drag Id=1001, Player 0 goal 1", "drag Id=1002, Player 0 goal 1",
             "drag Id=1006, Player 0 goal 2", "drag Id=1006, Player 0 hand",
             "drag Id=1003, Player 0 goal 2", "drag Id=1004, Player 0 goal 2", "drag Id=1005, Player 0 goal 2");
        // The question appears only after both groups are laid. Confirming it with OK sets
        // PhaseCompleted and keeps the 9 in the hand.
        Assert.Contains("Dialog text: Complete phase?", s.Show());

        s.Do("click OK");
        Assert.True(s.Local.PhaseCompleted);
        Assert.Equal(new[] { 1000, 1001, 1002 }, s.Local.FirstGroup.Select(c => c.Id).OrderBy(id => id));
        Assert.Equal(new[] { 1003, 1004, 1005 }, s.Local.SecondGroup.Select(c => c.Id).OrderBy(id => id));
        Assert.Equal(new[] { 1006 }, s.Local.HandCards.Select(c => c.Id));
        Assert.DoesNotContain("Dialog", s.Show());
    }

    [Fact]
    public void AfterCompletingCardsThatFitAreHitOnACompletedGroup()
    {
        var s = new PlayerSession();
        // LaidPhase gives player 0 three cards. Only 1006, a 5, fits the finished set of 5s.
        s.StartGame(2, state => LaidPhase(state, C(1006, 5, 4), C(1007, 9), C(1008, 10)));

        // The player has to draw before hitting. The 9 (1007) is refused by the set of 5s, so the
        // first group ends with four cards and 1007 stays in the hand.
        s.Do("click Stock", "drag Id=1006, Player 0 goal 1", "drag Id=1007, Player 0 goal 1");

        Assert.Equal(4, s.Local.FirstGroup.Count);
        Assert.Contains(s.Local.HandCards, c => c.Id == 1007);
        Assert.Contains("Card Id=1006 5", s.Show());
    }

    [Fact]
    public void DiscardingAValueCardEndsTheTurnAndOtherCardsAreRefused()
    {
        var s = new PlayerSession();
        s.StartGame(2, state => state.GetPlayerState(0).HandCards = new List<Card> { C(1000, 0, 5), C(1001, 8) });

        // Card 1000 is refused at the discard pile. After the stock draw the hand holds 3 cards
        // and the turn is not ended.
        s.Do("click Stock", "drag Id=1000, Discard");
        Assert.Equal(3, s.Local.HandCards.Count);
        Assert.False(s.State.cardDisposed);

        // The 8 is taken: it tops the pile, the hand drops to 2 and cardDisposed marks the turn as
        // done.
        s.Do("drag Id=1001, Discard");
        Assert.Equal(1001, s.State.discardPile.Peek().Id);
        Assert.Equal(2, s.Local.HandCards.Count);
        Assert.True(s.State.cardDisposed);
    }

    [Fact]
    public void ASkipCardMakesThatComputerPlayerLoseItsTurnWhileTheOthersPlay()
    {
        var s = new PlayerSession();
        s.StartGame(3, state => state.GetPlayerState(0).HandCards = new List<Card> { C(1000, -1, 5), C(1001, 8) });

        // Dropping the skip card on another player's area, not on the discard pile, makes it that
        // player's ActionCard.
        s.Do("click Stock", "drag Id=1000, Player 1");
        Assert.Equal(1000, s.State.GetPlayerState(1).ActionCard.Id);

        // the skipped player draws nothing, the next one plays its turn
        WaitForTurn(s, 2);
        Assert.Null(s.State.GetPlayerState(1).ActionCard);
        // Player 1 still holds 10 cards, so the skip cost it the draw.
        Assert.Equal(10, s.State.GetPlayerState(1).HandCards.Count);

        WaitForTurn(s, 0);
        PlayerState other = s.State.GetPlayerState(2);
        // Player 2 played a whole turn, drawing one card and discarding one. Its cards across hand
        // and groups still add up to 10.
        Assert.Equal(10, other.HandCards.Count + other.FirstGroup.Count + other.SecondGroup.Count);
    }

    // player 0 has laid phase 1, two sets of three, and holds the given cards
    private static void LaidPhase(GameState state, params Card[] hand)
    {
        // The laid groups use ids 1000 to 1005, so the cards passed in start at 1006.
        PlayerState me = state.GetPlayerState(0);
        me.FirstGroup.AddRange(new[] { C(1000, 5), C(1001, 5, 2), C(1002, 5, 3) });
        me.SecondGroup.AddRange(new[] { C(1003, 7), C(1004, 7, 2), C(1005, 7, 3) });
        me.PhaseCompleted = true;
        me.HandCards = hand.ToList();
    }

    private static void WaitForTurn(PlayerSession s, int player)
    {
        // Moves simulated time on by 0.2 at a time, at most 100 times, until the player is on
        // turn. It asserts nothing, so a turn that never comes shows up in the caller's next
        // asserts.
        for (int i = 0; i < 100 && s.State.currentPlayerIndex != player; i++)
        {
            s.Do("wait 0.2");
        }
    }

    [Fact]
    public void UndoTakesBackTheLastMove()
    {
        var s = new PlayerSession();
        s.StartGame(2);
        List<Card> hand = s.Local.HandCards.ToList();

        // Undo restores the hand and clears cardDrawn. The stock is shown pulsating again because
        // a draw is possible once more.
        s.Do("click Stock", "click Undo");

        Assert.Equal(hand, s.Local.HandCards);
        Assert.False(s.State.cardDrawn);
        Assert.Contains("Stock (pulsating)", s.Show());
    }

    [Fact]
    public void TheRewardedVideoGivesAJoker()
    {
        var s = new PlayerSession();
        s.StartGame(2);

        // Clicking Joker first opens the advertising dialog. The joker arrives only after OK.
        Assert.Contains("Dialog text: After the advertising video", s.Do("click Joker", "show"));
        s.Do("click OK");

        Assert.Equal(11, s.Local.HandCards.Count);
        Assert.True(s.Local.HandCards.Last().IsWildCard);
        // After the reward the Joker button is gone from the screen.
        Assert.DoesNotContain("Joker [", s.Show());
    }

    [Fact]
    public void ThePhaseWinnerEndsTheRoundAndTheNextRoundMovesThemOn()
    {
        var s = new PlayerSession();
        s.StartGame(2, state =>
        {
            // Player 0 has laid its phase, has already drawn, and holds one card, so discarding it
            // empties the hand.
            LaidPhase(state, C(1006, 2));
            state.cardDrawn = true;
            state.GetPlayerState(1).HandCards = new List<Card> { C(1007, 11), C(1008, 0, 5), C(1009, 3) };
        });

        // Discarding the last card after the phase is laid makes player 0 the phase winner and
        // opens the dialog.
        Assert.Contains("Dialog text: You won the phase!", s.Do("drag Id=1006, Discard", "show"));
        string summary = s.Do("click OK", "show");
        Assert.Contains("== GameSummary ==", summary);
        // Player 0 finished with an empty hand, so its row shows 0 points for the round and 0 in
        // total. Player 1 is charged for the three cards it still holds.
        Assert.Contains(": Phase 1 | 0 | 0", summary);
        Assert.Contains("Mara: Phase 1 | 35 | 35", summary);

        // Continue starts the next round. Waiting 1 lets it deal.
        s.Do("click Continue", "wait 1");
        // Phase numbers count from 0, so player 0 is now at 1, shown as "Phase 2". Player 1 did
        // not complete its phase and stays at 0.
        Assert.Equal(1, s.Local.currentPhaseNumber);
        Assert.Equal(0, s.State.GetPlayerState(1).currentPhaseNumber);
        Assert.Equal(10, s.Local.HandCards.Count);
        Assert.Contains("Player 0 phase: Phase 2", s.Show());
    }

    [Fact]
    public void WinningTheLastPhaseWinsTheGame()
    {
        var s = new PlayerSession();
        s.StartGame(2, state =>
        {
            PlayerState me = state.GetPlayerState(0);
            me.currentPhaseNumber = 9;
            // Index 9 is the tenth and last phase, so completing it ends the game rather than the
            // round.
            me.CurrentPhase = state.Phases[9];
            me.FirstGroup.AddRange(new[] { C(1000, 5), C(1001, 5, 2), C(1002, 5, 3), C(1003, 5, 4), C(1004, 5) });
            me.SecondGroup.AddRange(new[] { C(1005, 7), C(1006, 7, 2), C(1007, 7, 3) });
            me.PhaseCompleted = true;
            me.HandCards = new List<Card> { C(1008, 2) };
            state.cardDrawn = true;
        });

        Assert.Contains("You won the game!", s.Do("drag Id=1008, Discard", "show"));
        // Winning the game makes the games_won counter read 1.
        Assert.Equal(1, PlayerPrefs.GetInt("games_won"));

        string menu = s.Do("click OK", "click Continue", "show");
        Assert.Contains("== MainMenu ==", menu);
        // After the game is won, the main menu offers no Resume.
        Assert.DoesNotContain("Resume", menu);
    }

    [Fact]
    public void AnExitedGameIsSavedAndResumedAfterARestart()
    {
        var s = new PlayerSession();
        s.StartGame(2);
        // Escape opens a leave dialog, and Cancel keeps the game running.
        s.Do("click Stock", "key Escape", "click Cancel");
        Assert.Contains("== Game ==", s.Show());

        // Leaving through Menu and OK writes gamestate.dat to the data directory and makes Resume
        // appear in the main menu.
        s.Do("click Menu", "click OK");
        Assert.Contains("Resume [Resume Game]", s.Show());
        Assert.True(File.Exists(Path.Combine(s.DataDir, "gamestate.dat")));
        List<int> hand = s.Local.HandCards.Select(c => c.Id).ToList();

        var resumed = new PlayerSession(s.DataDir);
        // The restarted session restores the same hand in the same order and still knows the card
        // was drawn.
        resumed.Do("click Resume", "wait 1");
        Assert.Equal(hand, resumed.Local.HandCards.Select(c => c.Id));
        Assert.True(resumed.State.cardDrawn);
    }

    [Fact]
    public void StatisticsShowTheGamesAndTheWorldRank()
    {
        // Port 0 lets the OS pick a free loopback port. It is released right away and used only to
        // build the server's URL.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        listener.Stop();
        var server = new RankingsServer(url);
        server.Start();
        try
        {
            // Posts one entry for another client before the game runs. World rank 2 then means
            // that entry is placed ahead of the local player.
            new WebClient().UploadString(url, "cid=other&score=5");
            // The variable sends the game's ranking requests to this server, and the finally block
            // clears it for other tests.
            Environment.SetEnvironmentVariable("PHASE10_RANKINGS_URL", url);
            var s = new PlayerSession();
            s.StartGame(2);
            s.Do("click Menu", "click OK", "click Statistics");

            string screen = s.Show();
            // The rank arrives asynchronously, so this polls up to 100 times, sleeping 50 ms and
            // moving game time on by 0.1 each round.
            for (int i = 0; i < 100 && !screen.Contains("World rank: 2"); i++)
            {
                System.Threading.Thread.Sleep(50);
                screen = s.Do("wait 0.1", "show");
            }

            Assert.Contains("Games started: 1", screen);
            Assert.Contains("Games won: 0", screen);
            Assert.Contains("World rank: 2", screen);
            Assert.Contains("== MainMenu ==", s.Do("key Escape", "show"));
        }
        finally
        {
            server.Stop();
            Environment.SetEnvironmentVariable("PHASE10_RANKINGS_URL", null);
        }
    }

    [Fact]
    public void RandomPhasesAreTenDistinctPhases()
    {
        var s = new PlayerSession();
        s.Do("click New game", "toggle Random phases on", "click Play");

        Assert.Equal(1, PlayerPrefs.GetInt("random_phases"));
        Assert.Equal(10, s.State.Phases.Count);
        // Counts the phases that equal no other phase in the list. All 10 must count, so none
        // repeats.
        Assert.Equal(10, s.State.Phases.Count(p => s.State.Phases.Count(o => o.Equals(p)) == 1));
    }

    [Fact]
    public void TextsAreInTheSystemLanguage()
    {
        // The second argument sets the system language, and the bracket in "New game [Neues
        // Spiel]" holds the text shown on the button.
        var s = new PlayerSession(null, "de_DE.UTF-8");
        Assert.Contains("New game [Neues Spiel]", s.Show());

        s.StartGame(2);
        Assert.Contains("Player 0 goal 1 label: Drillinge", s.Show());

        var french = new PlayerSession(null, "fr_FR.UTF-8");
        french.StartGame(2);
        // The French session shows the Undo button text as "Undo".
        Assert.Contains("Undo [Undo]", french.Show());
    }

    [Fact]
    public void TheTutorialShowsOnTheFirstGameOnly()
    {
        var s = new PlayerSession();
        Assert.Contains("Tutorial", s.Do("click New game", "click Play", "show"));

        // A later session on the same data directory plays without the tutorial, so the first
        // game's showing is remembered.
        var later = new PlayerSession(s.DataDir);
        Assert.DoesNotContain("Tutorial", later.Do("click New game", "click Play", "show"));
    }
}
