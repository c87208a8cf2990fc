/*
 * Keeps the release and debug label texts; the console print shows the debug one.
 */
using Gokit;

public class UI_LabelInfo : Singleton<UI_LabelInfo>
{
    public string m_release, m_debug;
    public void SetLabelInfo_Release(string text) { m_release = text; }
    public void SetLabelInfo_Debug(string text) { m_debug = text; }
}
