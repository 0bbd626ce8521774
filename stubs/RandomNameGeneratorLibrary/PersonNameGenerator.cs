// Stand-in for the RandomNameGeneratorLibrary package (not served by any registry): picks random
// person names from small built-in lists, for the sample congregation generator.
using System;

namespace RandomNameGeneratorLibrary
{
    public class PersonNameGenerator
    {
        /// <summary>
        /// Each list holds only 50 names in this stub, so repeats come much sooner than from the
        /// library's far longer built-in lists.
        /// </summary>
        private static readonly string[] MaleFirstNames =
        {
            "Aaron", "Adam", "Alan", "Albert", "Andrew", "Anthony", "Arthur", "Benjamin", "Brian", "Carl",
            "Charles", "Christopher", "Daniel", "David", "Dennis", "Edward", "Eric", "Frank", "Gary", "George",
            "Gregory", "Harold", "Henry", "Jack", "James", "Jason", "Jeffrey", "John", "Joseph", "Joshua",
            "Kenneth", "Kevin", "Lawrence", "Mark", "Matthew", "Michael", "Nathan", "Patrick", "Paul", "Peter",
            "Philip", "Raymond", "Richard", "Robert", "Samuel", "Stephen", "Thomas", "Timothy", "Walter", "William"
        };

        private static readonly string[] FemaleFirstNames =
        {
            "Abigail", "Alice", "Amanda", "Amy", "Angela", "Anna", "Barbara", "Betty", "Carol", "Catherine",
            "Christine", "Deborah", "Diana", "Donna", "Dorothy", "Elizabeth", "Emily", "Emma", "Evelyn", "Frances",
            "Grace", "Hannah", "Helen", "Janet", "Jennifer", "Jessica", "Joan", "Judith", "Julia", "Karen",
            "Laura", "Linda", "Lisa", "Margaret", "Maria", "Martha", "Mary", "Michelle", "Nancy", "Olivia",
            "Patricia", "Rachel", "Rebecca", "Rose", "Ruth", "Sandra", "Sarah", "Sharon", "Susan", "Victoria"
        };

        private static readonly string[] LastNames =
        {
            "Adams", "Allen", "Baker", "Bell", "Brooks", "Brown", "Campbell", "Carter", "Clark", "Collins",
            "Cook", "Cooper", "Davis", "Edwards", "Evans", "Fisher", "Foster", "Gray", "Green", "Hall",
            "Harris", "Hill", "Hughes", "Jackson", "Johnson", "Jones", "Kelly", "King", "Lewis", "Martin",
            "Miller", "Mitchell", "Moore", "Morgan", "Morris", "Murphy", "Nelson", "Parker", "Phillips", "Reed",
            "Roberts", "Robinson", "Scott", "Smith", "Stewart", "Taylor", "Thompson", "Turner", "Walker", "Wilson"
        };

        public string GenerateRandomMaleFirstName() => Pick(MaleFirstNames);

        public string GenerateRandomFemaleFirstName() => Pick(FemaleFirstNames);

        public string GenerateRandomLastName() => Pick(LastNames);

        public string GenerateRandomMaleFirstAndLastName() => GenerateRandomMaleFirstName() + " " + GenerateRandomLastName();

        public string GenerateRandomFirstAndLastName()
        {
            string firstName = Random.Shared.Next(2) == 0 ? GenerateRandomMaleFirstName() : GenerateRandomFemaleFirstName();
            return firstName + " " + GenerateRandomLastName();
        }

        /// <summary>
        /// Random.Shared cannot be seeded, so names differ on every run, unlike the library, whose
        /// generator can be built around a given Random.
        /// </summary>
        internal static string Pick(string[] names) => names[Random.Shared.Next(names.Length)];
    }
}
