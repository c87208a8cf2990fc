using UnityEngine;

// One reel's box in the slot frame.
public class UI_SlotBox : MonoBehaviour
{
    public Vector3 m_moveDir = new Vector3(0, -1, 0);
    public int RESULT_LINE_COUNT = 3;
    public bool IsWaitFX { get; private set; }
    public void SetWaitFX(bool bOn) { IsWaitFX = bOn; }
}
