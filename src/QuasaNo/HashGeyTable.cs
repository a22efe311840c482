/*
 * Holds one string key/value pair; nothing here enforces unique keys.
 */
namespace QuasaNo
{
    public class HashGeyTable
    {
        public string key { get; set; }

        public string value { get; set; }
    }
}
