using System.Collections.Generic;

namespace ClassLibrary
{
    /// <summary>
    /// A weighted group of grades inside a class, such as tests worth 40.
    /// </summary>
    public class WeightCategory
    {
        private string name;//the name of the weight category ie tests
        private float weightPercent;//how much it is worth in the class ie 40%
        private List<Grade> grades;//the grades associated with this weight category

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Nothing here checks that the weights of a class add up to 100.
        /// </summary>
        public float WeightPercent
        {
            get { return weightPercent; }
            set { weightPercent = value; }
        }
        public List<Grade> Grades
        {
            get { return grades; }
            set { grades = value; }
        }
    }
}
