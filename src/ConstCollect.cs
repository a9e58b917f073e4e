/// <summary>
/// Groups compile-time integer constants named for ad blocking and ad ratio settings.
/// </summary>
public class ConstCollect
{
    public const int AD_BLOCK_DIFFICULT = 1;
    public const int AD_BLOCK_DIFFICULT_RESTART = 1;
    public const int AD_RATIO_CHANGE_STAGE = 2;
    public const int AD_BLOCK_ALL = 15;

}
