namespace QuasaNo
{
    public class Product
    {
        public string pd_title { get; set; } = "QuasaNo MBOX to Office 365";

        // The product's own site is not known: its pages stand on example.com.
        public string pd_buyurl { get; set; } = "https://www.example.com/quasano/buy";

        public string pd_helpurl { get; set; } = "https://www.example.com/quasano/help";
    }
}
