/*
 * EventDispatcher ids of the story-line events (Event_StoryLine, StoryButtonClick). The values
 * sit in a negative range that the engine's fixed UI event ids (-998 to -891) leave free.
 */
public enum TableID
{
    StoryLine = -880,
    StoryLineIng = -879,
    StoryLineEnd = -878,
    StoryStopLine = -877,
}
