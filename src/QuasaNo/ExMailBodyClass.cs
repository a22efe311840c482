/*
 * Carries a message body string and a separate type string, with no logic.
 */
namespace QuasaNo
{
    public class ExMailBodyClass
    {
        public string MessageBody { get; set; }

        public string MessageType { get; set; }
    }
}
