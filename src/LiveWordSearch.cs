using System.Collections.Generic;


namespace AvatarCashDash
{
    /// <summary>
    /// Class containing the word that was entered and a status of that word.
    /// This is a Word List word
    /// </summary>
    public class EnteredWLWord
    {
        public enum WordStatus {Unknown=0, Correct, Incorrect, Ignored};

        private string word="";
        private string language="";
        private WordStatus status;
        private int score;
        private bool scoreCalculated;

        public EnteredWLWord()
        {

        }

        public string Word
        {
            get { return word; }
            set { word = value; }
        }

        public string Language
        {
            get { return language; }
            set { language = value; }
        }

        public WordStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public int Score
        {
            get { return score; }
            set { score = value; }
        }

        public bool ScoreCalculated
        {
            get { return scoreCalculated; }
            set { scoreCalculated = value; }
        }
    }

   
    /// <summary>
    /// Class containing the word that was entered and a status of that word.
    /// This is a Dictionary word
    /// </summary>
    public class EnteredDictWord
    {
        public enum WordStatus { Unknown = 0, Correct, Incorrect, Ignored };

        private string word="";
        private string definition="";
        private WordStatus status;
        private int score;

        public EnteredDictWord()
        {

        }

        public string Word
        {
            get { return word; }
            set { word = value; }
        }

        public string Definition
        {
            get { return definition; }
            set { definition = value; }            
        }

        public WordStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public int Score
        {
            get { return score; }
            set { score = value; }
        }
    }

    /// <summary>
    /// Class containing the letters that are in each row
    /// Letter class contains the letter and whether it has been used or not
    /// </summary>
    public class LetterList
    {
        private string letter="";
        private bool isUsed;

        public LetterList()
        {

        }

        public string Letter
        {
            get { return letter; }
            set { letter = value; }
        }

        public bool IsUsed
        {
            get { return isUsed; }
            set { isUsed = value; }
        }

    }

}
