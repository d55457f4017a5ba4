/*
 * EventDispatcher ids of UI events raised or heard by engine components (SkillIcon,
 * SysOpenInterface). Negative values next to TableID's, clear of the fixed UI event ids.
 */
public enum UIEventType
{
    UIEvent_SkillIconMsg = -870,
    UIEvent_OnSystemOpenStateModify = -869,
}
