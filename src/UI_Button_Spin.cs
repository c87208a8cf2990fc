/*
 * The spin button's state; setting a state also turns the button on, and TurnOff clears only that
 * flag.
 */
using Gokit;

public class UI_Button_Spin : Singleton<UI_Button_Spin>
{
    public enum Button_State { spin, stop, auto, free, snap }
    public Button_State m_state = Button_State.spin;
    public bool m_bOn = true;

    public void SetButtonState(Button_State state)
    {
        m_state = state;
        m_bOn = true;
    }
    public void TurnOff() { m_bOn = false; }
}
