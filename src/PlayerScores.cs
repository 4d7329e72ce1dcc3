/*
 * Keeps a running tally of scores and place finishes per player name. AddScore merges a result
 * into the existing entry with the same name or appends a new entry, so entries added only through
 * it stay one per name; ScoreExists and GetScore look entries up by exact, case-sensitive name.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarCashDash
{
    public class PlayerScores
    {
        public List<PlayerScore> Scores = new List<PlayerScore>();

        public bool ScoreExists(string gamer)
        {
            foreach (PlayerScore score in Scores)
            {
                if (score.Player == gamer)
                {
                    return true;
                }
            }
            return false;
        }

        public void AddScore(PlayerScore newScore)
        {
            foreach (PlayerScore score in Scores)
            {
                if (score.Player == newScore.Player)
                {
                    // A repeat name adds to every total but keeps the stored PlayerType.
                    score.Score += newScore.Score;
                    score.FirstPlaces += newScore.FirstPlaces;
                    score.SecondPlaces += newScore.SecondPlaces;
                    score.ThirdPlaces += newScore.ThirdPlaces;
                    score.FourthPlaces += newScore.FourthPlaces;
                    return;
                }
            }

            // A new entry is built rather than storing newScore, so later changes to the caller's
            // object do not alter the tally.
            PlayerScore addScore = new PlayerScore();
            addScore.Player = newScore.Player;
            addScore.PlayerType = newScore.PlayerType;
            addScore.Score = newScore.Score;
            addScore.FirstPlaces += newScore.FirstPlaces;
            addScore.SecondPlaces += newScore.SecondPlaces;
            addScore.ThirdPlaces += newScore.ThirdPlaces;
            addScore.FourthPlaces += newScore.FourthPlaces;

            Scores.Add(addScore);
        }

        public PlayerScore GetScore(string gamer)
        {
            foreach (PlayerScore score in Scores)
            {
                // Returns the stored object itself, so changing it changes the tally; null when
                // the name is absent.
                if (score.Player == gamer) return score;
            }
            return null;
        }

    }
    public class PlayerScore : IComparable<PlayerScore>
    {
        public enum PlayerTypes
        {
            Player,
            AI
        }


        public PlayerScore(string player, PlayerTypes playerType, int score)
        {
            Player = player;
            PlayerType = playerType;
            Score = score;
        }
        public PlayerScore()
        {
        }

        public PlayerTypes PlayerType;
        public string Player = "";
        public int Score = 0;
        public int FirstPlaces = 0;
        public int SecondPlaces = 0;
        public int ThirdPlaces = 0;
        public int FourthPlaces = 0;
        public int CurrentPlace = 0;


        /// <summary>
        /// Compares the other score to this one, reversing the usual order so a sort puts the
        /// highest score first; a null argument throws.
        /// </summary>
        public int CompareTo(PlayerScore playerScore)
        {
            return playerScore.Score.CompareTo(this.Score);
        }
    }
}
