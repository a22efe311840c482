namespace MarkupConverter
{
    // Turns an RTF body into HTML; the work is done by the RtfPipe package.
    public class MarkupConverter1
    {
        public string ConvertRtfToHtml(string rtfText)
        {
            return RtfPipe.Rtf.ToHtml(rtfText);
        }
    }
}
