/*
 * Plays rounds of RareCoins and UpnDown through the Rounds helpers and checks the music, coin
 * counts, cash and final scores. xUnit creates a new instance for each test and disposes it
 * afterwards, so Dispose makes GameDriver forget earlier games after every test. UpnDown is played
 * with trial mode off, restored in finally.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace AvatarCashDash.Tests
{
    public class OtherGamesTests : IDisposable
    {
        public void Dispose()
        {
            GameDriver.ForgetEarlierGames();
        }

        [Fact]
        public void RareCoinsPlaysWithItsOwnRulesCardToTheResults()
        {
            using (GameDriver d = Rounds.NewGame())
            {
                // The rules card for this round must describe the rare coins before A starts the
                // game with the in-game music playing.
                ScoringExplainScreen card = Rounds.Start(d, 1);
                Assert.Contains("Gold coins will appear randomly in the park.", MenuDriving.Field<string>(card, "scoringText"));
                d.Press(PadButton.A);
                d.WaitFor<RareCoins>();
                Assert.Same(d.Screens.InGameMusic, MediaPlayer.Queue.ActiveSong);
                d.Advance(5.5, 0.5);
                // After advancing by 5.5 the park holds five coins; the clock is then run out to
                // the results.
                Assert.Equal(5, d.Screens.Coins.Count);
                Rounds.RunOutTheClock<RareCoins>(d, 45, 15, 0.5);
            }
        }

        [Fact]
        public void ACollectedRareCoinIsWorthAHundredAndAnotherAppears()
        {
            using (GameDriver d = Rounds.NewGame())
            {
                // With the AI off, only the player can collect the coin.
                d.Screens.GameSettings.AIActive = false;
                AvatarDude dude = Rounds.Play<RareCoins>(d, 1);
                CoinStats coin = d.Screens.Coins[0];
                // The coin keeps its height but moves onto the player's X and Z, so a single
                // update with zero elapsed time collects it: cash becomes 100 and five coins drop
                // to four.
                coin.Position = new Vector3(dude.Position.X, coin.Position.Y, dude.Position.Z);
                d.Screens.Update(new GameTime());
                Assert.Equal(100, dude.Cash);
                Assert.Equal(4, d.Screens.Coins.Count);
                // The next update brings the count back to five with a new coin, not the collected
                // one.
                d.Screens.Update(new GameTime());
                Assert.Equal(5, d.Screens.Coins.Count);
                Assert.DoesNotContain(coin, d.Screens.Coins);
            }
        }

        [Fact]
        public void UpnDownPlaysToTheResultsWithAPlayerBelowZero()
        {
            Guide.IsTrialMode = false;
            try
            {
                using (GameDriver d = Rounds.NewGame())
                {
                    AvatarDude dude = Rounds.Play<UpnDown>(d, 2);
                    Assert.Same(d.Screens.InGameMusic, MediaPlayer.Queue.ActiveSong);
                    // The coin DropOn places on the player leaves RCoins and costs 100, so cash
                    // ends at -100.
                    Assert.DoesNotContain(Rounds.DropOn(d, d.Screens.RCoins, dude), d.Screens.RCoins);
                    Assert.Equal(-100, dude.Cash);

                    // With the regular coins cleared the round reaches the win screen, and the
                    // stored score for Player One keeps the negative total.
                    d.Screens.Coins.Clear();
                    d.WaitFor<WinScreen>();
                    d.Advance(4, 0.25);
                    d.Step(3);
                    Assert.Equal(-100, d.Screens.PlayerScores.GetScore("Player One").Score);
                }
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }
    }
}
