#region File Description
//-----------------------------------------------------------------------------
// HighScoreComponent.cs
//
// High scores component
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using SolleRex.Component;
#endregion

namespace SolleRex.Component
{
    /// <summary>
    /// A component that records high scores like in classic Asteroids game.
    /// </summary>
    public class HighScoreComponent : GameComponent
    {
        /// <summary>
        /// High score storage data structure.
        /// </summary>
        [Serializable]
        public struct HighScoresStorageData
        {
            /// <summary>
            /// The three arrays are parallel: entry i of each one together forms a single score
            /// record.
            /// </summary>
            public string[] GamerTags;
            public int[] Scores;
            public int[] Levels; 

            /// <summary>
            /// Count holds the length shared by the arrays, and LoadHighScores uses it as its loop
            /// bound rather than the array lengths.
            /// </summary>
            public int Count;

            /// <summary>
            /// This struct is what XmlSerializer writes in SaveHighScores and reads back in
            /// LoadHighScores.
            /// </summary>
            public HighScoresStorageData(int count)
            {
                GamerTags = new string[count];
                Scores = new int[count];
                Levels = new int[count]; 

                Count = count;
            }
        }

        /// <summary>
        /// The file ends up at container.Path, then the folder named below, then this file name.
        /// </summary>
        private const string HighScoresFileName = "highscores.lst";
        /// <summary>
        /// Despite its name, this is a subfolder created inside the opened container, not the
        /// container itself; the container is opened under gameName.
        /// </summary>
        private const string StorageDeviceContainerName = "HighScores";

        //name for this game
        private string gameName;

        //the collection of high scores
        private List<HighScore> highScores;
        /// <summary>
        /// Callers add scores straight to this list; only the component can replace the list
        /// itself.
        /// </summary>
        public List<HighScore> HighScores
        {
            get { return highScores; }
            private set { highScores = value; }
        }

        //the max number of high scores to record
        private int maxHighScores;
        /// <summary>
        /// This cap is applied only when saving, so the in-memory list and a loaded file can hold
        /// more entries. The default is 5, set in the constructor.
        /// </summary>
        public int MaxHighScores
        {
            get { return maxHighScores; }
            set { maxHighScores = value; }
        }

        public HighScoreComponent(Game game, string gameName)
            : base(game)
        {
            MaxHighScores = 5;
            HighScores = new List<HighScore>();
            this.gameName = gameName;
        }

        /// <summary>
        /// Sorts the list in place, highest score first, then writes only the top entries. For
        /// example, 7 scores with the cap at 5 write the 5 best, while all 7 stay in memory. With
        /// an empty list nothing is written and any existing file is left as it is.
        /// </summary>
        public void SaveHighScores(StorageDevice storageDevice)
        {
            
            if (HighScores.Count > 0)
            {
                //only save top scores
                HighScores.Sort(SortHighScores);
                int numHighScores = HighScores.Count;
                if (numHighScores > MaxHighScores)
                {
                    numHighScores = MaxHighScores;
                }

                //convert high scores into a serializable storage data structure
                HighScoresStorageData highScoreData = new HighScoresStorageData(numHighScores);
                for (int i = 0; i < numHighScores; i++)
                {
                    highScoreData.GamerTags[i] = HighScores[i].GamerTag;
                    highScoreData.Scores[i] = HighScores[i].Score;
                    highScoreData.Levels[i] = HighScores[i].Level;
                }

                // The sort happens before this check, so the list is reordered even when there is
                // no device to write to.
                if (storageDevice == null || !storageDevice.IsConnected)
                    return;

                // Any failure while writing is only written to debug output, and the caller is not
                // told.
                try
                {
                    //open a storage container
                    using (StorageContainer container = storageDevice.OpenContainer(gameName))
                    {
                        string filePath = Path.Combine(container.Path, StorageDeviceContainerName);

                        //if folder doesn't exist yet, create it
                        if (!Directory.Exists(filePath))
                        {
                            Directory.CreateDirectory(filePath);
                        }

                        //file folder and filename
                        filePath = Path.Combine(filePath, HighScoresFileName);


                        //create the file stream
                        using (FileStream stream = File.Open(filePath, FileMode.Create))
                        {
                            // The stream was opened with FileMode.Create, so an earlier file is
                            // replaced rather than appended to.
                            XmlSerializer serializer =
                                new XmlSerializer(typeof(HighScoresStorageData));
                            serializer.Serialize(stream, highScoreData);
                        }
                    }
                }
                catch(Exception e)
                {
                    System.Diagnostics.Debug.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Clears the list first, so earlier in-memory scores are lost even when there is no
        /// device, no file, or reading fails.
        /// </summary>
        public void LoadHighScores(StorageDevice storageDevice)
        {
            //clear out any current data
            HighScores.Clear();

            if (storageDevice == null || !storageDevice.IsConnected)
                return;

            try
            {
                //open storage container
                using (StorageContainer container = storageDevice.OpenContainer(gameName))
                {
                    string filePath = Path.Combine(container.Path, StorageDeviceContainerName);

                    //if folder doesn't exist yet, create it
                    if (!Directory.Exists(filePath))
                    {
                        // Loading also creates the folder, so the first load leaves an empty
                        // folder behind.
                        Directory.CreateDirectory(filePath);
                    }

                    //file folder and filename
                    filePath = Path.Combine(filePath, HighScoresFileName);

                    //if file exists
                    if (File.Exists(filePath))
                    {
                        //open the file
                        using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(HighScoresStorageData));

                            //read high score from file stream
                            HighScoresStorageData highScoreData = (HighScoresStorageData)
                                serializer.Deserialize(stream);

                            //convert high scores from storage data format to internal format
                            for (int i = 0; i < highScoreData.Count; i++)
                            {
                                HighScore highScore = new HighScore(highScoreData.GamerTags[i]);
                                highScore.Score = highScoreData.Scores[i];
                                highScore.Level = highScoreData.Levels[i];

                                HighScores.Add(highScore);
                            }

                            // The file was written in sorted order, but sorting again also orders
                            // the records when the file was edited by hand.
                            HighScores.Sort(SortHighScores);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message);
             }
        }

        /// <summary>
        /// Orders scores so that higher ones come first, and a null entry sorts before any non-null
        /// one. For example, comparing 300 with 500 returns 1, which puts 500 first. Equal scores
        /// return 0, and List.Sort is not stable, so tied entries can end up in either order.
        /// </summary>
        private int SortHighScores(HighScore highScore1, HighScore highScore2)
        {
            if (highScore1 == null && highScore2 == null)
                return 0;
            else if (highScore1 == null)
                return -1;
            else if (highScore2 == null)
                return 1;
            else if (highScore1.Score > highScore2.Score)
                return -1;
            else if (highScore2.Score > highScore1.Score)
                return 1;
            else
                return 0;
        }
    }
}
