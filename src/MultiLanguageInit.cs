/// <summary>
/// The flags RateUs reads: in this game leaving the rating window is the way on.
/// </summary>
public class MultiLanguageInit
{
    public static bool escapeFromRatingWindow = true;
    public static bool hydraulics = false;
}
