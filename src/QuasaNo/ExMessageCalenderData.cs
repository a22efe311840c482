/*
 * Holds start date, end date and location as unvalidated strings.
 */
namespace QuasaNo
{
    public class ExMessageCalenderData
    {
        public string startdate { get; set; }

        public string enddate { get; set; }

        public string Location { get; set; }
    }
}
