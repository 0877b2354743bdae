/*
 * Graphic raycaster whose sort order priority is the value set in the Inspector field priority.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomGraphicRaycaster : UnityEngine.UI.GraphicRaycaster
{
    public int priority;

    public override int sortOrderPriority
    {
        get
        {
            return priority;
        }
    }
}
