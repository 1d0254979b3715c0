/// <summary>
/// What an ad or rating event reports: the video's failure or success, and the rating popup's Yes.
/// </summary>
public enum AdType
{
    WatchiVedio_Failure,
    WatchiVedio_Success,
    Active_showRate
}
