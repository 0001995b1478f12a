namespace ClassLibrary
{
    /// <summary>
    /// One scored item; GradePercent is stored alongside the raw points and is not kept in sync by
    /// the setters.
    /// </summary>
    public class Grade
    {
        //variables
        private string name;//the name of this grade ie Test1
        private string details;//the details of this grade ie chapter one, cels lecture 3
        private string subTitle;//something like the date?
        /// <summary>
        /// Points earned, read together with GradeTotal, e.g. 45 of 50.
        /// </summary>
        private double gradeReceived;//how many gradepoints received ie 90
        private double gradeTotal;//how many grade points in total ie out of 100,50,15, etc
        private double gradePercent;//the percentage as in gradeReceived/gradeTotal
        private string weightCategory;//the weight category that this grade falls into ie tests
        private bool isDropGrade;//whether or not this grade will be dropped
        private bool wasChanged;//only used to check if the user changed anything after opening the dropbox

        //stuff for DreamMode
        private bool dreamMode;//indicate whether or not this class is a dream class or real class

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Details
        {
            get { return details; }
            set { details = value; }
        }
        public string SubTitle
        {
            get { return subTitle; }
            set { subTitle = value; }
        }
        public double GradeReceived
        {
            get { return gradeReceived; }
            set { gradeReceived = value; }
        }
        public double GradeTotal
        {
            get { return gradeTotal; }
            set { gradeTotal = value; }
        }
        /// <summary>
        /// Expected to equal GradeReceived / GradeTotal, e.g. 45 / 50 gives 0.9 or 90 depending on
        /// the caller; a GradeTotal of zero has no defined percent, and nothing here guards it.
        /// </summary>
        public double GradePercent
        {
            get { return gradePercent; }
            set { gradePercent = value; }
        }
        /// <summary>
        /// Holds the category name as text, not a reference, so it must match a WeightCategory.Name
        /// to be grouped.
        /// </summary>
        public string WeightCategory
        {
            get { return weightCategory; }
            set { weightCategory = value; }
        }
        public bool IsDropGrade
        {
            get { return isDropGrade; }
            set { isDropGrade = value; }
        }
        /// <summary>
        /// Set and read by the caller around the edit dialog; nothing here resets it.
        /// </summary>
        public bool WasChanged
        {
            get { return wasChanged; }
            set { wasChanged = value; }
        }
        //dream mode stuff
        public bool DreamMode
        {
            get { return dreamMode; }
            set { dreamMode = value; }
        }

    }
}
