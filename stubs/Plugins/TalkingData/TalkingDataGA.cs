// Stand-in for the TalkingData analytics SDK's TalkingDataGA: records the start, sends nothing.
public static class TalkingDataGA
{
    public static string appId;
    public static string channelId;

    public static void OnStart(string appId, string channelId)
    {
        TalkingDataGA.appId = appId;
        TalkingDataGA.channelId = channelId;
    }
}
