/*
 * Holds the game's user options and carries them in two forms: as one semicolon-separated text
 * line in settings.dat on a storage device, and as a fixed sequence of fields in network packets.
 * Encode and Decode are a pair, as are Write and Read, and each pair must keep the same eight
 * fields in the same order. Save writes the encoded line followed by a blank line, and Load
 * decodes lines up to that blank line. Failures are caught and sent to trace output rather than
 * thrown.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;
using System.Diagnostics;

namespace AvatarCashDash
{
    public class Settings
    {
        /// <summary>
        /// Width and Height stay at zero until they are assigned or loaded.
        /// </summary>
        public float Width;
        public float Height;
        public float SFXVolume = 50;
        public float MusicVolume = 20;
        public bool RemoteVibrate = true;
        /// <summary>
        /// Decode splits on ';', so neither this field nor ButtonPositions may contain a semicolon.
        /// If one does, the line no longer has eight parts and is rejected.
        /// </summary>
        public string ButtonConfig = "X,Y,A,B";
        public string ButtonPositions = "535,460~685,460~535,605~685,605";
        public bool AIActive = true;
        /// <summary>
        /// Set by Load whenever the file exists, even if no line in it decoded. Read and Decode
        /// never set it.
        /// </summary>
        public bool Loaded;

        public string Encode()
        {
            // Fields appear in the order Decode reads them. Bools are written as True or False,
            // which bool.Parse accepts.
            return string.Format("{0};{1};{2};{3};{4};{5};{6};{7}", Width, Height, SFXVolume, MusicVolume,
                RemoteVibrate, ButtonConfig, ButtonPositions, AIActive);
        }
        public bool Decode(string str)
        {
            try
            {
                if (str == null)
                    return false;

                string[] vals = str.Split(';');

                // A line with more or fewer than eight parts is rejected before any field changes.
                if (vals.Length != 8)
                    return false;

                // Fields are parsed one at a time, so an exception on a later field leaves the
                // earlier ones already overwritten when false is returned.
                Width = float.Parse(vals[0]);
                Height = float.Parse(vals[1]);
                SFXVolume = float.Parse(vals[2]);
                MusicVolume = float.Parse(vals[3]);
                RemoteVibrate = bool.Parse(vals[4]);
                ButtonConfig = vals[5];
                ButtonPositions = vals[6];
                AIActive = bool.Parse(vals[7]);

                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("Error Decoding Settings: {0}", e.Message));
                return false;
            }
        }

        public bool Write(PacketWriter wr)
        {
            try
            {
                // The order here must match Read exactly, because the packet carries no field
                // names or count.
                wr.Write(Width);
                wr.Write(Height);
                wr.Write(SFXVolume);
                wr.Write(MusicVolume);
                wr.Write(RemoteVibrate);
                wr.Write(ButtonConfig);
                wr.Write(ButtonPositions);
                wr.Write(AIActive);
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("Error Writing Settings: {0}", e.Message));
                return false;
            }

            return true;
        }

        public bool Read(PacketReader rd)
        {
            try
            {
                // Reads the fields in Write's order. A failure part way through leaves the earlier
                // fields updated.
                Width = rd.ReadSingle();
                Height = rd.ReadSingle();
                SFXVolume = rd.ReadSingle();
                MusicVolume = rd.ReadSingle();
                RemoteVibrate = rd.ReadBoolean();
                ButtonConfig = rd.ReadString();
                ButtonPositions = rd.ReadString();
                AIActive = rd.ReadBoolean();
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("Error Reading Settings: {0}", e.Message));
                return false;
            }

            return true;
        }

        public void Load(StorageDevice storage_, string titleName_) 
        {
            // Open the named container
            try
            {
                using (StorageContainer container = storage_.OpenContainer(titleName_))
                {
                    // Set the file name
                    string filename = Path.Combine(container.Path, "settings.dat");

                    // If the file exists, parse it to extract the
                    // stored settings values
                    if (File.Exists(filename))
                    {
                        using (StreamReader file = new StreamReader(filename))
                        {
                            // Every line is decoded in turn, so a later valid line overrides an
                            // earlier one. Reading stops at the first blank line, which Save
                            // always writes after the settings line.
                            while (!file.EndOfStream)
                            {
                                string line = file.ReadLine();
                                if (line == "")
                                    break;

                                // The result is ignored, so a bad line leaves the defaults or
                                // partly decoded values in place.
                                Decode(line);
                            }
                        }

                        Loaded = true;
                    }
                }
            }

            // Catch any general exceptions and write them to the trace output
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("{0}: {1}", e.Message, DateTime.Now));
            }
        }

        public void Save(StorageDevice storage_, string titleName_)
        {
            // Open the named container
            try
            {
                using (StorageContainer container = storage_.OpenContainer(titleName_))
                {
                    // Set the file name
                    string filename = Path.Combine(container.Path, "settings.dat");

                    // Create the file, or overwrite it if it exists.
                    using (StreamWriter settingsFile = new StreamWriter(filename))
                    {
                        // Encode and store the settings

                        string encoded = Encode();
                        // Encode always returns at least its seven separators, so this test always
                        // passes.
                        if (encoded != null && encoded != "")
                        {
                            settingsFile.WriteLine(encoded);
                        }
                        // Write a blank so that we can add more
                        // options in the future.
                        settingsFile.WriteLine();
                    }
                }
            }
            // Catch any general exceptions and write them to the trace output
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("{0}: {1}", e.Message, DateTime.Now));
            }
        }
    }
}
