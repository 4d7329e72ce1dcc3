/*
 * Defines a score record with a text encoding and a packet encoding, and the three score lists the
 * network component works with: scores entered on this console, scores from the latest remote
 * exchange, and the merged table that is sent and reported. Adding and merging replace a gamer's
 * entry only with a strictly higher score, then sort by Score from high to low and trim to 250
 * entries. Both kept lists are saved as one encoded record per line in two files in the title's
 * storage container, each ending with a blank line that Load treats as the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;

namespace AvatarCashDash
{
    public class Highscore : IComparable<Highscore>
    {
        private string HostType = "";
        public DateTime When;
        public string Gamer;
        public long Score;
        public string Message;

        /// <summary>
        /// Set by BuildHighScore; not part of either encoding, so decoded or received scores have
        /// it false.
        /// </summary>
        public bool IsLocal;

        public string ScoreType;

        /// <summary>
        /// Produces ticks;gamer;score;message;type, e.g. Gamer Ann, Score 3500, Message gg,
        /// ScoreType Cash gives T;Ann;3500;gg;Cash, with T the tick count. Non-ASCII characters are
        /// dropped, and semicolons are removed from Message only; a null Message becomes an empty
        /// field.
        /// </summary>
        public string Encode()
        {
            string encoded = String.Format("{0};{1};{2};{3};{4}", this.When.Ticks, Gamer, Score, Message == null ? null : Message.Replace(";", ""), ScoreType);

            // remove all characters unsupported by the Xbox font renderer
            encoded = Regex.Replace(encoded, @"[^\u0000-\u007F]", "");

            return encoded;
        }

        public bool Decode(string str)
        {
            try
            {
                if (str == null)
                    return false;

                // Same ASCII filter as Encode, so an encoded record decodes to the same values.
                str = Regex.Replace(str, @"[^\u0000-\u007F]", "");

                string[] fields = str.Split(';');

                // Exactly five fields are required; an empty line fails here and leaves every
                // field at its previous value.
                if (fields.Length != 5)
                    return false;

                When = new DateTime(Int64.Parse(fields[0]));
                Gamer = fields[1];
                Score = Int64.Parse(fields[2]);
                Message = fields[3];
                ScoreType = fields[4];

                return true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("{2} - {0}:{1}", HostType, e.Message, DateTime.Now));
                return false;
            }
        }

        /// <summary>
        /// Cuts Gamer and Message to 32 characters in place, then writes ticks, gamer, score,
        /// message and type; Read must consume them in the same order. Any exception, such as a
        /// null Message, is logged and returns false.
        /// </summary>
        public bool Write(PacketWriter wr)
        {
            try
            {
                //cap off the gamertag length at 32 chars
                if (Gamer.Length > 32)
                    Gamer = Gamer.Substring(0, 32);

                if (Message.Length > 32)
                    Message = Message.Substring(0, 32);

                wr.Write(When.Ticks);
                wr.Write(Gamer);
                wr.Write(Score);
                wr.Write(Message);

                wr.Write(ScoreType);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", HostType, e.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirrors Write; a short or malformed packet makes a read throw, which returns false with
        /// the fields read so far already assigned.
        /// </summary>
        public bool Read(PacketReader rd)
        {
            try
            {
                When = new DateTime(rd.ReadInt64());
                Gamer = rd.ReadString();
                Score = rd.ReadInt64();
                Message = rd.ReadString();

                ScoreType = rd.ReadString();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", HostType, e.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Puts higher scores first; equal scores order by gamer name in reverse, and this record
        /// comes before a null one. ScoreSort does not use this.
        /// </summary>
        public int CompareTo(Highscore other)
        {
            if (other == null)
            {
                return -1;
            }

            if (other.Score > Score)
                return 1;

            if (other.Score < Score)
                return -1;

            return other.Gamer.CompareTo(Gamer);
        }
    }

    #region HighscoreLists

    public class HighscoreLists
    {
        /// <summary>
        /// Cap on entries kept in the local and merged lists after sorting.
        /// </summary>
        static int MAXSCORES = 250;

        /// <summary>
        /// Scores decoded from the latest received packet; replaced on each exchange.
        /// </summary>
        public List<Highscore> ReceivedScores = new List<Highscore>();
        /// <summary>
        /// Merged table of local and received scores; this is what is sent, saved to the remote
        /// file and reported as the top score.
        /// </summary>
        public List<Highscore> AggregatedScores = new List<Highscore>();
        public List<Highscore> LocalScores = new List<Highscore>();

        public enum SortOrder { Descending, Ascending };

        /// <summary>
        /// Replaces all three lists with empty ones; Load appends, so call this before reloading.
        /// </summary>
        public void ResetScores()
        {
            ReceivedScores = new List<Highscore>();
            AggregatedScores = new List<Highscore>();
            LocalScores = new List<Highscore>();
        }

        /// <summary>
        /// Expects wins,losses, e.g. 3,1 gives 75, truncated toward zero. Null or a string without
        /// exactly two parts gives 0, and non-numeric parts make float.Parse throw.
        /// </summary>
        public int CalculatePercent(string stats)
        {
            if (stats != null)
            {
                string[] data = stats.Split(',');

                if (data.Length != 2)
                {
                    return 0;
                }

                float wins = float.Parse(data[0]);
                float loss = float.Parse(data[1]);
                float total = wins + loss;

                return (int)((wins / total) * 100);
            }

            return 0;
        }

        /// <summary>
        /// Applies the same rule to both lists: a gamer's existing entry is replaced only by a
        /// strictly higher score, and a new gamer is appended. Both lists are then sorted and
        /// trimmed, and the same object ends up in both.
        /// </summary>
        public void AddScore(Highscore newHighscore)
        {


            //use to update local stats

            #region LOCALSCORE UPDATE

            bool matchFound = false;

            for(int i = 0;i < LocalScores.Count;i++)
            {
                if(LocalScores[i].Gamer == newHighscore.Gamer)
                {
                    matchFound = true;
                    if (newHighscore.Score > LocalScores[i].Score)
                    {
                        LocalScores[i] = newHighscore;
                        break;
                    }
                    
                    break;
                }
            }

            if (!matchFound)
            {
                LocalScores.Add(newHighscore);
            }

            #endregion

            #region AGGREGATESCORE UPDATE

            matchFound = false;

            for (int i = 0; i < AggregatedScores.Count; i++)
            {
                if (AggregatedScores[i].Gamer == newHighscore.Gamer)
                {
                    matchFound = true;
                    if (newHighscore.Score > AggregatedScores[i].Score)
                    {
                        AggregatedScores[i] = newHighscore;
                        break;
                    }

                    break;
                }
            }

            if (!matchFound)
            {
                AggregatedScores.Add(newHighscore);
            }

            #endregion

            //sort highscore list
            SortLocalScores();
            SortAggregatedScores();
        }

        /// <summary>
        /// Net worth score, e.g. cash 5000, debt 1200, junkbonds 300 gives 3500, and it can be
        /// negative. The score is marked local and stamped with the current time.
        /// </summary>
        public Highscore BuildHighScore(string gamer, int cash, int debt,int junkbonds, string message, string scoretype)
        {
            Highscore tempScore = new Highscore();
            tempScore.Gamer = gamer;
            tempScore.IsLocal = true;
            tempScore.Score = cash - debt - junkbonds;
            tempScore.Message = message;
            tempScore.ScoreType = scoretype;
            tempScore.When = DateTime.Now;

            return tempScore;
        }

        /// <summary>
        /// Each record is followed by a newline, so the result ends with one and is empty for an
        /// empty list.
        /// </summary>
        public string GetLocalScoreAsString()
        {
            string groups = "";

            foreach (Highscore score in LocalScores)
            {
                groups = groups + score.Encode() + "\n";

            }

            return groups;
        }

        public string GetAggregateScoreAsString()
        {
            string groups = "";

            foreach (Highscore score in AggregatedScores)
            {
                groups = groups + score.Encode() + "\n";

            }

            return groups;
        }

        /// <summary>
        /// Merges ReceivedScores into AggregatedScores by gamer name, keeping the higher score.
        /// Entries with an empty or missing name never match, so they are appended and then removed
        /// by SortAggregatedScores, which also trims to 250.
        /// </summary>
        public void AggregateScores()
        {
            for (int i = 0; i < ReceivedScores.Count; i++)
            {
                bool matchFound = false;

                for (int j = 0; j < AggregatedScores.Count; j++)
                {
                    // No break here, so every merged entry with the same name is compared.
                    if (ReceivedScores[i].Gamer != "" && ReceivedScores[i].Gamer == AggregatedScores[j].Gamer)
                    {
                        matchFound = true;

                        if (ReceivedScores[i].Score > AggregatedScores[j].Score)
                        {
                            AggregatedScores[j] = ReceivedScores[i];

                        }
                    }
                }

                if (!matchFound)
                {
                    AggregatedScores.Add(ReceivedScores[i]);
                }
            }

            SortAggregatedScores();
        }

        /// <summary>
        /// Exchange sort over every index pair comparing Score only, so names play no part and
        /// equal scores keep no defined order; the cost grows with the square of the list length.
        /// </summary>
        private void ScoreSort(ref List<Highscore> hsList, SortOrder sortOrder)
        {
            Highscore tempA = new Highscore();
            Highscore tempB = new Highscore();

            for (int j = 0; j < hsList.Count; ++j)
            {
                for (int k = 0; k < hsList.Count; ++k)
                {
                    if (sortOrder == SortOrder.Descending && hsList[k].Score < hsList[j].Score)
                    {
                        tempA = hsList[j];
                        tempB = hsList[k];
                        hsList[j] = tempB;
                        hsList[k] = tempA;
                    }

                    if (sortOrder == SortOrder.Ascending && hsList[k].Score > hsList[j].Score)
                    {
                        tempA = hsList[j];
                        tempB = hsList[k];
                        hsList[j] = tempB;
                        hsList[k] = tempA;
                    }
                }
            }
        }

        /// <summary>
        /// Removes unnamed entries, stepping i back after each RemoveAt so the shifted element is
        /// checked, then sorts and keeps the top 250.
        /// </summary>
        public void SortAggregatedScores()
        {
            for (int i = 0; i < AggregatedScores.Count; i++)
            {
                if (AggregatedScores[i].Gamer == "")
                {
                    AggregatedScores.RemoveAt(i);
                    i--;
                }
                else if (AggregatedScores[i].Gamer == null)
                {
                    AggregatedScores.RemoveAt(i);
                    i--;
                }
                else if (AggregatedScores[i] == null)
                {
                    AggregatedScores.RemoveAt(i);
                    i--;
                }
            }

            ScoreSort(ref AggregatedScores, SortOrder.Descending);

            if (AggregatedScores.Count > MAXSCORES)
            {
                // Removes from the end down to index 250, e.g. 260 entries lose indices 259
                // through 250.
                for (int i = AggregatedScores.Count - 1; i > MAXSCORES - 1; i--)
                {
                    AggregatedScores.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Like SortAggregatedScores, except that only empty-string names are removed, not null
        /// ones.
        /// </summary>
        public void SortLocalScores()
        {
            for (int i = 0; i < LocalScores.Count; i++)
            {
                if (LocalScores[i].Gamer == "")
                {
                    LocalScores.RemoveAt(i);
                    i--;
                }
            }

            ScoreSort(ref LocalScores, SortOrder.Descending);

            if (LocalScores.Count > MAXSCORES)
            {
                for (int i = LocalScores.Count - 1; i > MAXSCORES - 1; i--)
                {
                    LocalScores.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Copies the best scores into the caller's array and fills the rest with null, e.g. 10
        /// slots and 3 scores give three entries, seven nulls and a return of 3. Relies on the list
        /// already being sorted.
        /// </summary>
        public int GetHighscores(Highscore[] space)
        {
            int count = Math.Min(space.Length, AggregatedScores.Count);

            for (int i = 0; i != space.Length; ++i)
            {
                if (i < count)
                {
                    space[i] = AggregatedScores[i];
                }
                else
                {
                    space[i] = null;
                }
            }

            return count;
        }

        public int GetLocalHighscores(Highscore[] space)
        {
            int count = Math.Min(space.Length, LocalScores.Count);

            for (int i = 0; i != space.Length; ++i)
            {
                if (i < count)
                {
                    space[i] = LocalScores[i];
                }
                else
                {
                    space[i] = null;
                }
            }

            return count;
        }

        /// <summary>
        /// Appends records from the two files to AggregatedScores and LocalScores without sorting
        /// or merging. A missing file is skipped and still counts as success. Reading stops at the
        /// first blank line, which Save writes at the end. Only an exception, such as a failed
        /// container open, returns false.
        /// </summary>
        public bool Load(StorageDevice storage_, string titleName_)
        {
            try
            {
                using (StorageContainer container = storage_.OpenContainer(titleName_))
                {
                    string filePath = Path.Combine(container.Path, "remote scores.dat");

                    if (File.Exists(filePath))
                    {
                        using (StreamReader reader = new StreamReader(filePath))
                        {
                            while (!reader.EndOfStream)
                            {
                                string str = reader.ReadLine();
                                if (str == "") break;

                                Highscore highscore = new Highscore();
                                highscore.Decode(str);
                                // A line that is not five fields leaves Gamer null and is dropped
                                // here.
                                if (highscore.Gamer != null)
                                {
                                    AggregatedScores.Add(highscore);
                                }
                            }
                        }
                    }

                    filePath = Path.Combine(container.Path, "local scores.dat");

                    if (File.Exists(filePath))
                    {
                        using (StreamReader reader = new StreamReader(filePath))
                        {
                            while (!reader.EndOfStream)
                            {
                                string str = reader.ReadLine();
                                if (str == "") break;

                                Highscore highscore = new Highscore();
                                highscore.Decode(str);
                                if (highscore.Gamer != null)
                                {
                                    LocalScores.Add(highscore);
                                }
                            }
                        }
                    }

                }

                return true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", e.Message, DateTime.Now));
                return false;
            }
        }

        /// <summary>
        /// Overwrites both files with one encoded record per line and a closing blank line,
        /// returning false if anything throws; if the second file fails, the first stays written.
        /// </summary>
        public bool Save(StorageDevice storage_, string titleName_)
        {
            try
            {
                using (StorageContainer container = storage_.OpenContainer(titleName_))
                {
                    string filePath = Path.Combine(container.Path, "remote scores.dat");

                    using (StreamWriter writer = new StreamWriter(filePath))
                    {
                        foreach (Highscore highscore in AggregatedScores)
                        {
                            string str = highscore.Encode();
                            if (str != null && str != "") writer.WriteLine(str);
                        }

                        writer.WriteLine();
                    }

                    filePath = Path.Combine(container.Path, "local scores.dat");

                    using (StreamWriter writer = new StreamWriter(filePath))
                    {
                        foreach (Highscore highscore in LocalScores)
                        {
                            string str = highscore.Encode();
                            if (str != null && str != "") writer.WriteLine(str);
                        }

                        writer.WriteLine();
                    }

                }

                return true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", e.Message, DateTime.Now));

                return false;
            }
        }
    }

    #endregion
}
