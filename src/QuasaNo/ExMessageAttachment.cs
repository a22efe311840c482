/*
 * Pairs an attachment's file name with its path, with no validation.
 */
namespace QuasaNo
{
    public class ExMessageAttachment
    {
        public string FileName { get; set; }

        public string FilePath { get; set; }
    }
}
