/*
 * One achievement's name and its identifiers for PlayerPrefs, Google Play and GameJolt.
 */
namespace Profile
{
    public class Achievement
    {
        public string Name { get; set; }
        public string PlayerPrefId { get; set; }
        public string GooglePlayId { get; set; }
        public int GameJoltId { get; set; }
    }
}
