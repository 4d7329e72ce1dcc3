using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace AvatarCashDash.Tests
{
    /// <summary>
    /// Takes a new game from the splash screen through the picker and the lobby into a round.
    /// </summary>
    static class Rounds
    {
        /// <summary>
        /// A new game with nobody signed in. A variable time step runs one update per frame, so slow
        /// software-rendered frames do not pile up catch-up updates.
        /// </summary>
        public static GameDriver NewGame(int morePads = 0)
        {
            // This runs before the game is built, so its screens start with no profiles or
            // handlers left by an earlier test.
            GameDriver.ForgetEarlierGames();
            GameDriver driver = new GameDriver(morePads);
            driver.Game.IsFixedTimeStep = false;
            return driver;
        }

        /// <summary>
        /// Picker items: 0 Gold Rush, 1 Rare Coins, 2 Up'n'down.
        /// </summary>
        public static LoginScreen Lobby(GameDriver d, int pickerItem)
        {
            // Only a game that has just started shows the splash screen; a later call, after B has
            // left the lobby, begins at the main menu.
            if (d.Screens.GetScreens().Any(s => s is SplashScreen))
            {
                d.WaitFor<SplashScreen>();
                d.Press(PadButton.Start);
            }
            d.WaitFor<MenuScreen>();
            // A on the main menu reaches the picker, where each DPadDown moves one item down
            // before the second A picks it.
            d.Press(PadButton.A);
            for (int i = 0; i < pickerItem; i++)
                d.Press(PadButton.DPadDown);
            d.Press(PadButton.A);
            return d.WaitFor<LoginScreen>();
        }

        /// <summary>
        /// Signs pad one in, readies it and starts; returns the rules card.
        /// </summary>
        public static ScoringExplainScreen Start(GameDriver d, int pickerItem)
        {
            Lobby(d, pickerItem);
            d.Press(PadButton.A);
            d.Press(PadButton.A);
            d.Press(PadButton.Start);
            return d.WaitFor<ScoringExplainScreen>();
        }

        /// <summary>
        /// Accepts the rules card and runs the countdown; returns pad one's avatar.
        /// </summary>
        public static AvatarDude Play<T>(GameDriver d, int pickerItem) where T : GameScreen
        {
            Start(d, pickerItem);
            d.Press(PadButton.A);
            d.WaitFor<T>();
            // Eleven half-second steps take the game past the countdown; the avatar is found in
            // the Tag of pad one's profile.
            d.Advance(5.5, 0.5);
            return (AvatarDude)Gamer.SignedInGamers[PlayerIndex.One].Tag;
        }

        /// <summary>
        /// Runs the round for stillOn seconds, checks it is still on, runs it off seconds more and
        /// checks the results came up with a computer player who collected.
        /// </summary>
        public static void RunOutTheClock<T>(GameDriver d, double stillOn, double off, double step) where T : GameScreen
        {
            d.Advance(stillOn, step);
            Assert.IsType<T>(d.Screens.GetScreens().Last());
            d.Advance(off, step);
            d.WaitFor<WinScreen>();
            Assert.Contains(d.Screens.PlayerScores.Scores, s => s.PlayerType == PlayerScore.PlayerTypes.AI && s.Score > 0);
        }

        /// <summary>
        /// Puts a coin where the avatar stands and runs one update.
        /// </summary>
        public static CoinStats DropOn(GameDriver d, List<CoinStats> coins, AvatarDude dude)
        {
            // Only X and Z come from the avatar, so the coin lies where it stands and the next
            // update can find it there.
            CoinStats coin = new CoinStats { Position = new Vector3(dude.Position.X, 0.480319440f, dude.Position.Z) };
            coins.Add(coin);
            // One tenth of a second of screen time is a single update, which the tests expect to
            // be enough for the pickup.
            d.Advance(0.1);
            return coin;
        }
    }

    public class GoldRushTests : IDisposable
    {
        public void Dispose()
        {
            // xUnit builds a new instance for each test and disposes it afterwards, even on
            // failure, so no profile signed in here reaches the next test.
            GameDriver.ForgetEarlierGames();
        }

        [Fact]
        public void LobbySignsInReadiesAsksAndStartsWithTheReadyPlayersAndComputerPlayers()
        {
            using (GameDriver d = Rounds.NewGame(1))
            {
                LoginScreen left = Rounds.Lobby(d, 0);
                // B leaves this first lobby for the main menu; the screen kept in left is checked
                // later.
                d.Press(PadButton.B);
                LoginScreen lobby = Rounds.Lobby(d, 0);
                d.Press(PadButton.A);
                Assert.Equal("Player One", Gamer.SignedInGamers[PlayerIndex.One].Gamertag);
                // The sign-in at the second lobby adds a card there only; the lobby that was left
                // gains none.
                Assert.Empty(MenuDriving.Field<List<AvatarCard>>(left, "AvatarCards"));
                Assert.Single(MenuDriving.Field<List<AvatarCard>>(lobby, "AvatarCards"));
                Assert.False(lobby.IsReady("Player One"));
                d.Press(PadButton.A);
                Assert.True(lobby.IsReady("Player One"));
                // After X and Start, pad one is no longer ready, and no round has begun, since the
                // lobby is still on top.
                d.Press(PadButton.X);
                d.Press(PadButton.Start);
                Assert.False(lobby.IsReady("Player One"));
                Assert.Same(lobby, d.Screens.GetScreens().Last());

                d.Press(PadButton.A);
                // A on the second pad signs Player Two in without readying it; Start then brings a
                // message box, where B returns to the lobby and A goes on.
                d.Press(PadButton.A, d.MorePads[0]);
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.Two]);
                d.Press(PadButton.Start);
                d.WaitFor<MessageBoxScreen>();
                d.Press(PadButton.B);
                d.WaitFor<LoginScreen>();
                d.Press(PadButton.Start);
                d.WaitFor<MessageBoxScreen>();
                d.Press(PadButton.A);
                d.WaitFor<ScoringExplainScreen>();
                d.Press(PadButton.A);
                d.WaitFor<GoldRush>();
                d.Advance(5.5, 0.5);
                // With the coins cleared, the round gives way to the results.
                d.Screens.Coins.Clear();
                d.WaitFor<WinScreen>();
                // Only the ready player takes part: Player Two, signed in but not ready, is left
                // out, and three computer players make up four.
                Assert.Equal(new[] { "Player One" }, d.Screens.PlayerScores.Scores.Where(s => s.PlayerType == PlayerScore.PlayerTypes.Player).Select(s => s.Player));
                Assert.Equal(3, d.Screens.PlayerScores.Scores.Count(s => s.PlayerType == PlayerScore.PlayerTypes.AI));
            }
        }

        [Fact]
        public void TheRulesCardHoldsTheRoundUntilAIsPressed()
        {
            using (GameDriver d = Rounds.NewGame())
            {
                Rounds.Start(d, 0);
                AvatarDude dude = (AvatarDude)Gamer.SignedInGamers[PlayerIndex.One].Tag;
                Vector3 start = dude.Position;
                int coins = d.Screens.Coins.Count;
                // The stick stays held right throughout: fifteen one-second steps on the rules
                // card move nothing, and after A the same stick moves the avatar.
                d.Pad.Set(PadAxis.LeftX, 1);
                d.Advance(15, 1);
                Assert.Equal(start, dude.Position);
                Assert.Equal(coins, d.Screens.Coins.Count);
                Assert.IsType<ScoringExplainScreen>(d.Screens.GetScreens().Last());

                d.Press(PadButton.A);
                d.WaitFor<GoldRush>();
                Assert.True(d.Screens.ScoringExplained);
                d.Advance(6, 0.5);
                Assert.True(dude.Position.X > start.X);
            }
        }

        [Fact]
        public void GoldRushRoundRunsToTheResults()
        {
            using (GameDriver d = Rounds.NewGame())
            {
                Rounds.Start(d, 0);
                d.Press(PadButton.A);
                d.WaitFor<GoldRush>();
                Assert.Same(d.Screens.InGameMusic, MediaPlayer.Queue.ActiveSong);
                AvatarDude dude = (AvatarDude)Gamer.SignedInGamers[PlayerIndex.One].Tag;
                Vector3 start = dude.Position;
                d.Pad.Set(PadAxis.LeftX, 1);
                // Two seconds into the countdown the avatar has not moved; three more seconds and
                // three real frames end it, and the stick is released before the check.
                d.Advance(2, 0.5);
                Assert.Equal(start, dude.Position);
                d.Advance(3, 0.5);
                d.Step(3);
                d.Pad.Set(PadAxis.LeftX, 0);
                Assert.True(dude.Position.X > start.X);

                // Fifty-four more one-second steps leave the round running; six more end it.
                Rounds.RunOutTheClock<GoldRush>(d, 54, 6, 1);
            }
        }

        [Fact]
        public void PickingUpACoinAddsAHundredAndTakesTheCoin()
        {
            using (GameDriver d = Rounds.NewGame())
            {
                AvatarDude dude = Rounds.Play<GoldRush>(d, 0);
                int cash = dude.Cash;
                // DropOn runs one update, after which the coin must be gone from the list and the
                // cash up by exactly one hundred.
                Assert.DoesNotContain(Rounds.DropOn(d, d.Screens.Coins, dude), d.Screens.Coins);
                Assert.Equal(cash + 100, dude.Cash);
            }
        }

        [Fact]
        public void AnIdleThatEndsIsFollowedByOneNewIdleOnly()
        {
            using (GameDriver d = Rounds.NewGame())
            {
                AvatarDude dude = Rounds.Play<GoldRush>(d, 0);
                // Six seconds with the stick untouched keep the avatar idling; EndOfAnimation must
                // still be false at the end.
                d.Advance(6, 0.5);
                Assert.False(dude.EndOfAnimation);
            }
        }

        [Fact]
        public void PauseStopsTheRoundResumesAndQuitsToTheMainMenu()
        {
            using (GameDriver d = Rounds.NewGame())
            {
                Rounds.Play<GoldRush>(d, 0);
                d.Press(PadButton.Start);
                d.WaitFor<PauseMenuScreen>();
                // Pausing brings back the theme music, and ten seconds of screen time at the pause
                // menu take no coins.
                Assert.Same(d.Screens.ThemeMusic, MediaPlayer.Queue.ActiveSong);
                int coins = d.Screens.Coins.Count;
                d.Advance(10, 1);
                Assert.Equal(coins, d.Screens.Coins.Count);
                // X on the pause menu makes the manager's RunningDude play its faint animation; A
                // then resumes with the round music.
                d.Press(PadButton.X);
                Assert.Equal(AnimationType.Faint, d.Screens.RunningDude.CurrentType);

                d.Press(PadButton.A);
                d.WaitFor<GoldRush>();
                Assert.Same(d.Screens.InGameMusic, MediaPlayer.Queue.ActiveSong);
                // Back opens the pause menu too, and B closes it; the last pause picks the second
                // entry and confirms its message box with A.
                d.Press(PadButton.Back);
                d.WaitFor<PauseMenuScreen>();
                d.Press(PadButton.B);
                d.WaitFor<GoldRush>();

                d.Press(PadButton.Start);
                d.WaitFor<PauseMenuScreen>();
                d.Press(PadButton.DPadDown);
                d.Press(PadButton.A);
                d.WaitFor<MessageBoxScreen>();
                d.Press(PadButton.A);
                d.WaitFor<MenuScreen>();
            }
        }

        [Fact]
        public void ResultsReturnToTheMainMenu()
        {
            using (GameDriver d = Rounds.NewGame())
            {
                Rounds.Play<GoldRush>(d, 0);
                d.Screens.Coins.Clear();
                d.WaitFor<WinScreen>();
                // Four seconds pass on the results before A takes the game back to the main menu
                // and its theme music.
                d.Advance(4, 0.25);
                d.Press(PadButton.A);
                d.WaitFor<MenuScreen>();
                Assert.Same(d.Screens.ThemeMusic, MediaPlayer.Queue.ActiveSong);
            }
        }

        static AvatarDude Dude(string tag, int cash)
        {
            AvatarDude dude = new AvatarDude(tag, Vector3.Zero, AvatarDescription.CreateRandom(), true);
            for (int i = 0; i < dude.IdleAnimations.Length; i++)
                dude.IdleAnimations[i] = new AvatarAnimation((AvatarAnimationPreset)i);
            dude.Cash = cash;
            return dude;
        }

        /// <summary>
        /// Shows the results of a round with these computer players' cash, A to D.
        /// </summary>
        internal static WinScreen Results(GameDriver d, params int[] cash)
        {
            // Players are named A to D in the order their cash is given; a fifth value would make
            // Substring throw.
            WinScreen win = new WinScreen(cash.Select((c, i) => Dude("ABCD".Substring(i, 1), c)).ToList(), new List<string>());
            d.Screens.AddScreen(win, null);
            // One update lets the results screen add this round's places and cash to the manager's
            // scores.
            d.Advance(0.1);
            return win;
        }

        [Fact]
        public void EqualCashSharesAPlaceAndTheNextLowerTakesTheNextAndRoundsAddUp()
        {
            using (GameDriver d = Rounds.NewGame())
            {
                // Worked ranking: A with 500 is first, B and C with 300 share second, and D with
                // 100 is third, not fourth.
                Results(d, 500, 300, 300, 100);
                Assert.Equal(new[] { "1000", "0100", "0100", "0010" },
                             d.Screens.PlayerScores.Scores.OrderBy(s => s.Player).Select(s => "" + s.FirstPlaces + s.SecondPlaces + s.ThirdPlaces + s.FourthPlaces));
                // In the second round C alone is first and A, B and D tie for second, so A (500 +
                // 0) and C (300 + 200) both total 500, each with one first and one second place.
                Results(d, 0, 0, 200, 0);
                PlayerScore a = d.Screens.PlayerScores.GetScore("A"), c = d.Screens.PlayerScores.GetScore("C");
                Assert.Equal(new[] { 500, 1, 1 }, new[] { a.Score, a.FirstPlaces, a.SecondPlaces });
                Assert.Equal(new[] { 500, 1, 1 }, new[] { c.Score, c.FirstPlaces, c.SecondPlaces });
            }
        }
    }
}
