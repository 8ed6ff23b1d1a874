/*
 * One row of category, channel, film, series or episode data for the lists. Two display-only
 * properties derive an icon path and a count label from Logo, Count and Typ.
 */
namespace ValnoRo
{
    public class lvItem
    {
        public int ID { get; set; }
        public int CategoryID { get; set; }
        public string Name { get; set; }
        public int SeriesID { get; set; }
        public string Logo { get; set; }
        public lvType Typ { get; set; }
        public int Count { get; set; }
        public string ContainerExtension { get; set; }
        public string Logo_
        {
            get
            {
                if (Logo == "" || Logo == null)
                {
                    switch (Typ)
                    {
                        case lvType.LiveCategory:
                        case lvType.Live:
                            return "live.png";
                        case lvType.VodCategory:
                        case lvType.Vod:
                            return "streaming.png";
                        case lvType.SeriesCategory:
                        case lvType.Series:
                        case lvType.Episode:
                            return "video-player.png";
                        default:
                            break;
                    }
                }
                return Logo.Replace("https://", "http://");
            }
        }
        public string Count_
        {
            get
            {
                // Reduces to this: Episode, Live and Vod show an empty label, and every other type
                // shows Count, so a LiveCategory with Count 12 shows "12".
                if (!(Typ != lvType.Episode && Typ != lvType.Live) || Typ == lvType.Vod)
                    return "";
                else
                    return Count.ToString();
            }
        }
    }

    public enum lvType
    {
        Any,
        LiveCategory,
        Live,
        VodCategory,
        Vod,
        SeriesCategory,
        Series,
        Episode
    }
}
