/*
 * Builds the slot frame from its prefabs and serves its reel boxes by index.
 */
using System.Collections.Generic;
using Gokit;
using UnityEngine;

public class UI_SlotFrame : Singleton<UI_SlotFrame>
{
    readonly List<UI_SlotBox> m_boxes = new List<UI_SlotBox>();

    // The reel box prefab holds one box per reel.
    public void Init(GameObject prefabReelBox, GameObject prefabSlotBG)
    {
        Instantiate(prefabSlotBG).transform.parent = transform;
        var frame = Instantiate(prefabReelBox);
        frame.transform.parent = transform;
        m_boxes.Clear();
        // The order of the boxes in the prefab sets the reel indexes.
        m_boxes.AddRange(frame.GetComponentsInChildren<UI_SlotBox>());
    }

    /// <summary>
    /// Past the last box this returns null, which ends ReelManager.Init's loop.
    /// </summary>
    public static UI_SlotBox BOX(int index) { return index < Instance.m_boxes.Count ? Instance.m_boxes[index] : null; }
}
