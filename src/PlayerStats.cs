/*
 * Keeps one money record per gamer tag and stores the list inside a storage container, either as
 * XML through Save and Load or as comma-separated lines through WriteFile and ReadFile. Update
 * merges a single record into the list by tag, and UpdateHighScores submits every record to a
 * high-score component. Each storage method does nothing when the device is null or disconnected,
 * and swallows any exception, so callers get no sign of failure. WriteFile sorts the list by net
 * worth before writing, which also reorders Records in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;


namespace AvatarCashDash
{
    /// <summary>
    /// XmlSerializer needs public fields and a public parameterless constructor to write and read
    /// these records.
    /// </summary>
    public class Record
    {
        public string GamerTag = "";
        public int Cash = 0;
        public int Debt = 0;
        public int JunkBonds = 0;
        public int LifeTimeCash = 0;
        public int LifeTimeDebt = 0;
        public int LifeTimeJunkBonds = 0;

        public Record()
        {
        }
    }

    public class PlayerStats
    {
        public List<Record> Records = new List<Record>();

        public PlayerStats()
        {

        }

        //custom method for xml file save
        public void Save(string filename, StorageDevice device, string containerName)
        {
            try
            {
                // FileMode.Create below replaces any existing file, so a save holds just the
                // current list.
                if (device != null && device.IsConnected)
                {
                    using StorageContainer container = device.OpenContainer(containerName);

                    //prepare the file
                    string filePath = Path.Combine(container.Path, filename);

                    using FileStream f = File.Open(filePath, FileMode.Create);

                    XmlSerializer serializer = new XmlSerializer(Records.GetType());
                    serializer.Serialize(f, Records);

                    f.Close();

                    container.Dispose();
                }
            }
            catch
            {
                //do nothing
            }
        }

        //custom method for xml file load
        public void Load(string filename, StorageDevice device, string containerName)
        {
            //open a storage container
            try
            {
                if (device != null && device.IsConnected)
                {
                    using StorageContainer container = device.OpenContainer(containerName);

                    //prepare the file
                    string filePath = Path.Combine(container.Path, filename);

                    // A missing file leaves Records as it was.
                    if (!File.Exists(filePath))
                    {
                        return;
                    }

                    using FileStream f = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.Read);

                    // Records is emptied before deserializing, so if the file cannot be parsed the
                    // catch leaves an empty list rather than the old one.
                    Records = new List<Record>();

                    XmlSerializer serializer = new XmlSerializer(Records.GetType());
                    Records = (List<Record>)serializer.Deserialize(f);

                    f.Close();

                    container.Dispose();
                }
            }
            catch
            {
                //do nothing
            }
        }

        public void Update(Record record)
        {
            bool recordFound = false;

            // Matches tags with ordinal, case-sensitive equality; every matching entry gets all
            // six values copied in.
            foreach(Record r in Records)
            {
                if(r.GamerTag == record.GamerTag)
                {
                    r.Cash = record.Cash;
                    r.Debt = record.Debt;
                    r.JunkBonds = record.JunkBonds;

                    r.LifeTimeCash = record.LifeTimeCash;
                    r.LifeTimeDebt = record.LifeTimeDebt;
                    r.LifeTimeJunkBonds = record.LifeTimeJunkBonds;

                    recordFound = true;
                }
            }

            if (!recordFound)
            {
                // The passed object itself is stored, not a copy, so later changes the caller
                // makes to it show in Records.
                Records.Add(record);
            }
        }

        public void UpdateHighScores(ref HighScoreComponent hsc)
        {
            foreach(Record r in Records)
            {
                // Each call submits every record, passing an empty string and "Normal" as the last
                // two values.
                hsc.AddScore(hsc.HighscoreLists.BuildHighScore(r.GamerTag, r.Cash, r.Debt, r.JunkBonds,"","Normal"));
            }
        }

        //Custom save and load routines, good to use on the 360 as it don't invite them
        public void ReadFile(string filename, StorageDevice device, string containerName)
        {
            try
            {
                if (device != null && device.IsConnected)
                {
                    using StorageContainer container = device.OpenContainer(containerName);

                    //prepare the file
                    string filePath = Path.Combine(container.Path, filename);

                    if (!File.Exists(filePath))
                    {
                        return;
                    }

                    using FileStream f = File.Open(filePath, FileMode.Open, FileAccess.Read);
                    using StreamReader r = new StreamReader(f);

                    Records = new List<Record>();

                    // Each line is tag,cash,debt,bonds followed by optional lifetime cash, debt
                    // and bonds; "Player1,100,20,5" loads with lifetime values of zero.
                    while (r.EndOfStream == false)
                    {
                        string line = r.ReadLine();
                        Record rec = new Record();

                        string[] lineVals;

                        lineVals = line.Split(new char[] { ',' });

                        // A line with fewer than four fields ends the read instead of being
                        // skipped, so no later lines are loaded.
                        if (lineVals.Length < 4)
                        {
                            break;
                        }

                        rec.GamerTag = lineVals[0];
                        // A non-numeric field makes int.Parse throw; the catch then leaves only
                        // the records read before that line.
                        rec.Cash = int.Parse(lineVals[1]);
                        rec.Debt = int.Parse(lineVals[2]);
                        rec.JunkBonds = int.Parse(lineVals[3]);

                        // Lines with five or six fields keep only their first four values.
                        if (lineVals.Length >= 7)
                        {
                            rec.LifeTimeCash = int.Parse(lineVals[4]);
                            rec.LifeTimeDebt = int.Parse(lineVals[5]);
                            rec.LifeTimeJunkBonds = int.Parse(lineVals[6]);
                        }

                        Records.Add(rec);
                    }

                    f.Close();
                    r.Close();

                    container.Dispose();
                }
            }
            catch
            {
                //just do nothing
            }
        }

        public void WriteFile(string filename, StorageDevice device, string containerName)
        {
            try
            {
                if (device != null && device.IsConnected)
                {
                    using StorageContainer container = device.OpenContainer(containerName);

                    //prepare the file
                    string filePath = Path.Combine(container.Path, filename);

                    using FileStream f = File.Open(filePath, FileMode.Create, FileAccess.Write);
                    using StreamWriter w = new StreamWriter(f);

                    // SortData removes the records from the list it is given and returns a new
                    // sorted list, so Records must be reassigned here.
                    Records = SortData(Records);

                    foreach (Record r in Records)
                    {
                        // Writes all seven fields in the order ReadFile parses them.
                        string line = r.GamerTag + "," + r.Cash + "," + r.Debt + "," + r.JunkBonds + "," + r.LifeTimeCash + "," + r.LifeTimeDebt + "," + r.LifeTimeJunkBonds;
                        w.WriteLine(line);
                    }

                    w.Close();
                    f.Close();

                    container.Dispose();
                }
            }
            catch
            {
                //just do nothing
            }
        }

        /// <summary>
        /// Selection sort, descending by net worth, computed as Cash - Debt - JunkBonds. Each pass
        /// moves the largest remaining net to the output and removes it from the input, which ends
        /// empty. An empty input skips the loop and returns an empty list.
        /// </summary>
        private List<Record> SortData(List<Record> recs)
        {
            //sorted record list
            bool sortDone = recs.Count <= 0;
            List<Record> sortedRecs = new List<Record>();

            while (!sortDone)
            {
                // Starting at int.MinValue makes the first record a candidate. Because the
                // comparison is strict, the earlier of two equal nets wins, so nets 75, 50, 75
                // sort as first, third, second.
                int largestNet = int.MinValue;
                int indexPos = 0;

                for (int i = 0; i < recs.Count; i++)
                {
                    int netAmt = recs[i].Cash - recs[i].Debt - recs[i].JunkBonds;
                    if (netAmt > largestNet)
                    {
                        largestNet = netAmt;
                        indexPos = i;
                    }
                }

                //add largest found to list and remove from old list
                Record r = new Record();
                r = recs[indexPos];

                sortedRecs.Add(r);
                recs.RemoveAt(indexPos);

                if (recs.Count <= 0)
                {
                    sortDone = true;
                }
            }

            return sortedRecs;
        }
    }//end class
}
