/*
 * Holds one question with its ID, an attachment-required flag, the answer and photos, all as
 * strings.
 */
namespace TelbeRel.Classes
{
    class PetrolingQuestions
    {
        public string questionID { get; set; }
        public string question { get; set; }
        public string attachmentrequired { get; set; }
        public string answer { get; set; }
        public string photos { get; set; }
    }
}
